/*
 * Holds one candidate move for BruteChessAI: the figure, the target cell, the cloned position
 * after the move, and the enemy replies searched from that position.
 */
using System;
using System.Collections.Generic;


public class BruteMove
{
    public Figure Figure;
    public Vector2Int Cell;

    public List<BruteMove> NextMoves;

    private Simulator situation;

    public BruteMove(Figure figure, Vector2Int cell)
    {
        this.Figure = figure;
        this.Cell = cell;
        NextMoves = new List<BruteMove>();
    }

    /// <summary>
    /// Scores a move as the mean of min and max; with no replies, max is reset to min, so the score
    /// equals min.
    /// </summary>
    public float GetEfficient()
    {
        float min = 0;
        float max = 0;
        foreach (BruteMove move in NextMoves)
        {
            if (move != null && move.CurrentSituation != null)
            {
                max += 0;
            }
        }
        
        if (NextMoves.Count == 0)
        {
            max = min;
        }
        return (min + max) / 2;
    }

    public Simulator CurrentSituation
    {
        get
        {
            // The cloned position after this move, not the simulator of the figure.
            return this.situation;
        }
        set
        {
            this.situation = value;
        }
    }

    public string ToString()
    {
        return this.Figure.Player + " " + this.Figure.Type + " from " + this.Figure.Pos.ToString() + " to " + this.Cell.ToString();
    }
}
