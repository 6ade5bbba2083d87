/*
 * Central scene controller for menus, camera zoom, story start, undo history and touch input.
 * GUISwapMode tears down the UI of the current sGUIMode, sometimes waiting through a fade. It then
 * stores the new mode and starts GUIEnterNewMode, which builds that mode's UI. Click handlers only
 * start those coroutines. During play, UndoSaveStep pushes the inverse of each ball move onto
 * aUndoHistory. UndoModeStart charges an undo and calls UndoGo, which pops and replays steps.
 * UndoModeStop leaves undo mode. Gesture handlers are subscribed in OnEnable and removed in
 * OnDisable, and OnPinch feeds zoomSpeed.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using System.Data;
using Boomlagoon.JSON;
using Boo.Lang.Runtime;
using Mono.Data.Sqlite;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

using DG.Tweening;

[Serializable]
public partial class MainScript : MonoBehaviour
{
	bool SAVESOLUTION;

    public Camera cam;
    public UI UI;
	public float defaultMusicVolume = -10f;
    public float defaultSFXVolume;

    //#####################################################################################################################
    // Backend
    //#####################################################################################################################
    internal LocalLog localLog;
    internal string backendProtocol = "http";
	internal string backendDomain = "front.game.example";
	internal string backendDomainCloud = "back.game.example/cloud";
	internal string backendDomainFacebook = "back.game.example/web";
	internal string backendDomainWeb = "back.game.example/web";
	internal string backendDomainPix = "storage.googleapis.com/example-bucket/";

	public JSONObject DICO;
    internal string systemLanguage = string.Empty;

    // User assum
    public int nDefaultStockUndo;
    public int nDefaultStockBlueberries;
    public int nDefaultStockCoins;
    public int nDefaultStockSolutions;

	private List<WebPost> WebPosts = new List<WebPost>();
	private bool WebPostIsBeingSubmitted = false;
    private bool platformIsMobile = false;
	private bool ApplifierCampaignIsAvailable;
    public bool isBuying = false;

	/// <summary>
	/// Read for GUIQualityLevel by UndoModeStart and UndoModeStop, so it must be assigned before
	/// any undo runs or those reads throw.
	/// </summary>
	MainScript mainScript;
	MainScript scriptInstance;
    public Fading Fading;

    //#####################################################################################################################
    // Ads
    //#####################################################################################################################
    public bool AdIsActive = true;
    private string WebSecretKey = "YOUR_WEB_SECRET_KEY";

	public jsFacebook Facebook;
    public PopinMessageSmall PopinMessageSmall;

    public Wall pfbWall;
    public Material[] wallMaterials = new Material[3];
    public GameObject oBumper;
    internal Theme oTheme = new Theme();

    //#####################################################################################################################
    // Camera & FOV
    //#####################################################################################################################
    public float zoomSpeedModifier = 15f;
    /// <summary>
    /// Zoom velocity. OnPinch subtracts from it, and GUISwapMode overwrites it with -100 or -3000
    /// when leaving story or game.
    /// </summary>
    float zoomSpeed = 0f;
    float zoomSpeedWhenTarget = 0.3f;
    /// <summary>
    /// Current field of view as tracked by this class. OnPinch and GUISwapMode compare it against
    /// FOVMin and FOVMax.
    /// </summary>
    float FOV = 35f;
    float FOVTarget = 0f;
    float FOVAuto;
    
    public float FOVDefault = 35f;
	public float FOVMin = 12f;
	public float FOVMax = 35f;

    Vector3 FOVCenter = Vector3.zero;
    float FOVDelta;
    Vector2 FOVLevelSize;

    Vector2 CameraPanLeftBottomCorner;
    Vector2 CameraPanRightTopCorner;
    bool PanningIsAllowed;
    Vector2 CameraMoveSpeed;
    float fCameraMoveSpeedModifier = 0f;
    Vector3 CameraMoveTranslation = Vector3.zero;
    float CameraRotationSpeed;
    Vector3 CameraRotation = Vector3.zero;
    float DoubleClickLastTime = 0f;
    float DoubleClickCatchTime = .25f;

    //#####################################################################################################################
    // Sounds & Music
    //#####################################################################################################################
    public Music musicMenu;
	public Music musicGame;

    //#####################################################################################################################
    // Skybox & Lights
    //#####################################################################################################################
    public GameObject SkyboxCustom;
    public Material SkyboxMat;
    public Light LightDirectional;
    public Light LightPoint;

    //#####################################################################################################################
    // Weather
    //#####################################################################################################################
    public StoryPanel GUIStoryPanel;
    public GameObject Weather;

    public ParticleSystem psWeatherFreeze;
    public ParticleSystem psWeatherSnow;
    public ParticleSystem psWeatherSandStorm;
    public ParticleSystem psWeatherRain;
    public ParticleSystem psWeatherClouds;

    //#####################################################################################################################
    // Prefabs
    //#####################################################################################################################
    public GameObject oSwitch;
    public GameObject oTeleporter;
    public GameObject oExit;

    //#####################################################################################################################
    // Drone
    //#####################################################################################################################
    public int nDemoModeIndex;
    public Drone[] aDrones = new Drone[4];

    //#####################################################################################################################
    // Touch scene & Keyboard
    //#####################################################################################################################
    public int nFingerId = -1;

    public Selector selector;

    // Push
    public GameObject goPush;
    public ParticleSystem psPush;

    // Teleport
    public GameObject goParticleTeleport;
    public ParticleSystem psParticleTeleport;

    // Teleport columns
    public GameObject goParticleTeleportColumnStart;
    public ParticleSystem psParticleTeleportColumnStart;

    public GameObject goParticleTeleportColumnEnd;
    public ParticleSystem psParticleTeleportColumnEnd;

    //#####################################################################################################################
    // Default GUI Vars
    //#####################################################################################################################
    public int nCameraModeAngle = -1;

    /// <summary>
    /// GUIPlayClick goes straight to GUIGameStart when this is above 0 and to the stages menu at 0.
    /// The undo vignette and grayscale effects need 2 or more.
    /// </summary>
    public int GUIQualityLevel;
    public bool GUIQualityHueSkybox;
    public bool GUIRetinaDisplay;

    public int GUIScreenWidth;
    public int GUIScreenHeight;

    public Vector3 GUIScreeenBottomLeft;
    public Vector3 GUIScreeenTopRight;
    public bool GUIIsFullScreen;
    public bool GUIScreenIsTooSmall;

    public InspectorPanel GUIInspectorPanel;
    public GamePanel GUIGamePanel;
    public BlueberriePanel GUIBlueberriePanel;
    public CloudPanel GUICloudPanel;

    //##################################################################################################
    // GUI Life
    //##################################################################################################
    bool isHelping = false;
    bool wasHelping = false;
    int helpIndex = -1;
    string helpCode;
    string helpCodeTmp;

    /// <summary>
    /// UndoModeStart shortens this by three characters per undone step and clears it when exactly
    /// two characters remain. It must hold at least two characters when an undo starts, or
    /// Substring gets a negative length and throws.
    /// </summary>
    string helpGamerSolution;

    //#####################################################################################################################
    // GUI Home
    //#####################################################################################################################
    public GUIAnim GUIHomeMenu;

    public bool IsIndieMode = false;
    public bool IsSpeedRunMode = false;

    public FriendsPanel GUIFriendsPanel;
    public bool bGUIAdPanelOpened = false;

    public WinPanel GUIWinPanel;
    public FBPanel GUIFBPanel;

    int GUIGamePopinBallCpt1Star = -1;
    int GUIGamePopinBallCpt2Stars = -1;
    int GUIGamePopinBallCpt3Stars = -1;

    //#####################################################################################################################
    // Myrtille
    //#####################################################################################################################################
    int MyrtilleIndex;
    public jsMyrtille[] aMyrtilles;
    bool bNextShotUseMyrtille = false;
    public GameObject GUIBlueberriesHand;

    public int nScoringIndex;
    public ParticleSystem prtFireworks;

    public GameObject GUIHomeMenuAccountButton;
    public GameObject GUIHomeMusicButton;
    public GameObject GUIHomeEditorButton;
    public GUIAnim GUIHomeSettingsButton;

    public ShopPanel GUIShopPanelB;

    public GameObject GUIShopSolutionStockIcon;
    public GameObject GUIShopSolutionStockQty;

    private Dictionary<string, shopItem> aShopItems = new Dictionary<string, shopItem>();

    public bool bMusicIsOn = false;

    //#####################################################################################################################
    // GUI Stages
    //#####################################################################################################################
    public GUIAnim GUIHomeStages;
    public GUIAnim GUIHomeStages01;
    public GUIAnim GUIHomeStages02;
    public GUIAnim GUIHomeStages03;
    public GUIAnim GUIHomeStages04;
    public GUIAnim GUIHomeStagesCloud;
    public GUIAnim GUIBackHome;

    //#####################################################################################################################
    // GUI Account
    //#####################################################################################################################
    Gamer[] aAccounts;
    public jsAccount[] aAccountsButtons = new jsAccount[4];

    private CC_FastVignette FastVignetteScript;
    private CC_Grayscale GrayscaleScript;

    private CC_HueSaturationValue MainHueScript;
    private Vector3 GUIHueOrigin;
    private AmplifyColorEffect AmplifyColorScript;

    public GameObject GUIModalBackground;
    public GameObject GUIModalPanel;
    public bool bGUIAccountPanelOpened = false;

    // Premium
    //#####################################################################################################################
    public GameObject GUIPremiumLabel;
    public bool isPremium;
    public int cptB;
    public string sMsgBoxMode = string.Empty;

    private string SQLDBStatsPath;
    private string SQLDBStagesPath;
    private string PremiumFilePath;
    public SqliteConnection SQLConnexionStats;
    public SqliteConnection SQLConnexionStages;
    private string SQLPassword = "YOUR_SQL_PASSWORD";
    private string encryptionPassword = "YOUR_ENCRYPTION_PASSWORD";

    public AudioMixer MasterMixer;
    public AudioSource SoundExit;
    public AudioSource SoundBumper;
    public AudioSource SoundMove;
    public AudioSource SoundTeleport;
    public AudioSource SoundTeleportStart;
    public AudioSource SoundTeleportEnd;
    public AudioSource SoundProp;
    public AudioSource SoundBuzz;
    public AudioSource SoundError;
    public AudioSource SoundWin;
    public AudioSource SoundWinExtra;
    public AudioSource SoundWallSwap;
    public AudioSource SoundWallSwapRumble;

    /// <summary>
    /// Current menu state, one of "home", "stages", "settings", "editor", "story", "cloud", "game"
    /// or "account". Only GUISwapMode should change it, so teardown and entry stay paired.
    /// </summary>
    public string sGUIMode = "home";
    public bool bIsInEditMode = false;
    public bool bIsQuitBarOpened = false;

    public EditorPanel GUIEditor;
    public BtGrid[] aEditorGridItemsB;
    public bool bEditorNeedSave;
    public bool gEditorSwitchTargetCreate = true;
    public bool gEditorSwapModeSelectingTargets;
    public string gEditorSwapModeSelectingAction = "select";

    public Stage oStage = new Stage();
    public Level oLevel = new Level();
    public Cloud oCloud = new Cloud();
    public Level[] aLevels;
    public CloudProfile[] aCloudProfiles;
    public string[] aProps = new string[6];
    public Hashtable aLevelsCache = new Hashtable();
    public bool bLevelIsLost;
    public bool bLevelIsCrashed;
    public float fSpeed = 0.1f;
    public Gamer oGamer;

    public Wall[] Walls;
    public GameObject WallsContainer;
    public int[] WallsOriginStates;

    /// <summary>
    /// Indexed by the nBall value stored in each UndoStep, so ball indices must stay within these
    /// four slots.
    /// </summary>
    public Ball[] aBalls = new Ball[4];
    public int nBallsCount;
    public int nBallsToPickUp;
    public Vector2[] aBallsOrigin;
    /// <summary>
    /// UndoGo decrements this when it restores a ball that had reached an exit.
    /// </summary>
    private int nBallsExited;
    public List<GameObject> aLevelExits = new List<GameObject>();

    /// <summary>
    /// Stack of UndoStep objects. UndoSaveStep appends at the end and UndoGo removes from the end,
    /// so the newest move is undone first.
    /// </summary>
    public UnityScript.Lang.Array aUndoHistory = new UnityScript.Lang.Array();
    public UnityScript.Lang.Array aUndoHistorySwitchItems = new UnityScript.Lang.Array();
    /// <summary>
    /// Set by UndoGo and cleared by UndoModeStop. While it is true, UndoSaveStep records nothing,
    /// so moves replayed by an undo are not pushed back onto the history.
    /// </summary>
    public bool bUndoMode;
    private int UndoIconIndex;
    public jsUndoIcon GUIUndoIcon;

    public int nSwappingIndex;
    public int nShotsCount;
    private int nCpt;
    private int nRow;
    private int nCol;
    private float nPos;
    public string fileText = string.Empty;

    /// <summary>
    /// Coroutine that switches menu mode. Requesting the mode already active does nothing.
    /// Otherwise the current mode's elements are hidden and its state is saved, and only then is
    /// sGUIMode updated and entry started.
    /// </summary>
    public IEnumerator GUISwapMode(string sNewMode)
	{
        Debug.Log("GUISwapMode To :" + sNewMode + " Current Mode is : " + sGUIMode);
        if (sGUIMode == sNewMode)
            yield break;

		switch (sGUIMode)
		{
			case "home":
                UI.Home.circle.MoveOut();
                UI.Home.characters.MoveOut();
                   GUIHomeMenu.MoveOut();
                GUIHomeStages.MoveOut();
                  ((GUIAnim)GUIHomeSettingsButton.GetComponent(typeof(GUIAnim))).MoveOut();
                  ((GUIAnim)GUIHomeEditorButton.GetComponent(typeof(GUIAnim))).MoveOut();
				break;
			case "stages":
                GUIHomeStages.MoveOut();
                GUIHomeStages01.MoveOut();
                GUIHomeStages02.MoveOut();
                GUIHomeStages03.MoveOut();
                GUIHomeStages04.MoveOut();
                GUIHomeStagesCloud.MoveOut();
                GUIBackHome.MoveOut();
				break;
			case "settings":
                // Leaving settings writes the gamer's sfx, music and locale back to the accounts
                // row matching localid. The values are bound as parameters.
                var SQLCommand = SQLConnexionStats.CreateCommand();
                SQLCommand.CommandText = "UPDATE accounts SET sfx = @sfx,music = @music,locale = @locale WHERE localid = @localid;";
                SQLCommand.Parameters.AddWithValue("@sfx", oGamer.sfxVolume);
                SQLCommand.Parameters.AddWithValue("@music", oGamer.musicVolume);
                SQLCommand.Parameters.AddWithValue("@locale", oGamer.locale);
                SQLCommand.Parameters.AddWithValue("@localid", oGamer.id);
                SQLCommand.ExecuteNonQuery();
                SQLCommand.Dispose();

                // The dictionary is reloaded with the possibly changed locale before the titles
                // are re-read, so they show the new language.
                DICO_Init(oGamer.locale);
				UI.InspectorPanel.MainTitle.text = DICO.GetString("stage");
				UI.WinPanel.PerfectText.text = DICO.GetString("perfect");

                GUIBackHome.MoveOut();
                UI.SettingsPanel.hide();
				UI.Home.background.MoveOut();
				break;
			case "editor":
				if (GUIInspectorPanel.isOpened == true)
                    GUIInspectorPanel.Slide();

				if (bIsModal == true) {
					GUIModalPanel.SetActive(false);
					bIsModal = false;
				}

                UI.Home.logo.gameObject.SetActive(true);
                UI.Home.logo.MoveIn();
				GUIEditor.Bar.Hide();
				break;
			case "story":
				// Leaving story with the camera wider than FOVMax pushes a zoom speed of -100. The
				// camera update that consumes zoomSpeed is the same one OnPinch feeds.
				if (! (FOV <= FOVMax))
					zoomSpeed = -100f;
				break;
			case "cloud":
				// Leaving cloud fades, waits one second, restores the walls, weather and normal
				// skybox, hides the monolith, then fades back and waits again. The scene change
				// therefore happens during the fade.
				GUICloudPanel.Hide();
				Fading.Fade(1);
                yield return new WaitForSeconds(1f);
				WallsContainer.SetActive(true);
                GUIStoryPanel.monolithe.SetActive(false);
				Weather.SetActive(true);
				SkyBoxTo("normal");
				Fading.Fade(-1);
                yield return new WaitForSeconds(1f);
				break;
			case "game":
                UI.Home.logo.gameObject.SetActive(true);
                UI.Home.logo.MoveIn();
				PanningIsAllowed = false;
				// Leaving game with FOV below FOVMax sets a much stronger zoom push (-3000) than
				// the story exit. Panning is disabled just before this.
				if (! (FOV >= FOVMax))
					zoomSpeed = -3000f;
				if (GUIInspectorPanel.isOpened == true)
                    GUIInspectorPanel.Slide();
                if (GUIWinPanel.IsOpened())
                    GUIWinPanel.Close();
                GUIGamePanel.Hide();
				break;
			case "account":
				if (GUIInspectorPanel.isOpened == true)
                    GUIInspectorPanel.Slide();
				break;
		}

		// The mode is stored only after the teardown and its waits finish, so GUIEnterNewMode
		// switches on the new mode.
		sGUIMode = sNewMode;
		// Entry is started as a separate coroutine and not yielded, so this coroutine ends without
		// waiting for entry animations or the cloud fades.
		StartCoroutine(GUIEnterNewMode());
	}

	/// <summary>
	/// Builds the UI for the mode already stored in sGUIMode. Each case re-activates the objects it
	/// needs before calling MoveIn and starts music or camera moves for that mode.
	/// </summary>
	public IEnumerator GUIEnterNewMode()
	{
		switch (sGUIMode)
		{
			case "home":
				musicGameStop(false);
				musicMenuPlay();

                // Home elements are activated first because GUISwapMode's teardown only moves them
                // out, so they are visible when MoveIn starts.
                UI.Home.characters.gameObject.SetActive(true);
                UI.Home.characters.MoveIn();

                UI.Home.circle.gameObject.SetActive(true);
                UI.Home.circle.MoveIn();

                GUIHomeMenu.gameObject.SetActive(true);
                GUIHomeMenu.MoveIn();

                GUIHomeSettingsButton.gameObject.SetActive(true);
                GUIHomeSettingsButton.MoveIn();

                GUIBlueberriePanel.Show();
				if (oGamer.isFBConnected == true)
					GUIFBPanel.Show();
				break;
			case "stages":
                Debug.Log("GO TO STAGES");

                StartCoroutine(CameraModeTo("demo", null, true));
                UI.Home.background.MoveOut();
				// The web account is initialised only when the gamer has a non-empty FBid.
				if (oGamer.FBid != string.Empty)
					WebAccountInit();
				if (oGamer.isFBConnected == true)
					GUIFBPanel.Show();

				UI.Home.background.MoveOut();
				GUIBlueberriePanel.Show();

                GUIHomeStages.gameObject.SetActive(true);
                GUIHomeStages.MoveIn();

                GUIHomeStages01.gameObject.SetActive(true);
                GUIHomeStages01.MoveIn();

                GUIHomeStages02.gameObject.SetActive(true);
                GUIHomeStages02.MoveIn();

                GUIHomeStages03.gameObject.SetActive(true);
                GUIHomeStages03.MoveIn();

                GUIHomeStages04.gameObject.SetActive(true);
                GUIHomeStages04.MoveIn();

                GUIBackHome.gameObject.SetActive(true);
                GUIBackHome.MoveIn();
				break;
			case "settings":
                GUIFBPanel.Hide();
				GUIBlueberriePanel.Hide();
                UI.Home.background.gameObject.SetActive(true);
				UI.Home.background.MoveIn();

                GUIBackHome.gameObject.SetActive(true);
                GUIBackHome.MoveIn();

                // Update UI
                UI.SettingsPanel.show();

                break;
			case "game":
                GUIFBPanel.Hide();
				GUIBlueberriePanel.Show();
                UI.Home.logo.MoveOut();
				GUIInspectorPanel.SetMode("game");
				// The overhead camera uses an angle of 90 on mobile and 45 elsewhere.
				if (platformIsMobile == true)
					StartCoroutine(CameraModeTo("above", 90, true));
				else
					StartCoroutine(CameraModeTo("above", 45, true));

				//	Music (Start)
				musicGamePlay();
				break;
			case "story":
				GUIStoryPanel.Init();
				GUIBlueberriePanel.Hide();
				break;
			case "cloud":
                // Cloud entry mirrors the cloud exit in GUISwapMode: fade, one-second wait, space
                // skybox, walls and weather hidden, monolith shown, camera moved, fade back,
                // another wait, and only then the cloud panel.
                UI.Home.logo.MoveOut();
				Fading.Fade(1);
                yield return new WaitForSeconds(1f);
                SkyBoxTo("space");
				WallsContainer.SetActive(false);
                GUIStoryPanel.monolithe.SetActive(true);
                Weather.SetActive(false);
				GUIFBPanel.Hide();
				GUIBlueberriePanel.Show();
				GUIInspectorPanel.SetMode("game");
				StartCoroutine(CameraModeTo("cloud", null, true));
				Fading.Fade(-1);
                yield return new WaitForSeconds(1f);
				GUICloudPanel.Show();
				break;
			case "editor":
				GUIFBPanel.Hide();
				GUIBlueberriePanel.Hide();
                UI.Home.logo.MoveOut();
				GUIInspectorPanel.SetMode("editor");
				//	Music (Stop)
				musicMenuStop(true);
				StartCoroutine(CameraModeTo("above", 45, true));
				GUIEditor.Bar.Show();
				// The editor opens by loading stage "0" with index -1.
				stageLoad("0", -1, false);
				break;
			case "account":
				if (GUIInspectorPanel.isOpened == true)
                    GUIInspectorPanel.Slide();
				// Iterates a GamerFbIdFix object as a coroutine, with false as its first argument.
				StartCoroutine(new GamerFbIdFix(false, this).GetEnumerator());
				break;
		}
	}

	#region FUNCTIONS at launch


    /// <summary>
    /// "space" switches the main camera to a solid-colour clear and shows the custom skybox object.
    /// Any other value hides that object and restores skybox clearing. This needs a camera tagged
    /// as main.
    /// </summary>
    public virtual void SkyBoxTo(string type)
    {
        switch (type)
        {
            case "space":
                Camera.main.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
                SkyboxCustom.SetActive(true);
                break;
            default:
                SkyboxCustom.SetActive(false);
                Camera.main.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
                break;
        }
    }


	public void GUIStorySkipClick()
	{
		StartCoroutine(GUIStoryPanel.Stop());
	}

	/// <summary>
	/// Narrows the main camera from 70 down to FOVMax, then schedules stageLoadAfter and switches
	/// to game.
	/// </summary>
	public IEnumerator storyFOV()
	{
		var tmpFOV = 70;
		while (tmpFOV > FOVMax)
		{
			// The cast to int truncates each step. At 60 frames per second, 70 - 0.016 gives 69,
			// so the view narrows one degree per frame, and reaching a FOVMax of 35 takes 35
			// frames.
			tmpFOV = (int)(tmpFOV - Time.deltaTime);
            Camera.main.fieldOfView = tmpFOV;
			yield return null;
		}

		// stageLoadAfter runs 0.7 seconds later through Invoke, while the swap to game starts
		// immediately.
		Invoke("stageLoadAfter", 0.7f);
		StartCoroutine(GUISwapMode("game"));
	}
	#endregion FUNCTIONS at launch

    #region GUI Home Clicks
    /// <summary>
    /// A quality level of 0 sends the player to the stages menu instead of starting play directly.
    /// </summary>
    public void GUIPlayClick()
	{
		if (GUIQualityLevel > 0)
            StartCoroutine(GUIGameStart(false));
        else
            StartCoroutine(GUISwapMode("stages"));
	}

    public void GUIMovieClick()
    {
        StartCoroutine(GUIGameStart(true));
    }

    /// <summary>
    /// Starts play from the home screen, either directly or through the story sequence.
    /// </summary>
    public IEnumerator GUIGameStart(bool forceStory)
    {
        // The stage is loaded first. The story follows when forceStory is true, or when the level
        // has a story, the progress entry keyed "world-step" (world 2, step 5 gives "2-5") has no
        // movies flag, and the gamer has not seen the movies. Because && binds tighter than ||,
        // forceStory alone is enough.
        stageLoad(string.Empty, -1, false);

        //	Show Story Panel ?
        if (forceStory == true || oLevel.hasStory == true && oGamer.oProgress[oGamer.nWorldXId + "-" + oGamer.nStepId].movies == false && oGamer.hasSeenThemMovies == false)
        {
            // The A/B group check is a task, so the coroutine polls it each frame until it
            // completes before reading Result.
            var task = ABTest.IsB();
            yield return new WaitUntil(() => task.IsCompleted);

            // If the A/B test is not in group B, the story is skipped completely and the game
            // starts as it does without a story.
            if (!task.Result) {
                UI.Home.background.MoveOut();
                UI.Home.logo.MoveOut();
                StartCoroutine(GUISwapMode("game"));
                yield break;
            }

            // Two-second pause before the home background and logo are moved out for the story.
            yield return new WaitForSeconds(2);

            GUIStoryPanel.hasBeenFinished = false;
            UI.Home.background.MoveOut();
            UI.Home.logo.MoveOut();
            SkyBoxTo("space");
            StartCoroutine(GUISwapMode("story"));

            //	Music (Start)
            musicMenuStop(true);
            GUIBlueberriePanel.Hide();
            
            StartCoroutine(GUIStoryPanel.componentsIn());
            WallsContainer.SetActive(false);
            Weather.SetActive(false);

            // Euler(90, 90, 0) tilts the directional light 90 degrees about X so it points
            // straight down on the story scene.
            SetLightDirectional(new Color(0.9F, 0.9F, 0.8F), Quaternion.Euler(90, 90, 0), new Color(0.1F, 0.1F, 0.1F, 0.1F));

            // The story level replaces oLevel before LevelInit, so initialisation builds the story
            // instead of the stage loaded above.
            oLevel = GUIStoryPanel.story;
            LevelInit();
        }
        else
        {
            StartCoroutine(GUISwapMode("game"));
        }
    }

	public void GUIBackToHome_Click()
	{
		StartCoroutine(GUISwapMode("home"));
	}

    #endregion

    public void GUISettings_Click()
    {
        StartCoroutine(GUISwapMode("settings"));
    }

    // UNDO SYSTEM ///////////////////////////////////////////////////////////////////////////////////////////
    [HideInInspector]
    public float fUndoMoveSpeed = -20f;
    [HideInInspector]
    public int nUndoIncrementCpt = 2;
    [HideInInspector]
    public int nUndoCpt = 0;

    /// <summary>
    /// Undo clicks are ignored while a modal is shown.
    /// </summary>
    public void GUIUndoClick()
    {
        if (!bIsModal)
            UndoModeStart(false);
    }

    /// <summary>
    /// Records how to reverse one ball move. Arguments arrive boxed and are unboxed through
    /// RuntimeServices. The step stores the ball's grid cell read at call time, a state code in the
    /// z component, the opposite direction and the teleport flag.
    /// </summary>
    public void UndoSaveStep(object nBall, object sDirection, object bTeleport, object bFromGamerAction)
    {
        UndoStep oUndo = null;
        Ball oBall = aBalls[RuntimeServices.UnboxInt32(nBall)];
        Wall oProp = null;

        int nTargetPointState;

		string sNewDirection = null;

        int nGridX = oBall.gridx;
        int nGridY = oBall.gridy;

        if (bUndoMode == false)
        {
            // Codes from checkTargetPoint are remapped per the case labels below. A teleport, or a
            // move not from the gamer, on a Tp cell becomes 10. A gamer move on Tp, Wait or Wall
            // Color becomes 0. Exit (9), Hole (1) and Floor (0) are kept, and any other code
            // becomes 10. UndoGo refunds a shot only for 0.
            nTargetPointState = checkTargetPoint(nGridX, nGridY);

            #region Targetpoint
			
			
			// TARGET POINT RESTORE
			switch (nTargetPointState)
            {
                case 3: // Tp
                    if (RuntimeServices.EqualityOperator(bTeleport, true))
                        nTargetPointState = 10;
                    else if (RuntimeServices.EqualityOperator(bFromGamerAction, true))
                        nTargetPointState = 0;
                    else
                        nTargetPointState = 10;
                    break;
                case 8: // Wait
                    if (RuntimeServices.EqualityOperator(bFromGamerAction, true))
                        nTargetPointState = 0;
                    else
                        nTargetPointState = 8;
                    break;
                case 12: // Wall Color
                    if (RuntimeServices.EqualityOperator(bFromGamerAction, true))
                        nTargetPointState = 0;
                    else
                        nTargetPointState = 12;
                    break;
                case 9: // Exit
                    nTargetPointState = 9;
                    break;
                case 1: // Hole
                    nTargetPointState = 1;
                    break;
                case 0: // Floor
                    nTargetPointState = 0;
                    break;
                default:
                    nTargetPointState = 10;
                    break;
            }

            #endregion Target point

            // The direction is reversed so replaying the step moves the ball back. An unknown
            // direction becomes empty, and UndoGo then skips the move unless the step is a
            // teleport.
            switch (sDirection as string)
            {
                case "left":
                    sNewDirection = "right";
                    break;
                case "right":
                    sNewDirection = "left";
                    break;
                case "up":
                    sNewDirection = "down";
                    break;
                case "down":
                    sNewDirection = "up";
                    break;
                default:
                    sNewDirection = string.Empty;
                    break;
            }

            oUndo = new UndoStep();
            oUndo.nBall = RuntimeServices.UnboxInt32(nBall);
            // z carries the state code, not a height. UndoGo compares it against 9, 1, 10, 8 and
            // 12.
            oUndo.vPosition = new Vector3(nGridX, nGridY, nTargetPointState);
            // oProp is null at this point, so every recorded step has a null item.
            oUndo.item = oProp;
            oUndo.sDirection = sNewDirection;
            oUndo.bTeleport = RuntimeServices.UnboxBoolean(bTeleport);

            aUndoHistory.Add(oUndo);
        }
    }

    /// <summary>
    /// Undoes the newest history step by replaying it with the ball's move or teleport, then
    /// removes it. Exit and hole steps chain into the next step.
    /// </summary>
    public void UndoGo()
    {
        int i = 0;
        UndoStep oUndo = null;
        int nBall = 0;
        string sDirection = null;
        Vector3 vPosition = default;
        bool bTeleport = false;
        if (aUndoHistory.length > 0)
        {
            // Every nUndoIncrementCpt calls (2 by default) the replay speed rises by 2. From the
            // initial -20, four calls give -16.
            nUndoCpt++;
            if (nUndoCpt == nUndoIncrementCpt)
            {
                nUndoCpt = 0;
                fUndoMoveSpeed += 2f;
            }

            // Set before replaying so the moves below are not recorded again by UndoSaveStep.
            bUndoMode = true;

            i = aUndoHistory.length - 1;
            oUndo = aUndoHistory[i] as UndoStep;
            nBall = oUndo.nBall;
            sDirection = oUndo.sDirection;
            vPosition = oUndo.vPosition;
            bTeleport = oUndo.bTeleport;

            if (bTeleport == true)
            {

                // Grid y maps to negative world z, so cell (3, 4) emits its column at (3, 0.5,
                // -4).
                ParticleTeleportColumnEmit(new Vector3(vPosition.x, 0.5f, -vPosition.y), false);
                StartCoroutine(aBalls[nBall].teleportTo(vPosition));
            }
            else if (sDirection != string.Empty)
                aBalls[nBall].moveTo(vPosition, sDirection,false, true);

            // The step is removed after its fields are read. Of the codes UndoSaveStep writes,
            // only 0 reaches the shot refund after the exit and hole branches.
            aUndoHistory.RemoveAt(i);

            // A ball that had left through an exit is brought back and put on its recorded cell.
            // The exit count drops by one and swapExits runs.
            if (vPosition.z == 9.0) // Exit
            {
                aBalls[nBall].comeBack();
                ParticleTeleportEmit(nBall);
                aBalls[nBall].gridx = (int)vPosition.x;
                aBalls[nBall].gridy = (int)vPosition.y;

                nBallsExited--;
                swapExits();

                selector.hide();
                // Recursion also undoes the step before the exit, so an exit or hole is never
                // undone alone. It stops when the history empties or a step that is neither code
                // is reached.
                UndoGo();
            }
            else if (vPosition.z == 1.0) // Hole
            {
                // Undoing a fall into a hole clears the lost flag and re-enables touch so play can
                // continue.
                bLevelIsLost = false;
                bAllowTouch = true;
                aBalls[nBall].comeBack();
                ParticleTeleportEmit(nBall);
                aBalls[nBall].gridx = (int)vPosition.x;
                aBalls[nBall].gridy = (int)vPosition.y;
                selector.hide();
                UndoGo();
            }
            else if (vPosition.z != 10.0 && vPosition.z != 8.0 && vPosition.z != 12.0)
                ShotsUpdate(-1);
        }
    }

    /// <summary>
    /// Begins an undo unless one is already running. In game mode with no undo stock the request is
    /// refused unless force is true.
    /// </summary>
    public void UndoModeStart(bool force)
    {
        var c = 0;

        Debug.Log("**** UndoModeStart **************************************************");
        Debug.Log("**** sGUIMode : " + sGUIMode);
        Debug.Log("**** bUndoMode : " + bUndoMode);
        Debug.Log("**** aUndoHistory.length : " + aUndoHistory.length);

        if (bUndoMode == false)
        {
            // The stock is checked only in game mode, so other modes, or force, can undo with zero
            // stock.
            if (sGUIMode == "game" && oGamer.nStockUndo == 0 && !force)
            {
                Debug.Log("NO UNDO!!!!!!!!!");
                return;
            }
            else if (aUndoHistory.length > 0)
            {
                nUndoCpt = 0;
                Debug.Log("**** UndoModeStart *** We have some steps to go **************************************************");
                if (sGUIMode == "game" && !force )
                    StockUndoUpdate(-1, true);

                // With an empty history nothing happens and no stock is spent. Otherwise one undo
                // is charged in game mode before the solution string is trimmed and UndoGo runs.
                c = helpGamerSolution.Length;

                if (c == 2)
                    helpGamerSolution = string.Empty;
                else
                    helpGamerSolution = helpGamerSolution.Substring(0, c - 3);

                // The vignette and grayscale effects mark undo mode at quality 2 and above, and
                // UndoModeStop turns them off again.
                UndoGo();
                if (mainScript.GUIQualityLevel >= 2)
                {
                    FastVignetteScript.enabled = true;
                    GrayscaleScript.enabled = true;
                }
            }
            
        }
    }

    /// <summary>
    /// Leaves undo mode, resets the replay speed to 30 and turns off the quality-dependent effects.
    /// Calling it outside undo mode changes nothing.
    /// </summary>
    public void UndoModeStop()
    {
        if (bUndoMode == true)
        {
            fUndoMoveSpeed = 30f;
            bUndoMode = false;
            if (mainScript.GUIQualityLevel >= 2)
            {
                FastVignetteScript.enabled = false;
                GrayscaleScript.enabled = false;
            }
        }
    }

    public void GUICloseMode()
    {
        Debug.Log("GUICloseMode");
        Debug.Log("Editor is Active : " + GUIEditor.IsActive());

        // Close requests are ignored while the editor is active. From game they return to stages,
        // and from any other mode to home.
        if (GUIEditor.IsActive() == true)
        {
            return;
        }
        Debug.Log("Close");
        if (sGUIMode == "game")
            StartCoroutine(GUISwapMode("stages"));
        else
            StartCoroutine(GUISwapMode("home"));
    }

    public void GUICloudClose()
    {
        StartCoroutine(GUISwapMode("home"));
    }

    #region GUI AccountPanel
    public void GUIAccountClick()
    {
        StartCoroutine(GUISwapMode("account"));
    }

    public void GUIAccountOpenFeintClick()
    {
    }

    public void GUIAccountSwapSwapClick()
    {
        GUIModalPanel.SetActive(true);
    }

    public void GUIAccountSwapSwapClose()
    {
        // The modal panel stays visible while bIsModal is set.
        if (bIsModal==false)
        {
            GUIModalPanel.SetActive(false);
        }
    }

    public void GUIAccountGameCenterClick()
    {
    }

    public void GUICloudClick()
    {
    }
    #endregion GUI AccountPanel

    /// <summary>
    /// Holds the adapted delegate so OnDisable removes the same instance that OnEnable added.
    /// </summary>
    IT_Gesture.DraggingHandler draggingHandler;

    public void OnEnable()
    {
        IT_Gesture.onDraggingE += draggingHandler = CompilerGenerated.DraggingHandlerAdapter.Adapt(OnDragging);
        IT_Gesture.onPinchE += OnPinch;
    }

    public void OnDisable()
    {
        IT_Gesture.onDraggingE -= draggingHandler;
        IT_Gesture.onPinchE -= OnPinch;
    }

    /// <summary>
    /// Pinch zoom applies only in game mode with touch allowed, and it closes an open inspector
    /// first.
    /// </summary>
    public void OnPinch(PinchInfo pinfo)
    {
        if (bAllowTouch == true && sGUIMode == "game")
        {
            if (GUIInspectorPanel.isOpened == true)
                GUIInspectorPanel.Slide();

            // Pinches that push past a limit are dropped, but only when FOV equals FOVMin or
            // FOVMax exactly.
            if (pinfo.magnitude < 0 && FOV == FOVMin)
                return;
            if (pinfo.magnitude > 0 && FOV == FOVMax)
                return;

            // A pinch of magnitude 0.2 with the default modifier of 15 lowers zoomSpeed by 3.
            // Successive pinches accumulate.
            zoomSpeed -= pinfo.magnitude * zoomSpeedModifier;
        }
    }

    #region Touch
    public bool bTouchMoved = false;
    public bool bBallIsMoving = false;

    public bool bBallMoveIsValid = true;

    /// <summary>
    /// UndoGo sets this back to true when undoing a fall into a hole, and OnPinch requires it.
    /// </summary>
    public bool bAllowTouch = true;
    public bool bIsSwapping = false;

    /// <summary>
    /// Blocks GUIUndoClick and keeps the modal panel open in GUIAccountSwapSwapClose. Leaving the
    /// editor clears it.
    /// </summary>
    public bool bIsModal = false;

    private bool bTrackMouse = false;
    private Vector3 MousePositionBegin;
    private Vector3 MousePositionEnd;

    private bool bTouchHeld = false;
    private int nTouchDirectionX = 0;
    private int nTouchDirectionY = 0;
    private Vector3 targetPoint;
    private Vector2 positionTouchBegin;
    private Vector2 positionTouchEnd;
    private float positionTouchDistance;
    private float positionTouchAngle;

    #endregion Touch
    public int touchBallIndex = 0;
    public string sTouchDirection = null;

    public Vector2 touchDeltaPosition = Vector2.zero;
    public Vector2 touchDeltaPositionNew = Vector2.zero;

    #region From Regular Shake
    public Vector3 originPosition;
    public Quaternion originRotation;
    public float shake_decay;
    public float shake_intensity;

    #endregion

    public string sLevelToSwapStage;
    public int nLevelToSwapIndex = 0;
    public string sLevelToSwapAnimation;
    public int nLevelToSwapId;

	public string sSTAGEID = string.Empty;
}
