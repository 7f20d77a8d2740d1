/*
 * Drives a text-mode chess session: Start registers two levels, loads the chess scene built by
 * BuildChessScene and runs a batch of frames, and Main then passes each console line to Run. Run
 * turns "click e2" into a cell click or "press X" into a GUI button press, then runs another
 * batch. Play runs Frames frames while capturing console output. View draws the board from the
 * active scene objects, then adds the graveyard, camera, light, GUI and the collapsed log. The
 * scene only exists after a frame has loaded it, so it must go through Engine.Levels and LoadLevel
 * rather than be built directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: builds the chess scene as the Unity scene would hold it, runs the frame loop and turns
/// typed commands into clicks and button presses.
/// </summary>
public static class Program
{
    /// <summary>
    /// Frames run after each command: about 10 s of game time.
    /// </summary>
    public const int Frames = 300;

    /// <summary>
    /// Returned for any unrecognised command, in which case no frames run and the game does not
    /// advance.
    /// </summary>
    private const string Usage = "usage: click <cell a1..h8> | press <button text or texture name>";

    public static void Main()
    {
        Console.WriteLine(Start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>
    /// Registers an empty level 0 (the main menu is not part of this code) and the chess scene as
    /// level 1, loads level 1 and runs it.
    /// </summary>
    public static string Start()
    {
        Engine.Levels.Clear();
        // An empty action at index 0, so that the chess scene sits at index 1; the LoadLevel(1)
        // call below depends on this order.
        Engine.Levels.Add(() => { });
        Engine.Levels.Add(BuildChessScene);
        // This only records the index. The scene is built at the end of the first frame that Play
        // runs, so its scripts get Awake and Start on the second frame.
        Application.LoadLevel(1);
        return Play();
    }

    /// <summary>
    /// Handles one typed command, runs the game and returns the view.
    /// </summary>
    public static string Run(string command)
    {
        // The count of 2 keeps everything after the first space as one argument, so a press
        // argument may contain spaces.
        string[] words = command.Trim().Split(new[] { ' ' }, 2);
        string argument = words.Length == 2 ? words[1].Trim() : "";
        // Only a lower-case file letter followed by a rank digit is accepted; "click E2" or "click
        // e9" falls through to Usage.
        if (words[0] == "click" && argument.Length == 2 && argument[0] >= 'a' && argument[0] <= 'h' && argument[1] >= '1' && argument[1] <= '8')
        {
            // For "e2", x = 'e' - 'a' = 4 and z = '2' - '1' = 1.
            Engine.Click(argument[0] - 'a', argument[1] - '1');
        }
        else if (words[0] == "press" && argument.Length > 0)
        {
            Engine.Press(argument);
        }
        else
        {
            return Usage;
        }
        return Play();
    }

    private static string Play()
    {
        StringWriter log = new StringWriter();
        // Debug.Log writes to Console, so redirecting Console captures every log line the scripts
        // print during these frames; the finally block restores the real console even if a frame
        // throws.
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            // At Engine.Step of 1/30 s, 300 frames give 10 s of game time when timeScale is 1.
            for (int i = 0; i < Frames; i++)
            {
                Engine.Frame();
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return View(log.ToString());
    }

    /// <summary>
    /// The board as the scene objects stand, the graveyard, the camera and the light, what OnGUI
    /// drew and the log lines collapsed.
    /// </summary>
    private static string View(string log)
    {
        StringBuilder view = new StringBuilder();
        // Only active objects whose FigurePart has a Figure count as pieces.
        List<FigurePart> pieces = Engine.Active().Select(obj => obj.GetComponent<FigurePart>()).Where(part => part != null && part.Figure != null).ToList();
        // Ranks are printed from 8 down to 1, so White's starting ranks appear at the bottom.
        for (int z = 7; z >= 0; z--)
        {
            view.Append(z + 1).Append(' ');
            for (int x = 0; x < 8; x++)
            {
                view.Append(Cell(x, z));
            }
            view.AppendLine();
        }
        view.AppendLine("   a  b  c  d  e  f  g  h");
        // A piece whose rounded world x lies outside 0..7 is off the board and is listed as being
        // in the graveyard.
        foreach (FigurePart piece in pieces.Where(piece => Math.Round(piece.transform.position.x) < 0 || Math.Round(piece.transform.position.x) > 7))
        {
            view.AppendLine("graveyard: " + piece.name + " " + piece.transform.position);
        }
        foreach (string name in new[] { "Main Camera", "Light" })
        {
            GameObject obj = GameObject.Find(name);
            if (obj != null)
            {
                view.AppendLine(name + ": " + obj.transform.position + " angles " + obj.transform.eulerAngles);
            }
        }
        view.AppendLine("gui: " + string.Join(" | ", GUI.Drawn));
        foreach (GUIText text in Engine.Active().Select(obj => obj.GetComponent<GUIText>()).Where(text => text != null))
        {
            view.AppendLine("text: " + text.text);
        }
        // Identical lines are grouped in order of first appearance; a line logged on each of the
        // 300 frames is shown once with "(x300)".
        foreach (IGrouping<string, string> line in log.Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line.Length > 0).GroupBy(line => line))
        {
            view.AppendLine("log: " + line.Key + (line.Count() > 1 ? " (x" + line.Count() + ")" : ""));
        }
        return view.ToString();
    }

    /// <summary>
    /// K Q R B N P for White, lower case for Black, * a move marker, . empty; a selected piece in [ ],
    /// a capturable one in ( ).
    /// </summary>
    private static string Cell(int x, int z)
    {
        // Each object standing on the cell overwrites this, so the one latest in Engine.Objects
        // decides what is shown.
        string cell = " . ";
        foreach (GameObject obj in Engine.Active().Where(obj => Engine.StandsOn(obj, x, z)))
        {
            FigurePart part = obj.GetComponent<FigurePart>();
            // A move marker on the cell wins over any piece listed before it.
            if (obj.GetComponent<MovePart>() != null)
            {
                cell = " * ";
            }
            else if (part != null && part.Figure != null)
            {
                // The string is indexed by the Type enum value, so its letter order must follow
                // the enum's order.
                string letter = "PRBNKQ"[(int)part.Figure.Type].ToString();
                letter = part.Figure.Player == Player.White ? letter : letter.ToLower();
                // A selected piece shows as [ ] even when it is also beatable.
                cell = part.Selected ? "[" + letter + "]" : part.Beatable ? "(" + letter + ")" : " " + letter + " ";
            }
        }
        return cell;
    }

    /// <summary>
    /// The chess scene: the camera with the game's scripts, the computer player AIb, the graveyard,
    /// the light, and the templates the scripts clone.
    /// </summary>
    private static void BuildChessScene()
    {
        GameObject centre = new GameObject("Board centre");
        // The centre of the board, whose cells sit at integer x and z from 0 to 7.
        centre.transform.position = new Vector3(3.5f, 0, 3.5f);
        GameObject camera = new GameObject("Main Camera");
        // Above and behind White's side (negative z), aimed at the centre.
        camera.transform.position = new Vector3(3.5f, 9, -4.5f);
        camera.transform.LookAt(centre.transform.position);

        GameObject figure = new GameObject("Figure");
        figure.tag = "Figure";
        figure.AddComponent<Collider>();
        FigurePart part = figure.AddComponent<FigurePart>();
        // Builds a disabled model child for each colour and type, stored through reflection in the
        // FigurePart field of the same name, such as WhitePawn; a misspelt name makes GetField
        // return null and the SetValue call throw.
        foreach (string player in new[] { "Black", "White" })
        {
            foreach (string type in new[] { "Pawn", "Rook", "Bishop", "Knight", "Queen", "King" })
            {
                GameObject model = new GameObject(player + type);
                model.SetActive(false);
                model.AddComponent<Animation>();
                model.transform.parent = figure.transform;
                GameObject mesh = new GameObject("Mesh");
                mesh.AddComponent<Renderer>().material.color = player == "White" ? Color.white : new Color(0.2f, 0.2f, 0.2f, 1);
                mesh.transform.parent = model.transform;
                typeof(FigurePart).GetField(player + type).SetValue(part, model);
            }
        }
        // Template for move markers; its Collider lets a click on its cell reach it.
        GameObject movePoint = new GameObject("MovePoint");
        movePoint.tag = "MovePoint";
        movePoint.AddComponent<Collider>();
        movePoint.AddComponent<MovePart>();

        camera.AddComponent<AudioSource>();
        camera.AddComponent<MusicPlayer>();
        camera.AddComponent<SoundPlayer>();
        ChessGameMaster master = camera.AddComponent<ChessGameMaster>();
        master.Figure = figure;
        master.MovePoint = movePoint;
        master.CheckEn = Text("Check", "Check");
        master.CheckRu = Text("CheckRu", "Шах");
        UserInterface ui = camera.AddComponent<UserInterface>();
        ui.GameOverEn = Text("GameOver", "Game Over");
        ui.GameOverRu = Text("GameOverRu", "Игра окончена");
        ui.YouWinEn = Text("YouWin", "You Win");
        ui.YouWinRu = Text("YouWinRu", "Вы выиграли");
        // Each texture is named after its button, so "press Pause" matches it. The field is
        // "Banner" for the banner and the name plus "Button" for the rest.
        foreach (string name in new[] { "Play", "NextLevel", "Close", "Pause", "Menu", "Restart", "Banner", "ChangeCamera", "ViewCamera" })
        {
            Texture2D texture = new Texture2D();
            texture.name = name;
            typeof(UserInterface).GetField(name == "Banner" ? name : name + "Button").SetValue(ui, texture);
        }
        ui.PauseTimeScale = 0;
        ui.WinTimeScale = 1;
        ui.GameOverTimeScale = 1;
        ui.CompletedLevelStore = true;
        // Two poses, one to the west and one to the east of the board at height 7, each aimed at
        // the centre.
        ui.NextCameraWhite = CameraPose("NextCameraWhite", new Vector3(-4, 7, 3.5f), centre);
        ui.NextCameraBlack = CameraPose("NextCameraBlack", new Vector3(11, 7, 3.5f), centre);
        camera.AddComponent<CameraNextRotator>().Point = centre.transform;
        CameraObjectRotator objectRotator = camera.AddComponent<CameraObjectRotator>();
        objectRotator.Speed = 30;
        objectRotator.Height = 2;
        objectRotator.Depth = -2;

        GameObject ai = new GameObject("AIb");
        BruteChessAI brute = ai.AddComponent<BruteChessAI>();
        brute.ControlledPlayer = Player.Black;
        brute.Deep = 1;
        GameObject graveyard = new GameObject("Graveyard");
        graveyard.AddComponent<Graveyard>().Figure = figure;
        GameObject light = new GameObject("Light");
        light.transform.position = new Vector3(10, 10, 3.5f);
        light.AddComponent<RotateAroundScript>().RotatePoint = centre.transform;
        light.GetComponent<RotateAroundScript>().Speed = 10;

        // Only these roots and their children enter Engine.Objects. The Figure and MovePoint
        // templates and the GUIText objects are left out, so they are not active in the view
        // unless something else adds them.
        foreach (GameObject obj in new[] { camera, ai, graveyard, light, centre, ui.NextCameraWhite.gameObject, ui.NextCameraBlack.gameObject })
        {
            Engine.Add(obj);
        }
    }

    /// <summary>
    /// Creates a GUIText on its own new object, which is not added to the scene.
    /// </summary>
    private static GUIText Text(string name, string text)
    {
        GUIText guiText = new GameObject(name).AddComponent<GUIText>();
        guiText.text = text;
        return guiText;
    }

    /// <summary>
    /// Returns the transform of a new object placed at the position and turned to face the target.
    /// </summary>
    private static Transform CameraPose(string name, Vector3 position, GameObject target)
    {
        GameObject view = new GameObject(name);
        view.transform.position = position;
        view.transform.LookAt(target.transform.position);
        return view.transform;
    }
}
