/*
 * Draws the game's immediate-mode overlay: mode selection, pause menu, win and game-over screens,
 * banner, move count and camera controls. Awake sizes every rectangle and font from the smaller
 * screen side, so the layout keeps its proportions on any resolution. Each OnGUI call draws one
 * screen, chosen by priority: win, then game over, then pause menu, then in-game buttons, and
 * finally the common info on top. The class only reads the Win and GameOver flags, while its own
 * buttons set IsGameMenuActive and mode_selected and each screen sets Time.timeScale. The camera's
 * starting pose is saved in Awake; ChangeCamera, View, ReturnCamera and Update move the camera
 * away from it and back.
 */
using UnityEngine;

[RequireComponent(typeof(MusicPlayer), typeof(SoundPlayer), typeof(AudioSource))]
public class UserInterface : MonoBehaviour 
{
	private bool CameraMode = false;
	public bool viewMode = false;

	[HideInInspector]
	public Transform NextCameraWhite;
	[HideInInspector]
	public Transform NextCameraBlack;
	
	[HideInInspector]
	public Vector3 currentPosition;
	[HideInInspector]
	public Vector3 currentEulerAngles;

	//instance
	public static UserInterface Instance;



	//Level number
	[HideInInspector]
	public int LevelNumber = 1;


	//Gyroscope mode
	[HideInInspector]
	public bool AccelerationControl = false;

	//banner is shown
	public static bool BannerShow = true;

	//show old scores
	[HideInInspector]
	public bool ShowOldScores = false;

	//complete level props
	[HideInInspector]
	public bool CompletedLevelStore = false;

	//Moves of player
	[HideInInspector]
	public string LeftUpText;

	//Specific information for every level
	[HideInInspector]
	public string CenterText;

	//show pause
	[HideInInspector]
	public bool IsGameMenuActive = false;

	//show End-game Menu
	[HideInInspector]
	public bool IsEndGameMenuActive = false;

	//Is player win? If YES => show menu for win
	[HideInInspector]
	public bool Win = false;

	//Is game over? If YES => show menu for Game Over
	[HideInInspector]
	public bool GameOver = false;

	//old scores
	[HideInInspector]
	public int OldScores;
	
	//Game Over RU
	public GUIText GameOverRu;
	
	//Game Over EN
	public GUIText GameOverEn;
	
	//You Win RU
	public GUIText YouWinRu;
	
	//You Win EN
	public GUIText YouWinEn;
	
	//Play button
    public Texture2D PlayButton;

	//Next level button
    public Texture2D NextLevelButton;

    //Close button
    public Texture2D CloseButton;

    //Pause button
	public Texture2D PauseButton;
	
	//Main menu button
    public Texture2D MenuButton;

    //Restart button
    public Texture2D RestartButton;

    //Banner
    public Texture2D Banner;
    
    //Change Camera button
    public Texture2D ChangeCameraButton;
	
	//View Camera button
	public Texture2D ViewCameraButton;
	
	//pause TimeScale
	public float PauseTimeScale;
	
	//Win TimeScale
	public float WinTimeScale;
	
	//GameOver TimeScale
	public float GameOverTimeScale;

	//The size for all std-buttons
	public float defaultButtonSizeX;	
	public float defaultButtonSizeY;

	//banner size
	private float bannerSizeX; 
	private float bannerSizeY; 
	
	//center button for GameMenu
	private Rect centerButton;

	//left from center button
	private Rect centerLeftButton;
	
	//right from center button
	private Rect centerRightButton;
	
	//below center button
	private Rect centerDownButton;
	
	//left top button
	private Rect leftTopButton;
	
	//right top button
	private Rect rightTopButton;
	
	//Change camera button
	private Rect changeCameraButton;

    //View camera button
	private Rect viewCameraButton;
	
	//banner rect
	public Rect bannerRect;
	
	//Win Menu and GameOver Menu elements
	private Rect fullScreen;
	private Rect leftup_position;
	private Rect centerup_position;
	private GUIText gameOver;
	private GUIText gameOverTitle;
	private GUIText youWin;
	private GUIText youWinTitle;


    //text style
	private GUIStyle text_style;
    private GUIStyle text_style2;

    //mode selection
    public bool mode_selected = false;

    public GUIText P1;
    public GUIText P2;
    private Rect onePlayerRect;
    private Rect twoPlayerRect;

	private GameObject[] viewObjects;
	private int viewIndex = 0;
	
	//Initialization
	private void Awake()
	{
		// Static handle set before anything else in Awake.
		Instance = this;

		// Keeps the screen from dimming only when AccelerationControl already holds true at Awake.
		if (AccelerationControl)
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//reset defaultTimeScale
		Time.timeScale = 1;

		InitTextStyle();
		InitElements();
		InitButtons();

		// Saved as the home pose that ChangeCamera and ReturnCamera restore.
		currentPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		currentEulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
	}
	
	//Init text style for Win and GameOver
	private void InitTextStyle()
	{
		// Despite the name, this is the smaller side: on 1920x1080 it is 1080, giving a font size
		// of 108.
		float maxSide = Mathf.Min(Screen.width, Screen.height);
		text_style = new GUIStyle();
		text_style.fontStyle = FontStyle.Bold;	
		text_style.fontSize = (int)(maxSide/10);
		text_style.normal.textColor = Color.white;

		// Black twin of text_style; SelectMode draws it 3 pixels offset under the white button
		// text as a shadow.
		text_style2 = new GUIStyle();
		text_style2.fontStyle = FontStyle.Bold;
		text_style2.fontSize = (int)(maxSide/10);
		text_style2.normal.textColor = Color.black;
	}
	
	//Init GUI elements
	private void InitElements()
	{
		float maxSide = Mathf.Min(Screen.width, Screen.height);
		
		// Buttons are square, one eighth of the smaller side: 1080 / 8 = 135 pixels.
		defaultButtonSizeX = maxSide / 8;
		defaultButtonSizeY = maxSide / 8;
		bannerSizeX = Screen.width;
		// Banner height scales as 50/320 of the smaller side: 1080 * 50 / 320 = 168.75.
		bannerSizeY = maxSide * 50 / 320;			

		// GUI coordinates start at the top left, so this pins the banner to the bottom edge across
		// the full width.
		bannerRect = new Rect(0,Screen.height-bannerSizeY, bannerSizeX, bannerSizeY);
		fullScreen = new Rect(0, 0, Screen.width, Screen.height);

		//create all buttons
		centerButton = new Rect(Screen.width / 2 - defaultButtonSizeX / 2,
		                        Screen.height / 2 - defaultButtonSizeY/ 2, 
		                        defaultButtonSizeX, 
		                        defaultButtonSizeY);

		// Sits one and a half buttons left of the center button, leaving a gap of half a button
		// between them.
		centerLeftButton = new Rect(centerButton.x - defaultButtonSizeX - defaultButtonSizeX / 2,
		                            centerButton.y, 
		                        defaultButtonSizeX, 
		                        defaultButtonSizeY);

		// Mirror of centerLeftButton: starts half a button past the center button's right edge.
		centerRightButton = new Rect(centerButton.x + centerButton.width + defaultButtonSizeX / 2,
		                             centerButton.y, 
		                        defaultButtonSizeX, 
		                        defaultButtonSizeY);
		
		leftTopButton = new Rect(10, 
		                         10, 
		                        defaultButtonSizeX, 
		                        defaultButtonSizeY);
		
		// Flush with the right edge, 10 pixels from the top, used for the pause button.
		rightTopButton = new Rect(Screen.width - defaultButtonSizeX, 
		                          10, 
		                        defaultButtonSizeX, 
		                        defaultButtonSizeY);

		//create moves text position
		leftup_position = new Rect(defaultButtonSizeX/8,  
		                        defaultButtonSizeY/8, 
		                        defaultButtonSizeX, 
		                        defaultButtonSizeY);

		//create center text position
		centerup_position = new Rect(Screen.width/2 - defaultButtonSizeX/8,  
		                          defaultButtonSizeY/8, 
		                        defaultButtonSizeX, 
		                        defaultButtonSizeY);

        // The two mode buttons span the width minus one button on each side and are stacked two
        // button heights apart.
        onePlayerRect = new Rect(defaultButtonSizeX,
                                 defaultButtonSizeY * 2,
                                 Screen.width - defaultButtonSizeX * 2,
                                 defaultButtonSizeY * 2);

        twoPlayerRect = new Rect(defaultButtonSizeX,
                                 defaultButtonSizeY * 4,
                                 Screen.width - defaultButtonSizeX * 2,
                                 defaultButtonSizeY * 2);

		// Change-camera and view buttons sit in a row, each shifted 1.25 button widths so a
		// quarter-button gap remains.
		changeCameraButton = new Rect(defaultButtonSizeX * 1.25f,
		                              defaultButtonSizeY * 0.25f,
		                              defaultButtonSizeX,
		                              defaultButtonSizeY);

        viewCameraButton = new Rect(changeCameraButton.x + defaultButtonSizeX * 1.25f,
				                    changeCameraButton.y,
				                    defaultButtonSizeX,
				                    defaultButtonSizeY);
	}

	private void InitButtons()
	{
		// The English labels are the templates OnWin and OnGameOver copy.
		gameOver = GameOverEn;
		youWin = YouWinEn;
	}

	//if mouse is under banner
	public bool OnBanner()
	{
		// Input.mousePosition counts y from the bottom, so Screen.height - bannerRect.y equals the
		// banner height; at 1080 the result is true below y = 168.75.
		return Input.mousePosition.y < Screen.height - bannerRect.y;
	}

	//draw Common info 
	private void DrawCommonInfo()
	{
		//draw banner
		if (BannerShow)
			GUI.DrawTexture (bannerRect, Banner, ScaleMode.StretchToFill);

		//number of moves and information on level
		if (LeftUpText != string.Empty)
			GUI.Label (leftup_position, LeftUpText, text_style);
		if (CenterText != string.Empty)
			GUI.Label (centerup_position, CenterText, text_style);

        // Set after the labels are drawn, so each OnGUI call shows the move count taken in the
        // call before it.
        LeftUpText = ChessGameMaster.Instance.Moves.ToString();
	}
	
	//OnWin
	private void OnWin()
	{
		//Store completed level
		if (CompletedLevelStore)
			SaveProgress();

		//Stop game
		Time.timeScale = WinTimeScale;
		
		//if statistics not used
		if (!FindObject("Win"))
		{
			// Made only while no GameObject name contains "Win"; Instantiate names the copy after
			// its source, so this stops repeats only if that name contains the text.
			youWinTitle = Instantiate(youWin) as GUIText;
			youWinTitle.fontSize = text_style.fontSize;
			youWinTitle.color = text_style.normal.textColor;
		}
		
		//menu
		if (GUI.Button(centerLeftButton, MenuButton, new GUIStyle()))
		{
			SoundPlayer.PlaySound ("click");
			Application.LoadLevel(0);
		}
		
		//restart level
		if (GUI.Button(centerButton, RestartButton, new GUIStyle()))
		{
			SoundPlayer.PlaySound ("click");
			Application.LoadLevel(LevelNumber);
		}
		
		//next level
		if ((LevelNumber + 1 < Application.levelCount) && 
		    GUI.Button(centerRightButton, NextLevelButton, new GUIStyle()))
		{
			// The next-level button is drawn only when a scene exists after LevelNumber; the
			// condition is checked first and short-circuits the button call.
			SoundPlayer.PlaySound ("click");
			Application.LoadLevel(LevelNumber + 1);
		}
	}

	//OnGameOver
	private void OnGameOver()
	{
		//Stop game
		Time.timeScale = GameOverTimeScale; 

		//if statistics not used
		if (!FindObject("Over"))
		{
			// Same once-only guard as in OnWin, keyed on "Over" in any GameObject name.
			gameOverTitle = Instantiate(gameOver) as GUIText;
			gameOverTitle.fontSize = text_style.fontSize;
			gameOverTitle.color = text_style.normal.textColor;

			// Appended once, to the copy just made.
			if (ShowOldScores)
				gameOverTitle.text += "\n (Record: " + OldScores + ")"; 
		}
		
		//menu
		if (GUI.Button(centerLeftButton, MenuButton, new GUIStyle()))
		{
			Application.LoadLevel(0);
		}
		
		//restart level
		if (GUI.Button(centerButton, RestartButton, new GUIStyle()))
		{
			Application.LoadLevel(LevelNumber);
		}
	}

	//find display label
	private bool FindObject(string subname)
	{
		// Searches active GameObjects and matches the subname anywhere in the name,
		// case-sensitively.
		foreach(Object obj in FindObjectsOfType(typeof(GameObject)))
		{
			if ((obj.name).Contains(subname))
				return true;
		}
		return false;
	}
	
	//find display label
	private Object GetObject(string subname)
	{
		// Same search as FindObject, returning the first match or null.
		foreach(Object obj in FindObjectsOfType(typeof(GameObject)))
		{
			if ((obj.name).Contains(subname))
				return obj;
		}
		return null;
	}
	
	//Save progress
	private void SaveProgress()
	{
		// PlayerPrefs.GetInt gives 0 for a missing key, so the first win on level 1 stores 1.
		int completed = PlayerPrefs.GetInt("completed");
		
		// Only raises the stored value: replaying level 2 after finishing level 5 keeps 5.
		if (completed < LevelNumber)
		{
			PlayerPrefs.SetInt("completed", LevelNumber);
			PlayerPrefs.Save();
		}
	}

	//Menu
	private void DrawMenu()
	{
		//stop game
		Time.timeScale = PauseTimeScale;

		//menu
		if (GUI.Button(centerLeftButton, MenuButton, new GUIStyle()))
		{
			Application.LoadLevel(0);
		}
		
		//restart level
		if (GUI.Button(centerButton, RestartButton, new GUIStyle()))
		{
			Application.LoadLevel(LevelNumber);
		}
		
		//play
		if (GUI.Button(centerRightButton, PlayButton, new GUIStyle()))
		{
			SoundPlayer.PlaySound ("click");
			// The pause menu stays up and keeps reapplying PauseTimeScale until this button
			// restores normal speed.
			Time.timeScale = 1;
			IsGameMenuActive = false;
		}
	}	

	//Draw pause button
	private void DrawPauseButton()
	{
		if (GUI.Button (rightTopButton, PauseButton, new GUIStyle ())) {
			SoundPlayer.PlaySound ("click");
			IsGameMenuActive = true;
		}
	}
	
	//event OnGUI
	private void OnGUI()
	{
        // While no mode is chosen, the in-game branch below draws nothing, so only the selection
        // buttons and common info appear.
        if (!mode_selected)
            SelectMode();

		if (Win)
		{
			OnWin();
		}
		else 
			if (GameOver)
		{
			OnGameOver();
		}
		else
        if (IsGameMenuActive)
        {
            DrawMenu();
        }
        else
        {
            if (mode_selected)
            {
                DrawPauseButton();
                DrawCameraButtons();
            }
        }
		
		// Drawn last, so the banner and texts appear above every other element drawn in this call.
		DrawCommonInfo();
	}
    
    private void DrawCameraButtons()
    {
		// The change-camera button is hidden while viewing figures, leaving only the view button
		// to leave that mode.
		if (!viewMode)
        	if (GUI.Button(changeCameraButton, ChangeCameraButton, new GUIStyle()))
            	ChangeCamera();

        if (GUI.Button(viewCameraButton, ViewCameraButton, new GUIStyle()))
            View();
    }
	
	private void View()
	{
		if (viewMode)
		{
			ReturnCamera();
		}
		else
		{
			viewMode = true;
			// Collects every object tagged "Figure" at the moment view mode starts and focuses on
			// the first one.
			viewObjects = GameObject.FindGameObjectsWithTag("Figure");
			viewIndex = 0;
		
			Transform t = viewObjects[0].transform;
			GetComponent<CameraObjectRotator>().DoRotate(t);
		}
	}

    public void ReturnCamera()
    {
		GetComponent<CameraObjectRotator>().Stop();
		// Adding the difference moves the camera exactly to currentPosition.
		transform.position += currentPosition - transform.position;
		transform.eulerAngles = currentEulerAngles;
		// Clearing CameraMode makes the next ChangeCamera go to a player view rather than to the
		// home pose.
		CameraMode = false;
		viewMode = false;
    }
    
	private void ChangeCamera()
    {
		if (CameraMode)
		{
			transform.position += currentPosition - transform.position;
			transform.eulerAngles = currentEulerAngles;
		}
		else
		{
			// Which preset is used depends on ChessGameMaster.Instance.CameraPlayer; any value
			// other than White takes the black one.
			if (ChessGameMaster.Instance.CameraPlayer == Player.White)
			{
				transform.position += (NextCameraWhite.position - transform.position);
				transform.eulerAngles = NextCameraWhite.eulerAngles;
			}
			else
			{
				transform.position += (NextCameraBlack.position - transform.position);
				transform.eulerAngles = NextCameraBlack.eulerAngles;
			}
		}

		// Each call alternates between the player preset and the saved home pose.
		CameraMode = !CameraMode;
	}

	private void Update()
	{
		if (viewMode)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// Each left click moves to the next figure and wraps: with 3 figures the order is
				// 0, 1, 2, 0. The click that turns view mode on is handled in OnGUI, which runs
				// after Update, so it does not advance.
				viewIndex++;
				if (viewIndex > viewObjects.Length-1)
					viewIndex = 0;

				Transform t = viewObjects[viewIndex].transform;
				GetComponent<CameraObjectRotator>().DoRotate(t);
			}
		}
	}

    private void SelectMode()
    {
        // Shadow label drawn 3 pixels lower and to the right before the white button text.
        GUI.Label(new Rect(onePlayerRect.x + 3,
                           onePlayerRect.y + 3,
                           onePlayerRect.width,
                           onePlayerRect.height),
                "PLAYER vs COMPUTER",
                text_style2);

        if (GUI.Button(onePlayerRect, "PLAYER vs COMPUTER", text_style))
        {
            mode_selected = true;
        }

        GUI.Label(new Rect(twoPlayerRect.x + 3,
                           twoPlayerRect.y + 3,
                           twoPlayerRect.width,
                           twoPlayerRect.height),
                "PLAYER vs PLAYER",
                text_style2);

        if (GUI.Button(twoPlayerRect, "PLAYER vs PLAYER", text_style))
        {
            mode_selected = true;
            // Player versus player also deactivates the object named "AIb" before play starts.
            GameObject.Find("AIb").SetActive(false);
        }
    }
}
