/// <summary>
/// One piece of the game model, standing in the Simulator given as Parent.
/// </summary>
public class Figure
{
    public Player Player;
    public Type Type;
    public Vector2Int Pos;
    public Simulator Parent;

    public Figure(Simulator parent, Player player, Type type, Vector2Int pos)
    {
        this.Parent = parent;
        this.Player = player;
        this.Type = type;
        this.Pos = pos;
    }

    /// <summary>
    /// Makes the move in Parent: queues Move, then Delete for a taken piece, and passes the turn.
    /// </summary>
    public void MoveTo(Vector2Int cell)
    {
        Figure taken = Parent.Field.Figures[cell.x, cell.y];
        Parent.Field.Figures[Pos.x, Pos.y] = null;
        Parent.Field.Figures[cell.x, cell.y] = this;
        Pos = cell;
        Parent.AddAction(new Action(ActionType.Move, this));
        if (taken != null)
        {
            Parent.AddAction(new Action(ActionType.Delete, taken));
        }
        Parent.CurrentPlayer = Simulator.GetEnemy(Player);
        Parent.WhiteCheck = Parent.IsCheck(Player.White);
        Parent.BlackCheck = Parent.IsCheck(Player.Black);
    }

    public Vector2Int[] GetPosibleCells()
    {
        return Parent.GetPosibleCells(this);
    }
}
