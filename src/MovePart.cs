using UnityEngine;

/// <summary>
/// Clickable marker for a reachable empty cell. Clicking it moves Parent there.
/// </summary>
public class MovePart : MonoBehaviour {
    public Figure Parent;
    public Vector2Int Pos;
   
	// Use this for initialization
	void Start () {
	
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
        if (!UserInterface.Instance.viewMode)
        {
            MoveFigure();
        }
    }

    public void MoveFigure()
    {
        // The move is made in the game model; the scene catches up when the controller replays the
        // queued actions.
        Parent.MoveTo(Pos);
        ChessGameMaster.Instance.ClearMovePoints();
        Destroy(this.gameObject);
    }
}
