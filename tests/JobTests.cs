/*
 * Plays the game end to end through Program.Start and Program.Run, which take text commands such
 * as "click e2" or "press Restart" and return a text view: eight board lines first, then lines the
 * asserts search, marked log:, text:, gui: or graveyard:. On the board a selected piece shows as
 * [P], a reachable cell as " * " and a piece that can be taken as (p). Most tests begin with
 * Start, which builds a new scene, and then send commands one frame at a time. Scene objects,
 * singletons and static switches persist between commands, and any static a test changes is put
 * back in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the scripts, played through the example's scene and its command handling.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Rank 8 comes first. Each line is the rank digit, then eight cells of three characters each,
    /// starting at index 2, and then a newline: 27 characters, so Substring(0, 54) covers ranks 8
    /// and 7, Black's starting rows.
    /// </summary>
    private const string StartBoard = "8  r  n  b  q  k  b  n  r \n7  p  p  p  p  p  p  p  p \n6  .  .  .  .  .  .  .  . \n5  .  .  .  .  .  .  .  . \n"
        + "4  .  .  .  .  .  .  .  . \n3  .  .  .  .  .  .  .  . \n2  P  P  P  P  P  P  P  P \n1  R  N  B  Q  K  B  N  R \n";

    /// <summary>
    /// Returns the start view when no commands are given, and otherwise only the view after the
    /// last command.
    /// </summary>
    private static string Play(params string[] commands)
    {
        string view = Program.Start();
        foreach (string command in commands)
        {
            view = Program.Run(command);
        }
        return view;
    }

    /// <summary>
    /// Clicks for each move given as "e2e4".
    /// </summary>
    private static string[] Moves(string mode, params string[] moves)
    {
        // For example, ("PLAYER vs PLAYER", "e2e4") gives "press PLAYER vs PLAYER", "click e2",
        // "click e4": a mode press, then one click on the piece and one on its target.
        return new[] { "press " + mode }.Concat(moves.SelectMany(move => new[] { "click " + move.Substring(0, 2), "click " + move.Substring(2) })).ToArray();
    }

    private static string Board(string view)
    {
        // Drops carriage returns so the comparison does not depend on platform newlines, and puts
        // back the final newline so the result matches StartBoard exactly.
        return string.Join("\n", view.Replace("\r", "").Split('\n').Take(8)) + "\n";
    }

    private static string Cell(string view, string cell)
    {
        // The row is counted from rank 8 down: for "e2", '8' - '2' = 6, the seventh line. The
        // column starts at 2 + ('e' - 'a') * 3 = 14, so the cell is characters 14 to 16.
        string line = view.Replace("\r", "").Split('\n')['8' - cell[1]];
        return line.Substring(2 + (cell[0] - 'a') * 3, 3);
    }

    private static Transform Camera()
    {
        return GameObject.Find("Main Camera").transform;
    }

    [Fact]
    public void StartShowsThePiecesTheModeButtonsTheBannerTheCounterAndMusic()
    {
        string view = Program.Start();
        Assert.Equal(StartBoard, Board(view));
        Assert.Contains("Button PLAYER vs COMPUTER", view);
        Assert.Contains("Button PLAYER vs PLAYER", view);
        Assert.Contains("Texture Banner", view);
        Assert.Contains("Label 1", view);
        Assert.Contains("log: AudioSource plays Theme", view);
        // A cell outside a1..h8 is answered with the usage text instead of a view.
        Assert.Equal("usage: click <cell a1..h8> | press <button text or texture name>", Program.Run("click e9"));
    }

    [Fact]
    public void ClicksWaitForAModeAndPlayerVsPlayerTurnsTheComputerOff()
    {
        // Until a mode button is pressed, a click on a piece does not select it.
        Assert.Equal(" P ", Cell(Play("click e2"), "e2"));
        Program.Run("press PLAYER vs COMPUTER");
        Assert.Equal("[P]", Cell(Program.Run("click e2"), "e2"));
        Assert.NotNull(GameObject.Find("AIb"));
        // Play starts a new scene, so the AIb object from the previous game is gone, and player
        // against player does not create another one.
        Play("press PLAYER vs PLAYER");
        Assert.Null(GameObject.Find("AIb"));
    }

    [Fact]
    public void SelectingShowsMarkersAndAnotherOwnPieceTakesTheSelectionOver()
    {
        string view = Play("press PLAYER vs PLAYER", "click e2");
        Assert.Equal("[P] *  * ", Cell(view, "e2") + Cell(view, "e3") + Cell(view, "e4"));
        view = Program.Run("click g1");
        // Selecting g1 moves the brackets to the knight, marks f3 and h3, and clears the pawn's
        // markers on e3.
        Assert.Equal("[N] *  *  P  . ", Cell(view, "g1") + Cell(view, "f3") + Cell(view, "h3") + Cell(view, "e2") + Cell(view, "e3"));
        view = Program.Run("click e7");
        // While it is White's turn, clicking a black piece leaves the white selection as it was.
        Assert.Equal(" p [N]", Cell(view, "e7") + Cell(view, "g1"));
    }

    [Fact]
    public void ClickingAMarkerMovesThePieceWithItsSoundAndPassesTheTurn()
    {
        string view = Play(Moves("PLAYER vs PLAYER", "e2e4"));
        Assert.Equal(" .  P ", Cell(view, "e2") + Cell(view, "e4"));
        Assert.Contains("log: PlayClipAtPoint Hod all", view);
        Assert.Contains("Label 2", view);
        // The turn has passed, so Black can now select its own pawn.
        Assert.Equal("[p]", Cell(Program.Run("click e7"), "e7"));
        Program.Run("click g8");
        view = Program.Run("click f6");
        // The knight's move logs a different clip from the pawn's move, so each move sound depends
        // on the kind of piece.
        Assert.Contains("log: PlayClipAtPoint loshad", view);
        Assert.Equal(" n ", Cell(view, "f6"));
    }

    [Fact]
    public void ACapturedPieceDiesAndACopyGoesToTheGraveyard()
    {
        string view = Play(Moves("PLAYER vs PLAYER", "e2e4", "d7d5").Concat(new[] { "click e4" }).ToArray());
        // With d5 held by a black pawn, the selected e4 pawn shows d5 in parentheses as a capture.
        Assert.Equal("(p)", Cell(view, "d5"));
        view = Program.Run("click d5");
        Assert.Equal(" P  . ", Cell(view, "d5") + Cell(view, "e4"));
        Assert.Contains("graveyard: Black Pawn (-2.0, 0.0, 0.0)", view);
        Assert.Contains("log: PlayClipAtPoint Smert all", view);
        Assert.Equal(15, Board(view).Count(char.IsLower));
        // Sixteen rooks are put into the graveyard directly. They appear only in the view of the
        // next command.
        for (int count = 0; count < 8; count++)
        {
            Graveyard.Instance.Put(new Figure(null, Player.Black, Type.Rook, new Vector2Int(0, 7)));
            Graveyard.Instance.Put(new Figure(null, Player.White, Type.Rook, new Vector2Int(0, 0)));
        }
        // a3 is empty and nothing is selected, so this click only runs a frame. The graveyard
        // lines then expect later slots: (-3, 0, 0) for Black, which had used (-2, 0, 0) first,
        // and (10, 0, 7) for White.
        view = Program.Run("click a3");
        Assert.Contains("graveyard: Black Rook (-3.0, 0.0, 0.0)", view);
        Assert.Contains("graveyard: White Rook (10.0, 0.0, 7.0)", view);
    }

    [Fact]
    public void TheComputerAnswersEachMoveOfWhite()
    {
        // Each round starts a new game, so both rounds check the same first reply.
        for (int move = 0; move < 2; move++)
        {
            string view = Play(Moves("PLAYER vs COMPUTER", "e2e4"));
            Assert.Contains("log: AI Moves: ", view);
            Assert.Contains("log: Black ", view);
            // The board differs in ranks 8 and 7, so a black piece has left its starting rows; 16
            // lowercase letters means nothing was taken.
            Assert.NotEqual(StartBoard.Substring(0, 54), Board(view).Substring(0, 54));
            Assert.Equal(16, Board(view).Count(char.IsLower));
            Assert.Equal(Player.White, ChessGameMaster.Instance.Situation.CurrentPlayer);
            // The counter starts at 1 and counts White's move and the computer's reply, giving 3.
            Assert.Contains("Label 3", view);
        }
        // Black's 20 candidates and White's 599 replies, each searched in the position after its candidate.
        Assert.Contains("log: AI Moves: 619", Play(Moves("PLAYER vs COMPUTER", "e2e3")));
    }

    [Fact]
    public void CheckShowsItsTextAndOnlyMovesThatAnswerItAreMarked()
    {
        string[] check = Moves("PLAYER vs PLAYER", "e2e4", "f7f6", "d1h5");
        // Black is in check from the queen on h5, and g7-g6 is Black's only answer, so selecting
        // g7 marks g6 alone.
        string view = Play(check.Concat(new[] { "click g7" }).ToArray());
        Assert.Contains("text: Check", view);
        Assert.Equal(1, Board(view).Count(c => c == '*'));
        Assert.Equal(" * ", Cell(view, "g6"));
        // The e7 pawn cannot answer the check, so selecting it marks nothing.
        Assert.Equal(0, Board(Program.Run("click e7")).Count(c => c == '*'));
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            // The check text follows the current UI culture. The finally block restores the
            // culture so later tests still see English text.
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            Assert.Contains("text: Шах", Play(check));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void WhiteMatedGivesGameOver()
    {
        string view = Play(Moves("PLAYER vs PLAYER", "f2f3", "e7e5", "g2g4", "d8h4"));
        Assert.Contains("log: PlayClipAtPoint loose", view);
        Assert.Contains("text: Game Over", view);
        Assert.Contains("gui: Button Menu | Button Restart | Texture Banner", view);
        // Start has to come before ShowOldScores is set, because Start builds a new interface and
        // it must carry the flag. The moves are then sent without Play, so the scene is not built
        // again.
        Program.Start();
        UserInterface.Instance.ShowOldScores = true;
        view = Moves("PLAYER vs PLAYER", "f2f3", "e7e5", "g2g4", "d8h4").Select(Program.Run).ToArray().Last().Replace("\r", "");
        Assert.Contains("text: Game Over\n (Record: 0)\n", view);
        // Splitting on "Record" gives one more part than there are occurrences, so exactly one
        // record line is shown.
        Assert.Equal(1, view.Split("Record").Length - 1);
    }

    [Fact]
    public void BlackMatedGivesTheWinAndStoresTheLevel()
    {
        string prefs = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        // Deleting the preferences file means the assert reads only what this win stored.
        File.Delete(prefs);
        string view = Play(Moves("PLAYER vs PLAYER", "e2e4", "e7e5", "f1c4", "b8c6", "d1h5", "g8f6", "h5f7"));
        Assert.Contains("log: PlayClipAtPoint win", view);
        Assert.Contains("text: You Win", view);
        Assert.Contains("gui: Button Menu | Button Restart | Texture Banner", view);
        Assert.Equal("completed=1", File.ReadAllText(prefs).Trim());
    }

    [Fact]
    public void PauseStopsTheGameUntilPlayAndItsMenuRestartsOrLeaves()
    {
        // While the game is paused the board does not change and Time.timeScale is 0.
        string view = Play("press PLAYER vs PLAYER", "press Pause", "click e2", "click e4");
        Assert.Contains("gui: Button Menu | Button Restart | Button Play", view);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(" P  . ", Cell(view, "e2") + Cell(view, "e4"));
        view = Program.Run("press Play");
        // Once Play resumes time, the clicks made during the pause show their move.
        Assert.Equal(" .  P ", Cell(view, "e2") + Cell(view, "e4"));
        Program.Run("press Pause");
        view = Program.Run("press Restart");
        // Restart returns to the mode buttons, so the click does not select and the board is the
        // starting one.
        Assert.Equal(StartBoard, Board(Program.Run("click e2")));
        Assert.Contains("Button PLAYER vs PLAYER", view);
        Play("press PLAYER vs PLAYER", "press Pause", "press Menu");
        // Menu leaves the game and empties the scene.
        Assert.Empty(Engine.Objects);
    }

    [Fact]
    public void TheCameraTurnsToTheSideToMoveOnlyInPlayerVsPlayer()
    {
        Play(Moves("PLAYER vs PLAYER", "e2e4"));
        // In player against player, the camera moves after White's move to look from Black's side:
        // z = 11.5, the mirror of -4.5 about the board centre at 3.5, with yaw 180. A pitch of
        // 48.4 fits looking at the centre (3.5, 0, 3.5) from 9 up and 8 back, since atan(9/8) ≈
        // 48.4°.
        Assert.Equal("(3.5, 9.0, 11.5) (48.4, 180.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
        Program.Run("click e7");
        Program.Run("click e5");
        Assert.Equal("(3.5, 9.0, -4.5) (48.4, 0.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
        // Facing White, the yaw may read just under 360.
        UserInterface.Instance.currentEulerAngles = new Vector3(48.4f, 359.9f, 0);
        Program.Run("click d2");
        Program.Run("click d4");
        Assert.Equal("(3.5, 9.0, 11.5) (48.4, 180.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
        // Against the computer the camera stays on White's side after the computer's reply.
        Play(Moves("PLAYER vs COMPUTER", "e2e4"));
        Assert.Equal("(3.5, 9.0, -4.5) (48.4, 0.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
    }

    [Fact]
    public void ChangeCameraTakesTheSideViewOfTheCameraPlayerAndBack()
    {
        Play("press PLAYER vs PLAYER", "press ChangeCamera");
        // The side view is 7.5 units from the centre along x and 7 up, so atan(7/7.5) ≈ 43° of
        // pitch, with yaw 90 facing +x.
        Assert.Equal("(-4.0, 7.0, 3.5) (43.0, 90.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
        Program.Run("press ChangeCamera");
        Assert.Equal("(3.5, 9.0, -4.5) (48.4, 0.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
        Program.Run("click e2");
        Program.Run("click e4");
        Program.Run("press ChangeCamera");
        // After White's move the side view is taken from the other side, x = 11 with yaw 270.
        Assert.Equal("(11.0, 7.0, 3.5) (43.0, 270.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
    }

    [Fact]
    public void ViewCameraCirclesOnePieceAfterAnotherAndGoesBack()
    {
        Play("press PLAYER vs PLAYER", "press ViewCamera");
        Vector3 rook = new Vector3(0, 0, 0);
        Vector3 before = Camera().position;
        // The first piece circled is the a1 rook at the origin: 2 units away across the board and
        // 2 units up. Cells map to x = file and z = rank - 1.
        Assert.Equal(2, Vector3.Distance(new Vector3(before.x, 0, before.z), rook), 3);
        Assert.Equal(2, before.y, 3);
        Program.Run("click e2");
        // One frame later the camera circles (0, 0, 1), which is the a2 pawn.
        Assert.Equal(2, Vector3.Distance(new Vector3(Camera().position.x, 0, Camera().position.z), new Vector3(0, 0, 1)), 3);
        // In this view clicks do not select pieces.
        Assert.Equal(" P ", Cell(Program.Run("click e2"), "e2"));
        Program.Run("press ViewCamera");
        Assert.Equal("(3.5, 9.0, -4.5) (48.4, 0.0, 0.0)", Camera().position + " " + Camera().eulerAngles);
        Assert.Equal("[P]", Cell(Program.Run("click e2"), "e2"));
    }

    [Fact]
    public void TheLightCirclesTheBoardCentre()
    {
        // This test needs no mode. The light moves while any command runs.
        Program.Start();
        Transform light = GameObject.Find("Light").transform;
        Vector3 centre = new Vector3(3.5f, 10, 3.5f);
        Vector3 before = light.position;
        Program.Run("click a3");
        // One idle frame moves the light more than 5 units, while its distance to (3.5, 10, 3.5)
        // and its height of 10 stay the same.
        Assert.Equal(Vector3.Distance(before, centre), Vector3.Distance(light.position, centre), 3);
        Assert.True(Vector3.Distance(before, light.position) > 5);
        Assert.Equal(10, light.position.y, 3);
    }

    [Fact]
    public void MusicPlaysTrackAfterTrackUnlessDisabledAndSoundsPlayByName()
    {
        Program.Start();
        AudioSource music = MusicPlayer.Instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        // Within three idle frames the theme is logged as played again.
        Assert.Contains("log: AudioSource plays Theme", Program.Run("click a3") + Program.Run("click a3") + Program.Run("click a3"));
        try
        {
            MusicPlayer.Enabled = false;
            Program.Run("click a3");
            // Turning the static switch off stops the music within one frame. The finally block
            // turns it back on for the other tests.
            Assert.False(music.isPlaying);
        }
        finally
        {
            MusicPlayer.Enabled = true;
        }

        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // The log lines are written to standard output, so redirecting it lets the expected text
        // below be compared line by line.
        Console.SetOut(log);
        try
        {
            SoundPlayer.PlaySound("loose");
            SoundPlayer.PlaySound("Smert");
            // An unknown name logs "No sound founded" whether or not the second argument is true,
            // and it does not mute the music.
            SoundPlayer.PlaySound("nothing");
            SoundPlayer.PlaySound("nothing", true);
            Assert.False(music.mute);
            SoundPlayer.PlaySound("Hod", true);
            Assert.True(SoundPlayer.instance.PlayLoopSound("win"));
            // A second call while the win loop is still playing returns false.
            Assert.False(SoundPlayer.instance.PlayLoopSound("win"));
            SoundPlayer.PlaySound("click", true);
            // A sound played with true after the loop has started leaves the music muted.
            Assert.True(music.mute);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("PlayClipAtPoint loose\nPlayClipAtPoint Smert all\nNo sound founded\nNo sound founded\nPlayClipAtPoint Hod all\nAudioSource plays win\nPlayClipAtPoint click\n", log.ToString().Replace("\r", ""));
        Program.Run("click a3");
        // After one more frame the music is no longer muted and the win loop can start again.
        Assert.False(music.mute);
        Assert.True(SoundPlayer.instance.PlayLoopSound("win"));
    }
}
