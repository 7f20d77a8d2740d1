/*
 * Drives the scene object of one chess figure. Start activates the model child that matches the
 * figure's Player and Type, takes that model's animation and color, and turns black pieces 180
 * degrees. Update runs a death timer, a slide to the Destination set by MoveTo, and an idle loop
 * that replays Stand after random pauses. In a capture, the slide first turns toward the target,
 * plays Attack close to it and then turns back. A click selects a figure of the side to move,
 * which asks ChessGameMaster for move markers, or captures a highlighted enemy with the selected
 * figure.
 */
using UnityEngine;

public class FigurePart : MonoBehaviour {
    public Figure Figure;
    public bool Beatable;
    public bool Selected;
    
    public GameObject BlackPawn;
    public GameObject WhitePawn;
    
    public GameObject BlackRook;
    public GameObject WhiteRook;

    public GameObject BlackBishop;
    public GameObject WhiteBishop;

    public GameObject BlackKnight;
    public GameObject WhiteKnight;

    public GameObject BlackQueen;
    public GameObject WhiteQueen;

    public GameObject BlackKing;
    public GameObject WhiteKing;
    
    public GameObject CurrentFigure;
    private Color defaultColor;
    /// <summary>
    /// Selection tint; Start switches it to black for black pieces.
    /// </summary>
    private Color selectedColor = UnityEngine.Color.yellow;
    private Color beatableColor = UnityEngine.Color.red;

    /// <summary>
    /// ChessGameMaster.CanNext reads this to hold the camera turn until the slide ends.
    /// </summary>
    public bool Moving;
    public bool Rotating;
    private bool Rotated;
    public bool Destroing;

    /// <summary>
    /// Lies on the board plane at y = 0; arrival is judged by horizontal distance.
    /// </summary>
    public Vector3 Destination;

    public float StartDistance;
    private float i;

    private float rotateTimer;
    private float rotateValue;
    float half;

    private float RotateTime = 0.25f;
    private bool NeedToRotate;

    private float destroyTimer;
    /// <summary>
    /// Update starts the death animation at half of this, 1.5 s, and removes the object after 3 s.
    /// </summary>
    private float DestroyTime = 3f;
    public Animation Anim;
    
    /// <summary>
    /// Bounds, in seconds, of the random pause before Stand is replayed.
    /// </summary>
    public float MinIdleTime = 1;
    public float MaxIdleTime = 3;
    private float IdleTimer;
    private float IdleTime;

    /// <summary>
    /// Set once Attack has started, so the capture waits for the clip to end instead of restarting
    /// it.
    /// </summary>
    private bool attackStarted;
    /// <summary>
    /// Progress shared by RotateTo (0 to 1) and RotateBack (1 to 2); MoveTo resets it to 0.
    /// </summary>
    private float t;

    void Start()
    {
        name = Figure.Player.ToString() + " " + Figure.Type.ToString();
        // Must run before Anim.Play below, because it assigns Anim.
        MakeColor();
        SetIdleTime();
        Anim.Play("Stand");
        if (Figure.Player == Player.Black)
        {
            selectedColor = UnityEngine.Color.black;
            // Black pieces start turned around to face -z, which RotateTo and RotateBack take as
            // their forward direction.
            transform.Rotate(new Vector3(0, 180, 0));
        }
        // The Move clip plays at triple speed.
        Anim["Move"].speed = 3;
    }

    void SetIdleTime()
    { 
        // Float Random.Range, so the pause can take any value between the bounds.
        IdleTime = Random.Range(MinIdleTime, MaxIdleTime);
    }

    public void MakeColor()
    {
        SetFigure(this.Figure.Player, this.Figure.Type);
        // Anim must come from the model that SetFigure has just activated.
        Anim = CurrentFigure.animation;
    }

    private void SetFigure(Player player, Type figure)
    {
        switch(player)
        {
            case Player.White :
                switch (figure)
                {
                    
                    case Type.Pawn :
                        WhitePawn.SetActive(true);
                        CurrentFigure = WhitePawn;
                        break;
                    case Type.Rook :
                        WhiteRook.SetActive(true);
                        CurrentFigure = WhiteRook;
                        break;
                    case Type.Knight :
                        WhiteKnight.SetActive(true);
                        CurrentFigure = WhiteKnight;
                        break;
                    case Type.Bishop :
                        WhiteBishop.SetActive(true);
                        CurrentFigure = WhiteBishop;
                        break;
                    case Type.Queen :
                        WhiteQueen.SetActive(true);
                        CurrentFigure = WhiteQueen;
                        break;
                    case Type.King :
                        WhiteKing.SetActive(true);
                        CurrentFigure = WhiteKing;
                        break;
                }
                break;
         case Player.Black :
                switch (figure)
                {
                    
                    case Type.Pawn :
                        BlackPawn.SetActive(true);
                        CurrentFigure = BlackPawn;
                        break;
                    case Type.Rook :
                        BlackRook.SetActive(true);
                        CurrentFigure = BlackRook;
                        break;
                    case Type.Knight :
                        BlackKnight.SetActive(true);
                        CurrentFigure = BlackKnight;
                        break;
                    case Type.Bishop :
                        BlackBishop.SetActive(true);
                        CurrentFigure = BlackBishop;
                        break;
                    case Type.Queen :
                        BlackQueen.SetActive(true);
                        CurrentFigure = BlackQueen;
                        break;
                    case Type.King :
                        BlackKing.SetActive(true);
                        CurrentFigure = BlackKing;
                        break;
                }
                break;
        }
        // Read after activation, so Unselect and SetBeatable(false) restore the color of the model
        // that is shown.
        defaultColor = GetRenderer().material.color;
    
    }

    /// <summary>
    /// Alternative movement in which the piece rises and sinks, and before a capture tilts and then
    /// faces the target; Unity does not call a method of this name by itself.
    /// </summary>
    void OldUpdate()
    {
        if (Destroing)
        {
            // In this variant the death animation starts at 85% of DestroyTime, about 2.55 s.
            if (destroyTimer >= DestroyTime * 0.85f)
            {
                DestroyIt();
            }
            if (destroyTimer > DestroyTime)
            {
                Destroy(this.gameObject);
            }
            else
            { 
                destroyTimer += Time.deltaTime;
            }
        }

        if (Rotating)
        {
            // Tilts at 150 degrees per second for RotateTime, so rotateValue reaches about 37.5
            // after 0.25 s.
            if (rotateTimer < RotateTime)
            {
                float r = -150 * Time.deltaTime;
                rotateValue -= r;
                transform.Rotate(new Vector3(r, 0));
                rotateTimer += Time.deltaTime;
            }
            else
            {
                if(half == 0)
                {
                    // half is then about 18.75, so the piece tilts back about 18.75 degrees before
                    // it snaps to face Destination.
                    half = rotateValue / 2;
                }

                float r = 150 * Time.deltaTime;
                rotateValue -= r;
                if (rotateValue > half)
                {
                    transform.Rotate(new Vector3(r, 0));
                }
                else
                { 
                    transform.LookAt(new Vector3(Destination.x, transform.position.y, Destination.z));
                    Rotating = false;
                    Rotated = true;
                    Moving = true;
                    // Sliding resumes only after the tilt ends.
                    ChessGameMaster.Instance.DestroyCanDo = true;
                }
            }

        }
        else if (Moving)
        {
            float speed = 3;
            float distance = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), Destination);
            if (distance > 0.05f)
            {
                float x = Destination.x - transform.position.x;
                float y = 0;
                float z = Destination.z - transform.position.z;
                // The piece rises in the first half of the trip and sinks in the second; with
                // StartDistance 2, it rises until it is 1 unit away.
                if (distance > StartDistance / 2 )
                {
                    y = 2;
                }
                else
                {
                    if (transform.position.y > 0.1f)
                    {
                        // Within 0.5 of the target, a capture stops sinking and starts the tilt,
                        // at most once per move.
                        if (distance <= 0.5f)
                        {
                            if (NeedToRotate && !Rotated)
                            {
                                Rotating = true;
                                rotateValue = 0;
                                half = 0;
                                transform.LookAt(new Vector3(Destination.x, transform.position.y, Destination.z));
                            }
                            else
                            {
                                y = -2;
                            }
                        }
                        else
                        {
                            y = -2;
                        }
                    }
                }

                // Moves at 3 units per second along the normalized direction, whatever distance is
                // left.
                transform.position += new Vector3(x, y, z).normalized * speed * Time.deltaTime;
                if (transform.position.y < 0)
                {
                    // Clamps the height so the piece never goes below the board.
                    transform.position -= new Vector3(0, transform.position.y, 0);
                }
            }
            else
            {
                Moving = false;
            }
        }
    }

    /// <summary>
    /// Moves the look point from one unit ahead (+z for white, -z for black) toward dest while t
    /// grows by 2 per second, so the turn lasts about 0.5 s and returns true at t = 1.
    /// </summary>
    private bool RotateTo(Vector3 dest)
    {
        Vector3 target;
        if (Figure.Player == Player.White)
        {
            target = new Vector3(transform.position.x, transform.position.y, transform.position.z + 1);
        }
        else
        {
            target = new Vector3(transform.position.x, transform.position.y, transform.position.z - 1);
        }

        Vector3 point = Vector3.Lerp(target, dest, t);
        transform.LookAt(point);

        t+= Time.deltaTime * 2;

        if (t >= 1)
        {
            return true ;
        }
        return false;
        
    }

    /// <summary>
    /// Continues t from 1 to 2 and turns the piece from dest back to its forward direction, where
    /// RotateTo started. Returns true at t = 2.
    /// </summary>
    private bool RotateBack(Vector3 dest)
    {
        Vector3 back;
        if (Figure.Player == Player.White)
        {
            back = new Vector3(transform.position.x, transform.position.y, transform.position.z + 1);
        }
        else
        {
            back = new Vector3(transform.position.x, transform.position.y, transform.position.z - 1);
        }
        Vector3 point = Vector3.Lerp(dest, back, t-1);
        transform.LookAt(point);
        
        // At 3 per second, the turn back lasts about 0.33 s.
        t += Time.deltaTime * 3;

        if (t >= 2)
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        if (Destroing)
        {
            // From 1.5 s on, DestroyIt runs every frame; its dead flag keeps Death from
            // restarting.
            if (destroyTimer >= DestroyTime / 2)
            {
                DestroyIt();
            }
            if (destroyTimer > DestroyTime)
            {
                // Destroy takes effect at the end of the frame, so the sound still plays and this
                // Update finishes.
                Destroy(this.gameObject);
                SoundPlayer.PlaySound("Smert all");
            }
            else
            {
                destroyTimer += Time.deltaTime;
            }
        }
        if (Moving)
        {
            float speed = 3;
            // Height is ignored, so only horizontal distance decides arrival.
            float distance = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), Destination);
            // Within 0.05 the slide ends; farther away, one step is taken this frame.
            if (distance > 0.05f)
            {
                float x = Destination.x - transform.position.x;
                float y = 0;
                float z = Destination.z - transform.position.z;

                if (NeedToRotate)
                {
                    // Beyond 0.95, a capture first turns toward the target and moves only after
                    // RotateTo reports done; for a target two cells ahead, it turns for 0.5 s and
                    // then slides about 1.05 units.
                    if (distance > 0.95f)
                    {
                        if (RotateTo(Destination))
                        {
                            if (!Anim.IsPlaying("Move"))
                            {
                                Anim.Play("Move");
                            }
                            transform.position += new Vector3(x, y, z).normalized * speed * Time.deltaTime;
                        }
                    }
                    else
                    { 
                        // Within 0.95, it starts Attack once and stays put until the clip ends,
                        // then covers the last stretch.
                        if (!Anim.IsPlaying("Attack"))
                        {
                            if (!attackStarted)
                            {
                                Anim.Play("Attack");
                                attackStarted = true;
                            }
                            else
                            {
                                transform.position += new Vector3(x, y, z).normalized * speed * Time.deltaTime;
                            }
                        }
                    }
                }
                else
                {
                    if (!Anim.IsPlaying("Move"))
                    {
                        Anim.Play("Move");
                    }
                    transform.position += new Vector3(x, y, z).normalized * speed * Time.deltaTime;
                }


                if (transform.position.y < 0)
                {
                    transform.position -= new Vector3(0, transform.position.y, 0);
                }
            }
            else
            {
                // A capture stops moving only once the turn back is done.
                if (NeedToRotate && RotateBack(Destination))
                {
                    Moving = false;
                }
                else if (!NeedToRotate)
                {
                    Moving = false;
                }
            }
        }
        else
        {
            // Idle time counts only while no clip plays; after IdleTime, Stand replays and a new
            // pause is drawn.
            if (!Anim.isPlaying)
            {
                if (IdleTimer > IdleTime)
                {
                    Anim.Play("Stand");
                    IdleTimer = 0;
                    SetIdleTime();
                }
                else
                {
                    IdleTimer += Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Clicks are ignored in viewMode and before a mode is selected; an exception while reading
    /// mode_selected is ignored, and the click is handled as usual.
    /// </summary>
    void OnMouseDown()
    {
        if (UserInterface.Instance.viewMode)
        {
            return;
        }
        try
        {
            if (!UserInterface.Instance.mode_selected)
            {
                return;
            }
        }
        catch
        { 
            
        }
        if (ChessGameMaster.Instance.Situation.CurrentPlayer == Figure.Player)
        {
            if (!Selected)
            {
                Select();
            }
        }
        else
        {
            // Clicking an enemy captures only when a figure is selected and PutMovePoints has
            // highlighted this piece.
            FigurePart sFigure = ChessGameMaster.Instance.SelectedFigure;
            if (sFigure != null && Beatable)
            {
                ChessGameMaster.Instance.ClearMovePoints();
                sFigure.Unselect();
                // The move is made on the selected figure's data, not on this scene object.
                sFigure.Figure.MoveTo(Figure.Pos);
            }
        }
    }

    public void Select()
    {
        if (Figure.Player == ChessGameMaster.Instance.Situation.CurrentPlayer)
        {
            // Only one figure stays selected: the previous one is unselected first, which also
            // clears its markers.
            if (ChessGameMaster.Instance.SelectedFigure != null)
            {
                ChessGameMaster.Instance.SelectedFigure.Unselect();
            }

            // With its collider off, this piece gets no clicks until Unselect turns the collider
            // back on.
            this.collider.enabled = false;
            Renderer renderer = GetRenderer();
            renderer.material.color = selectedColor;
            ChessGameMaster.Instance.SelectedFigure = this;
            ChessGameMaster.Instance.PutMovePoints(Figure);
            Selected = true;
        }
    }

    /// <summary>
    /// The renderer is taken from the last child of the active model, so every model must keep it
    /// last.
    /// </summary>
    Renderer GetRenderer()
    {
        return CurrentFigure.transform.GetChild(CurrentFigure.transform.childCount - 1).renderer;
    }

    public void Unselect()
    {
        this.collider.enabled = true;
        Renderer renderer = GetRenderer();
        renderer.material.color = defaultColor;
        ChessGameMaster.Instance.SelectedFigure = null;
        ChessGameMaster.Instance.ClearMovePoints();
        Selected = false;
    }

    /// <summary>
    /// Resets all motion state so each move starts fresh; beating chooses the capture sequence with
    /// the turn and Attack.
    /// </summary>
    public void MoveTo(int x, int z, bool beating)
    {
        ChessGameMaster.Instance.DestroyCanDo = false;
        rotateValue = 0;
        rotateTimer = 0;
        half = 0;

        Destination = new Vector3(x, 0, z);
        StartDistance = Vector3.Distance(transform.position, Destination);

        Rotated = false;
        Rotating = false;
        Moving = true;
        NeedToRotate = beating;
        attackStarted = false;
        t = 0;
    }

    public void StartDestroy()
    {
        destroyTimer = 0;
        // Update then runs the timed death sequence.
        Destroing = true;
    }
    /// <summary>
    /// Makes sure Death starts only once, even though DestroyIt is called every frame.
    /// </summary>
    bool dead;
    private void DestroyIt()
    {
        if (!Anim.IsPlaying("Death") && !dead)
        {
            Anim.Play("Death");
            dead = true;
        }
    }

    public void SetBeatable(bool b)
    {
        // Passing false restores defaultColor, which also replaces a selection tint.
        Beatable = b;
        if (b)
        {
            GetRenderer().material.color = beatableColor;
        }
        else
        {
            GetRenderer().material.color = defaultColor;
        }
    }
}
