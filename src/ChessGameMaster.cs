/*
 * Owns the live Simulator, created in Start as an 8 by 8 board with White to move. When the
 * Simulator reports NeedToUpdate, Update drains its queued Actions and turns each into scene
 * changes: it spawns FigurePart objects, sends captured figures to the Graveyard while their board
 * objects die, or plays a sound and animates a move. After that it checks for defeat. It also
 * builds the selection feedback: MovePart markers on empty reachable cells and a highlight on
 * occupied ones. Once no figure is animating, it turns the camera toward the side to move, and
 * OnGUI shows a check message in the system language.
 */
using UnityEngine;

public class ChessGameMaster : MonoBehaviour {
    public static ChessGameMaster Instance;
    public Simulator Situation;
    public GameObject Figure;
    public GameObject MovePoint;
    public FigurePart SelectedFigure;
    public GUIText CheckRu;
    public GUIText CheckEn;
    private GUIText CheckT;

    public int Moves;

    public bool DestroyCanDo;

    public Player CameraPlayer;
    void Start()
    {
        Instance = this;
        CameraPlayer = Player.White;
        Situation = new Simulator(8, 8, Player.White);
        Situation.Field.FullLoad();
    }

    private void ActionHadler()
    {
       // GetNextAction returns null once the queue is empty, so every queued action is applied in
       // order within one frame.
       Action action = Situation.GetNextAction();
       while (action != null)
       {
           ProcessAction(action);
           action = Situation.GetNextAction();
       }
    }

    private void ProcessAction(Action action)
    {
        switch (action.Type)
        { 
            case ActionType.Insert :
                // Board cell (x, y) maps to world (x, 0, y); the new object is linked to the data
                // figure by reference.
                GameObject figure = Instantiate(Figure, new UnityEngine.Vector3(action.Figure.Pos.x, 0, action.Figure.Pos.y), Figure.transform.rotation) as GameObject;
                figure.GetComponent<FigurePart>().Figure = action.Figure;
                break;

            case ActionType.Delete :
                // If no scene object matches the figure, the delete does nothing.
                FigurePart figure2 = GetFigurePart(action.Figure);
                if (figure2 != null)
                {
                    // The graveyard spawns its own object for the figure while this board object
                    // plays its death and removes itself.
                    Graveyard.Instance.Put(action.Figure);
                    figure2.StartDestroy();

                }
                break;

            case ActionType.Move :
                switch (action.Figure.Type)
                {
                    case Type.Knight:
                        SoundPlayer.PlaySound("loshad");
                        break;

                        case Type.Bishop :
                        if (action.Figure.Player == Player.Black)
                        {
                            SoundPlayer.PlaySound("slon");
                        }
                        else
                        {
                            SoundPlayer.PlaySound("Hod all");
                        }
                        break;

                        case Type.Rook :
                        SoundPlayer.PlaySound("basnia");
                        break;

                        default:
                        SoundPlayer.PlaySound("Hod all");
                        break;
                }
                // HasNextAction is true when more actions follow this move, and FigurePart.MoveTo
                // treats that as a capture: the piece turns and plays Attack.
                GetFigurePart(action.Figure).MoveTo(action.Figure.Pos.x, action.Figure.Pos.y, Situation.HasNextAction() );
                GetFigurePart(action.Figure).Unselect();
                break;
        }
    }

    /// <summary>
    /// Scans every object tagged Figure and matches by Figure reference; returns null when none
    /// matches.
    /// </summary>
    private GameObject GetObject(Figure figure)
    {
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Figure"))
        { 
            if (obj.GetComponent<FigurePart>().Figure == figure)
            {
                return obj;
            }
        }

        return null;
    }

    public FigurePart GetFigurePart(Figure figure)
    {
        GameObject obj =  GetObject(figure);
        if (obj != null)
        {
            return obj.GetComponent<FigurePart>();
        }
        return null;
    }


    public void PutMovePoints(Figure figure)
    {
        Vector2Int[] points = Situation.GetPosibleCells(figure);
        foreach (Vector2Int point in points)
        {
            // Empty cells get a clickable marker; on an occupied reachable cell, the piece there
            // is highlighted as a capture target instead.
            if (Situation.Field.IsEmpty(point))
            {
                PutMovePoint(point, figure);
            }
            else
            { 
                SetBeatable(point);
            }
        }
    }

    private void PutMovePoint(Vector2Int pos, Figure obj)
    {
        GameObject point = Instantiate(MovePoint, new Vector3(pos.x, 0, pos.y), this.Figure.transform.rotation) as GameObject;
        MovePart mPoint = point.GetComponent<MovePart>();
        mPoint.Parent = obj;
        mPoint.Pos = pos;
    }

    private void SetBeatable(Vector2Int pos)
    {
        FigurePart figure = GetFigurePart(Situation.Field.Figures[pos.x, pos.y]);
        figure.SetBeatable(true);
    }

    public void ClearMovePoints()
    {
        
        // Unity destroys these at the end of the frame, so the markers still exist until then.
        foreach (GameObject point in GameObject.FindGameObjectsWithTag("MovePoint"))
        {
            Destroy(point);
        }
        
        foreach (GameObject figure in GameObject.FindGameObjectsWithTag("Figure"))
        {
            figure.GetComponent<FigurePart>().SetBeatable(false);
        }
    }

    private void Update()
    {
        // The camera turns only when no action is pending, no piece is moving and it still faces
        // the other side.
        if (CanNext() && CameraPlayer != Situation.CurrentPlayer)
        {
            Rotate();
        }
        if (Situation.NeedToUpdate)
        {
            DestroyCanDo = false;
            ActionHadler();
            CheckDefeat();
            // Increases by one for each frame in which queued actions were drained.
            Moves++;
        }
    }

    public void Rotate()
    {
        // CameraPlayer flips first, so the check in Update stops firing even when the camera does
        // not turn.
        CameraPlayer = Simulator.GetEnemy(CameraPlayer);
        // The camera turns only when no object named AIb exists in the scene.
        if (GameObject.Find("AIb") == null)
        {
            try
            {
                // Without a CameraNextRotator component, GetComponent returns null and the
                // resulting exception is swallowed.
                GetComponent <CameraNextRotator>().Rotate();
            }
            catch
            {}
        }
    }

    /// <summary>
    /// True only when no action is pending and no figure's scene object is moving; any exception,
    /// such as a figure with no scene object, counts as not ready.
    /// </summary>
    public bool CanNext()
    {
        if (Situation.NeedToUpdate)
        {
            return false;
        }
        try
        {
            foreach (Figure figure in Situation.Field.GetFigures())
            {

                if (GetFigurePart(figure).Moving)
                {
                    return false;
                }
            }
            return true;
        }
        catch
        { 
            return false;
        }
    }

    private void CheckDefeat()
    {
         // The flags make each end sound and menu fire only once: White's defeat plays the loss
         // sound, Black's defeat the win sound.
         if (Situation.DefeatCheck(Player.White) && !UserInterface.Instance.GameOver)
         {
             SoundPlayer.PlaySound("loose");
             UserInterface.Instance.IsEndGameMenuActive = true;
             UserInterface.Instance.GameOver = true;
         }
         if (Situation.DefeatCheck(Player.Black) && !UserInterface.Instance.Win)
         {
             SoundPlayer.PlaySound("win");
             UserInterface.Instance.IsEndGameMenuActive = true;
             UserInterface.Instance.Win = true;
         }
    }

    void OnGUI()
    {
        // OnGUI can run several times a frame, so the previous message is removed before a new one
        // is made.
        if(CheckT != null)
        {
            Destroy(CheckT.gameObject);
            CheckT = null;
        }
        try
        {
            // If UserInterface is missing, the check message is also suppressed.
            if (UserInterface.Instance.IsEndGameMenuActive)
            {
                return;
            }
        }
        catch 
        {
            return;
        }
        // The message appears only for the side to move, with the text chosen by system language.
        if (Situation.CurrentPlayer == Player.White && Situation.WhiteCheck)  {
            if(Application.systemLanguage == SystemLanguage.Russian)
            {
                CheckT = Instantiate(CheckRu) as GUIText;
                
            }
            else
            { 
                CheckT = Instantiate(CheckEn) as GUIText;
            
            }
        }

        if (Situation.CurrentPlayer == Player.Black && Situation.BlackCheck) {
           if (Application.systemLanguage == SystemLanguage.Russian)
            {
                CheckT = Instantiate(CheckRu) as GUIText;
                
            }
            else
            { 
                CheckT = Instantiate(CheckEn) as GUIText;
            
            }
        }
    }
}
