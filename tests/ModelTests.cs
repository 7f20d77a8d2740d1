/*
 * Checks the chess model directly, with no scene. A Simulator holds a Field whose Figures array is
 * indexed [file, rank] from 0. Pieces move through Figure.MoveTo, which passes the turn, and each
 * change is queued as an Action that the caller drains with GetNextAction until it returns null.
 * The helpers turn names such as "e2" into cells and back, play a list of moves from the start
 * with colours alternating, and place single pieces on an empty board. This file's assembly
 * attribute turns off parallel runs for every test in the assembly, so JobTests' shared scene and
 * statics are never used by two tests at once.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The chess model (Simulator, Field, Figure) and GameTree, as the scripts call them.
/// </summary>
public class ModelTests
{
    private static Vector2Int Cell(string name)
    {
        // For example, "e2" becomes (4, 1).
        return new Vector2Int(name[0] - 'a', name[1] - '1');
    }

    private static string Names(IEnumerable<Vector2Int> cells)
    {
        // Sorting the names makes the string independent of the order the cells come back in.
        return string.Join(" ", cells.Select(cell => "" + (char)('a' + cell.x) + (cell.y + 1)).OrderBy(name => name));
    }

    private static Simulator NewGame(params string[] moves)
    {
        Simulator game = new Simulator(8, 8, Player.White);
        game.Field.FullLoad();
        foreach (string move in moves)
        {
            Vector2Int from = Cell(move.Substring(0, 2));
            // The piece is moved by its own MoveTo, so the moves must follow the turn order: White
            // first, then Black.
            game.Field.Figures[from.x, from.y].MoveTo(Cell(move.Substring(2)));
        }
        // Draining the queue clears NeedToUpdate, so a test afterwards sees only the actions its
        // own moves add.
        while (game.GetNextAction() != null)
        {
        }
        return game;
    }

    private static Figure Put(Simulator game, Player player, Type type, string cell)
    {
        Vector2Int pos = Cell(cell);
        // Writes the piece straight into the board array and returns it, so a test can ask for its
        // moves at once.
        return game.Field.Figures[pos.x, pos.y] = new Figure(game, player, type, pos);
    }

    [Fact]
    public void FullLoadSetsTheStartingPositionAndQueuesAnInsertForEachPiece()
    {
        Simulator game = new Simulator(8, 8, Player.White);
        game.Field.FullLoad();
        Assert.True(game.NeedToUpdate);
        List<Action> actions = new List<Action>();
        while (game.HasNextAction())
        {
            actions.Add(game.GetNextAction());
        }
        // One Insert is queued for each of the 32 pieces.
        Assert.Equal(32, actions.Count);
        Assert.All(actions, action => Assert.Equal(ActionType.Insert, action.Type));
        Assert.False(game.NeedToUpdate);
        Assert.Null(game.GetNextAction());
        Assert.Equal("a1 a2 b1 b2 c1 c2 d1 d2 e1 e2 f1 f2 g1 g2 h1 h2", Names(game.Field.GetFigures(Player.White).Select(f => f.Pos)));
        Assert.Equal("a7 a8 b7 b8 c7 c8 d7 d8 e7 e8 f7 f8 g7 g8 h7 h8", Names(game.Field.GetFigures(Player.Black).Select(f => f.Pos)));
        Assert.Equal(Type.King, game.Field.Figures[4, 0].Type);
        Assert.Equal(Type.Queen, game.Field.Figures[3, 7].Type);
        Assert.Equal(Type.Knight, game.Field.Figures[6, 7].Type);
    }

    [Fact]
    public void EachKindOfPieceGoesByItsOwnMovesAndNeverOntoItsOwnSide()
    {
        Simulator start = NewGame();
        Assert.Equal("e3 e4", Names(start.Field.Figures[4, 1].GetPosibleCells()));
        Assert.Equal("a3 c3", Names(start.Field.Figures[1, 0].GetPosibleCells()));
        // The queen on d1 is boxed in by its own pieces.
        Assert.Empty(start.Field.Figures[3, 0].GetPosibleCells());

        Simulator game = new Simulator(8, 8, Player.White);
        Put(game, Player.White, Type.Pawn, "d6");
        Put(game, Player.Black, Type.Pawn, "f4");
        // The rook stops at d5 below its own pawn on d6, and can take the black pawn on f4 but
        // cannot go past it.
        Assert.Equal("a4 b4 c4 d1 d2 d3 d5 e4 f4", Names(Put(game, Player.White, Type.Rook, "d4").GetPosibleCells()));
        Assert.Equal("a3 b2 d2 e3 f4", Names(Put(game, Player.White, Type.Bishop, "c1").GetPosibleCells()));
        Assert.Equal("a2 b1 b2", Names(Put(game, Player.White, Type.King, "a1").GetPosibleCells()));
        Assert.Equal("f7 g6", Names(Put(game, Player.Black, Type.Knight, "h8").GetPosibleCells()));
        // The queen is stopped by its own pieces on d6 and d4, and on the f4 diagonal by the
        // capture.
        Assert.Equal("a5 b5 c5 d5 e1 e2 e3 e4 e6 e7 e8 f4 f5 f6 g5 g7 h5 h8", Names(Put(game, Player.White, Type.Queen, "e5").GetPosibleCells()));
        // A black pawn steps down, two from its starting rank, and takes diagonally.
        Put(game, Player.White, Type.Pawn, "b6");
        Assert.Equal("b6 c5 c6 d6", Names(Put(game, Player.Black, Type.Pawn, "c7").GetPosibleCells()));
        Put(game, Player.White, Type.Knight, "c6");
        // With a piece on c6, the pawn has no forward step left, but both of its captures remain.
        Assert.Equal("b6 d6", Names(game.Field.Figures[2, 6].GetPosibleCells()));
    }

    [Fact]
    public void ACaptureQueuesMoveThenDeleteAndPassesTheTurn()
    {
        Simulator game = NewGame("e2e4", "d7d5");
        Figure pawn = game.Field.Figures[4, 3];
        Figure taken = game.Field.Figures[3, 4];
        pawn.MoveTo(Cell("d5"));
        Action move = game.GetNextAction();
        // A capture queues the Move of the capturing pawn first, then the Delete of the taken
        // pawn.
        Assert.Equal(ActionType.Move, move.Type);
        Assert.Same(pawn, move.Figure);
        Assert.True(game.HasNextAction());
        Action delete = game.GetNextAction();
        Assert.Equal(ActionType.Delete, delete.Type);
        Assert.Same(taken, delete.Figure);
        Assert.False(game.HasNextAction());
        Assert.Equal(Player.Black, game.CurrentPlayer);
        Assert.Equal(15, game.Field.GetFigures(Player.Black).Count);
        Assert.Equal(Cell("d5"), pawn.Pos);
    }

    [Fact]
    public void CheckIsSetAndOnlyMovesThatAnswerItAreOffered()
    {
        Simulator game = NewGame("e2e4", "f7f6", "d1h5");
        Assert.True(game.BlackCheck);
        Assert.False(game.WhiteCheck);
        // Of all Black's moves, only g7-g6 blocks the queen's line to e8.
        Assert.Equal("g6", Names(game.Field.GetFigures(Player.Black).SelectMany(f => f.GetPosibleCells())));
        Assert.False(game.DefeatCheck(Player.Black));

        // A pinned piece may not leave the line to its king.
        Simulator pin = new Simulator(8, 8, Player.White);
        Put(pin, Player.White, Type.King, "e1");
        Put(pin, Player.Black, Type.Rook, "e8");
        // The pinned rook can move only along the e-file, including the capture on e8, and never
        // sideways.
        Assert.Equal("e3 e4 e5 e6 e7 e8", Names(Put(pin, Player.White, Type.Rook, "e2").GetPosibleCells()));
        Assert.DoesNotContain(Cell("d2"), pin.Field.Figures[4, 1].GetPosibleCells());
    }

    [Fact]
    public void DefeatCheckIsTrueOnlyForAMatedSide()
    {
        Simulator game = NewGame("f2f3", "e7e5", "g2g4", "d8h4");
        Assert.True(game.WhiteCheck);
        Assert.True(game.DefeatCheck(Player.White));
        Assert.False(game.DefeatCheck(Player.Black));
        Assert.False(NewGame().DefeatCheck(Player.White));
    }

    [Fact]
    public void CloneIsADeepCopyThatLeavesTheLiveGameAlone()
    {
        Simulator game = NewGame("e2e4");
        Simulator copy = (Simulator)game.Clone();
        Assert.All(copy.Field.GetFigures(), figure => Assert.Same(copy, figure.Parent));
        Assert.Equal(Player.Black, copy.CurrentPlayer);
        // Black plays d7-d5 in the copy and White takes on d5, while the live game keeps its
        // board, its turn and its empty queue.
        copy.Field.Figures[3, 6].MoveTo(Cell("d5"));
        copy.Field.Figures[4, 3].MoveTo(Cell("d5"));
        Assert.Null(game.Field.Figures[3, 4]);
        Assert.NotNull(game.Field.Figures[3, 6]);
        Assert.Equal(Cell("e4"), game.Field.Figures[4, 3].Pos);
        Assert.False(game.NeedToUpdate);
        Assert.Equal(Player.Black, game.CurrentPlayer);
        Assert.Equal(15, copy.Field.GetFigures(Player.Black).Count);
    }

    [Fact]
    public void GameTreeScoresMaterialAndTakesTheBestOfItsSubtree()
    {
        GameTree root = new GameTree();
        root.Situation = NewGame();
        // White's material is 8 pawns × 1 + 2 knights × 3 + 2 bishops × 3 + 2 rooks × 5 + a queen
        // × 9 = 39.
        Assert.Equal(39, root.Situation.GetMeasure(Player.White));
        // A result of 1 for an even position fits one side's material divided by the other's.
        Assert.Equal(1f, root.GetMeasure(Player.White));

        GameTree queenTaken = new GameTree();
        queenTaken.Situation = NewGame();
        // Removing Black's queen leaves 30 against 39. Removing White's a2 pawn leaves 38 against
        // 39.
        queenTaken.Situation.Field.Figures[3, 7] = null;
        GameTree pawnLost = new GameTree();
        pawnLost.Situation = NewGame();
        pawnLost.Situation.Field.Figures[0, 1] = null;
        GameTree inner = new GameTree();
        // The keys only tell children apart. inner has no Situation, so its score can only come
        // from queenTaken below it.
        inner.Childs.Add(new Move(null, Cell("a1")), queenTaken);
        root.Childs.Add(new Move(null, Cell("a2")), inner);
        root.Childs.Add(new Move(null, Cell("a3")), pawnLost);

        // For White, queenTaken's 39/30 beats pawnLost's 38/39, even though it is two levels down.
        // For Black, pawnLost's 39/38 beats 30/39.
        Assert.Equal(39f / 30, root.GetDeepMeasure(Player.White));
        Assert.Equal(39f / 38, root.GetDeepMeasure(Player.Black));
    }
}
