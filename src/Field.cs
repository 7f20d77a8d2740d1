using System.Collections.Generic;

/// <summary>
/// The board: Figures[x, y], x the file 0..7 (a..h), y the rank 0..7 (1..8).
/// </summary>
public class Field
{
    public Figure[,] Figures;
    private Simulator simulator;

    public Field(Simulator simulator, int width, int height)
    {
        this.simulator = simulator;
        Figures = new Figure[width, height];
    }

    /// <summary>
    /// Sets the standard starting position, White on the first two ranks, and queues an Insert for
    /// each piece.
    /// </summary>
    public void FullLoad()
    {
        Type[] back = { Type.Rook, Type.Knight, Type.Bishop, Type.Queen, Type.King, Type.Bishop, Type.Knight, Type.Rook };
        int top = Figures.GetLength(1) - 1;
        for (int x = 0; x < back.Length; x++)
        {
            Insert(Player.White, back[x], x, 0);
            Insert(Player.White, Type.Pawn, x, 1);
            Insert(Player.Black, Type.Pawn, x, top - 1);
            Insert(Player.Black, back[x], x, top);
        }
    }

    private void Insert(Player player, Type type, int x, int y)
    {
        Figures[x, y] = new Figure(simulator, player, type, new Vector2Int(x, y));
        simulator.AddAction(new Action(ActionType.Insert, Figures[x, y]));
    }

    public List<Figure> GetFigures()
    {
        List<Figure> figures = new List<Figure>();
        foreach (Figure figure in Figures)
        {
            if (figure != null)
            {
                figures.Add(figure);
            }
        }
        return figures;
    }

    public List<Figure> GetFigures(Player player)
    {
        return GetFigures().FindAll(figure => figure.Player == player);
    }

    public bool IsEmpty(Vector2Int cell)
    {
        return Figures[cell.x, cell.y] == null;
    }
}
