/*
 * Picks and plays a move for ControlledPlayer whenever that player is to move in the game master's
 * Simulator. GetMove lists every cell each of the player's figures can reach, plays each candidate
 * on its own clone of the position, scores it with BruteMove.GetEfficient and keeps the candidates
 * tied for the best score. While the depth is below Deep, it searches the enemy's replies from
 * each kept clone the same way and stores them in NextMoves. Update then applies a random kept
 * root move to the live figure, or logs that there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BruteChessAI : MonoBehaviour
{
    public static BruteChessAI Instance;
    public int ProcessedMoves;

    public int Deep;

    private Simulator Situation;
    public Player ControlledPlayer;

    private bool started;

    bool in_work;

    // Use this for initialization
    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (!started)
        {
            // Read on the first Update instead of in Start, so ChessGameMaster.Start has already
            // built the Simulator.
            Situation = ChessGameMaster.Instance.Situation;
            started = true;
        }

        if (Situation.CurrentPlayer == ControlledPlayer && !in_work)
        {
            in_work = true;
            ProcessedMoves = 0;
            // A null parent is allowed only at depth 0, where the live Situation is searched
            // instead of a clone.
            BruteMove move = GetMove(null, ControlledPlayer, 0);
            Debug.Log("AI Moves: " + ProcessedMoves);
            if (move != null)
            {
                Debug.Log(move.ToString());
                // Root variants hold figures of the live position, so this moves the real piece;
                // the clones served only for scoring.
                move.Figure.MoveTo(move.Cell);
            }
            else
            {
                Debug.Log("No moves");
            }
            in_work = false;
        }
    }

    private BruteMove GetMove(BruteMove parentMove, Player player, int currentDeep)
    {
        // Generate step variants
        List<BruteMove> variants = new List<BruteMove>();
        Simulator situation = null;
        if (currentDeep == 0)
        {
            situation = Situation;
        }
        else
        {
            // Below the root the position is the clone in which the parent move was made.
            situation = parentMove.CurrentSituation;
        }

        foreach (Figure figure in situation.Field.GetFigures(player))
        { 
            foreach(Vector2Int cell in figure.GetPosibleCells())
            {
                variants.Add(new BruteMove(figure, cell));
            }
        }
        // Candidates are counted at every depth, so the logged total covers the root and all
        // searched replies.
        ProcessedMoves += variants.Count;
        // Processing variances
        foreach (BruteMove variant in variants)
        {
            // Each candidate is tried on a clone so the live game is untouched; the clone is kept
            // for the replies searched after it.
            Simulator sim = (Simulator)situation.Clone();
            sim.Field.Figures[variant.Figure.Pos.x, variant.Figure.Pos.y].MoveTo(variant.Cell);
            variant.CurrentSituation = sim;
        }

        // max starts at 0, so a list whose scores are all below 0 keeps nothing and returns null,
        // as an empty list does.
        float max = 0;
        foreach (BruteMove variant in variants)
        {
            if (variant.GetEfficient() >= max)
            {
                max = variant.GetEfficient();
            }
        }

        List<BruteMove> processed = new List<BruteMove>();

        foreach (BruteMove variant in variants)
        {
            float value = variant.GetEfficient();
            if (value >= max)
            {
                processed.Add(variant);
            }
        }

        // Depth counts from 0, so Deep = 1 searches the root moves and one level of replies.
        if (currentDeep < Deep)
        {
            foreach (BruteMove variant in processed)
            {
                // The stored reply is null when the enemy has no candidate in that clone.
                variant.NextMoves.Add(GetMove(variant, Simulator.GetEnemy(player), currentDeep + 1));
            }
        }
        if (processed.Count == 0)
        {
            return null;
        }
        
        // Random.Range with ints excludes the upper bound, so each tied candidate is equally
        // likely.
        BruteMove result = processed[UnityEngine.Random.Range(0, processed.Count)];
        return result;
    }
}
