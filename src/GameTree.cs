/*
 * Move pairs a figure with a target cell; it has no equality of its own, so GameTree children are
 * keyed by reference. GameTree scores a position as the player's measure divided by the enemy's,
 * and GetDeepMeasure returns the largest leaf score below a node, or 0 if no leaf scores above 0.
 */
using System.Collections.Generic;

public class Move
{
    public Figure F;
    public Vector2Int P;

    public Move(Figure f, Vector2Int p)
    {
        this.F = f;
        this.P = p;
    }
}

public class GameTree
{
    public Simulator Situation;
    public Dictionary<Move, GameTree> Childs;

    public GameTree()
    {
        Childs = new Dictionary<Move, GameTree>();
    }

    public float GetMeasure(Player player)
    {
        int my = Situation.GetMeasure(player);
        int enemy = Situation.GetMeasure(Simulator.GetEnemy(player));
        // Measures of 30 and 15 give 2; an enemy measure of 0 gives infinity in float division, or
        // NaN when both are 0.
        return (float)my / enemy;
    }

    public float GetDeepMeasure(Player player)
    {
        if (Childs.Count > 0)
        {
            float maxMeasure = 0;
            foreach(GameTree tree in Childs.Values)
            {
                float m = tree.GetDeepMeasure(player);
                if (m > maxMeasure)
                {
                    maxMeasure = m;
                }
            }

            
            return maxMeasure;
        }
        else
        {
            return this.GetMeasure(player);
        }
    }
}
