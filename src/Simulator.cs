using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game model: the board, the side to move, check state and the queue of actions the scene
/// replays.
/// </summary>
public class Simulator : System.ICloneable
{
    public Field Field;
    public Player CurrentPlayer;
    public bool WhiteCheck;
    public bool BlackCheck;

    private Queue<Action> actions = new Queue<Action>();

    private static readonly int[] Lines = { 1, 0, -1, 0, 0, 1, 0, -1 };
    private static readonly int[] Diagonals = { 1, 1, 1, -1, -1, 1, -1, -1 };
    private static readonly int[] AllDirections = Lines.Concat(Diagonals).ToArray();
    private static readonly int[] KnightSteps = { 1, 2, 2, 1, 2, -1, 1, -2, -1, -2, -2, -1, -2, 1, -1, 2 };

    public Simulator(int width, int height, Player first)
    {
        Field = new Field(this, width, height);
        CurrentPlayer = first;
    }

    public static Player GetEnemy(Player player)
    {
        return player == Player.White ? Player.Black : Player.White;
    }

    /// <summary>
    /// True while queued actions wait for the scene.
    /// </summary>
    public bool NeedToUpdate
    {
        get { return actions.Count > 0; }
    }

    public bool HasNextAction()
    {
        return actions.Count > 0;
    }

    /// <summary>
    /// The oldest queued action, or null when none waits.
    /// </summary>
    public Action GetNextAction()
    {
        return actions.Count > 0 ? actions.Dequeue() : null;
    }

    public void AddAction(Action action)
    {
        actions.Enqueue(action);
    }

    /// <summary>
    /// The cells the figure may go to, leaving out those that leave its own king attacked.
    /// </summary>
    public Vector2Int[] GetPosibleCells(Figure figure)
    {
        List<Vector2Int> cells = new List<Vector2Int>();
        Vector2Int from = figure.Pos;
        foreach (Vector2Int cell in GetReachableCells(figure))
        {
            // Tried on the board and taken back.
            Figure taken = Field.Figures[cell.x, cell.y];
            Field.Figures[from.x, from.y] = null;
            Field.Figures[cell.x, cell.y] = figure;
            figure.Pos = cell;
            if (!IsCheck(figure.Player))
            {
                cells.Add(cell);
            }
            figure.Pos = from;
            Field.Figures[cell.x, cell.y] = taken;
            Field.Figures[from.x, from.y] = figure;
        }
        return cells.ToArray();
    }

    /// <summary>
    /// True when the player's king stands on a cell an enemy piece can reach.
    /// </summary>
    public bool IsCheck(Player player)
    {
        Figure king = Field.GetFigures(player).Find(figure => figure.Type == Type.King);
        if (king == null)
        {
            return false;
        }
        foreach (Figure enemy in Field.GetFigures(GetEnemy(player)))
        {
            if (GetReachableCells(enemy).Contains(king.Pos))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The player is mated: in check with no possible move.
    /// </summary>
    public bool DefeatCheck(Player player)
    {
        if (!IsCheck(player))
        {
            return false;
        }
        foreach (Figure figure in Field.GetFigures(player))
        {
            if (GetPosibleCells(figure).Length > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Material on the board: pawn 1, knight 3, bishop 3, rook 5, queen 9, king 0.
    /// </summary>
    public int GetMeasure(Player player)
    {
        int[] values = { 1, 5, 3, 3, 0, 9 };
        int measure = 0;
        foreach (Figure figure in Field.GetFigures(player))
        {
            measure += values[(int)figure.Type];
        }
        return measure;
    }

    /// <summary>
    /// A deep copy whose figures stand in the copy; the queue of actions is not copied.
    /// </summary>
    public object Clone()
    {
        Simulator copy = new Simulator(Field.Figures.GetLength(0), Field.Figures.GetLength(1), CurrentPlayer);
        copy.WhiteCheck = WhiteCheck;
        copy.BlackCheck = BlackCheck;
        foreach (Figure figure in Field.GetFigures())
        {
            copy.Field.Figures[figure.Pos.x, figure.Pos.y] = new Figure(copy, figure.Player, figure.Type, figure.Pos);
        }
        return copy;
    }

    /// <summary>
    /// The cells the figure reaches by its normal moves, never onto its own side.
    /// </summary>
    private List<Vector2Int> GetReachableCells(Figure figure)
    {
        List<Vector2Int> cells = new List<Vector2Int>();
        switch (figure.Type)
        {
            case Type.Pawn:
                int dir = figure.Player == Player.White ? 1 : -1;
                int x = figure.Pos.x;
                int y = figure.Pos.y + dir;
                if (IsInside(x, y) && Field.Figures[x, y] == null)
                {
                    cells.Add(new Vector2Int(x, y));
                    int start = figure.Player == Player.White ? 1 : Field.Figures.GetLength(1) - 2;
                    if (figure.Pos.y == start && Field.Figures[x, y + dir] == null)
                    {
                        cells.Add(new Vector2Int(x, y + dir));
                    }
                }
                for (int side = -1; side <= 1; side += 2)
                {
                    if (IsInside(x + side, y) && Field.Figures[x + side, y] != null && Field.Figures[x + side, y].Player != figure.Player)
                    {
                        cells.Add(new Vector2Int(x + side, y));
                    }
                }
                break;
            case Type.Knight:
                AddSteps(figure, cells, KnightSteps, false);
                break;
            case Type.King:
                AddSteps(figure, cells, AllDirections, false);
                break;
            case Type.Bishop:
                AddSteps(figure, cells, Diagonals, true);
                break;
            case Type.Rook:
                AddSteps(figure, cells, Lines, true);
                break;
            case Type.Queen:
                AddSteps(figure, cells, AllDirections, true);
                break;
        }
        return cells;
    }

    /// <summary>
    /// Adds the cells one step (dx, dy) away, or every cell along it while sliding, up to and with
    /// the first enemy.
    /// </summary>
    private void AddSteps(Figure figure, List<Vector2Int> cells, int[] steps, bool sliding)
    {
        for (int i = 0; i < steps.Length; i += 2)
        {
            int x = figure.Pos.x + steps[i];
            int y = figure.Pos.y + steps[i + 1];
            while (IsInside(x, y) && (Field.Figures[x, y] == null || Field.Figures[x, y].Player != figure.Player))
            {
                cells.Add(new Vector2Int(x, y));
                if (!sliding || Field.Figures[x, y] != null)
                {
                    break;
                }
                x += steps[i];
                y += steps[i + 1];
            }
        }
    }

    private bool IsInside(int x, int y)
    {
        return x >= 0 && y >= 0 && x < Field.Figures.GetLength(0) && y < Field.Figures.GetLength(1);
    }
}
