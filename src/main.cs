/*
 * Runs one round of a ball-throwing arcade machine in Unity, from scene setup through level
 * progression to game over. Start reads the chosen ball, theme, basket and mode from the shared
 * AppData singleton, then spawns the balls in a coroutine that chains into the countdown
 * (Counter), the handler animation (Handler) and the level clock (Timer). Each frame, Update sends
 * every touch, or mouse button 0 on desktop, through Ball, which picks a ball by raycast, drags it
 * toward a hold point and on release launches it with a velocity taken from the release point. The
 * public Scores and UpdateCombo are called from outside to add points, grant bonus seconds and
 * unlock achievements. When the clock runs out, Timer calls NextLevel or ShowGameOver. Input state
 * is kept in arrays indexed by touch index or mouse button, plus single flags such as
 * someBallIsPicked, levelTimeIsUp and gameIsPaused that every input shares.
 */
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.UI;
using Telrolin.Game.Utils;
using Telrolin.Plugins.Achievements;
using Telrolin.Plugins.GameServices;
using UnityEngine;
using UnityEngine.Analytics;

public class main : MonoBehaviour
{
    // UI
    public UIController UIController;

    /// <summary>
    /// DetectPlatform overwrites this with "desktop" or "phone" on the platforms it recognises.
    /// Ball and PickBall compare against exactly these strings, so any other value makes input do
    /// nothing.
    /// </summary>
    [SerializeField]
    public string platform = "";

    /// <summary>
    /// Factor used by resizeBallCollider, for example a radius of 0.5 grows to 0.85, and the saved
    /// or divided value brings it back.
    /// </summary>
    float ballResizerDelta = 1.7f;

    /// <summary>
    /// Init copies this into Time.timeScale, and several waits multiply by it. Because
    /// WaitForSeconds counts scaled time, a wait of gameSpeed seconds at timeScale 2 lasts about
    /// one real second.
    /// </summary>
    public float gameSpeed = 2f;

    /// <summary>
    /// The drag target sits at z = distance - ballPickDepth (110 - 5 = 105), and its x is the ray's
    /// x direction times distance / 2.
    /// </summary>
    public int distance = 110;
    /// <summary>
    /// The drag target's y is ground - 7, which is -15 with the default.
    /// </summary>
    public int ground = -8;
    /// <summary>
    /// Part of the per-frame lerp factor Time.deltaTime * gameSpeed * followTime. At 30 scaled
    /// frames per second that is about 0.033 * 2 * 10 ≈ 0.67 of the remaining gap each frame.
    /// </summary>
    public int followTime = 10;
    /// <summary>
    /// x of the first ball in each spawn row, stepped by ballsXpos, so a row of five sits at -25,
    /// -12, 1, 14 and 27.
    /// </summary>
    public int ballStartPos = -25;
    public int ballsXpos = 13;
    public int ballsYpos = 15;

    [HideInInspector]
    public int ballsInDock;

    /// <summary>
    /// InitStartBall replaces this with the entry of ballSizesArray for the selected ball, so the
    /// inspector value only lasts until Start.
    /// </summary>
    public float ballSize = 35f;

    /// <summary>
    /// One-based level, used as level - 1 to index timer, levelCompleteCounts and
    /// localPointsAchievementsArray, so those arrays need an entry for every level reached (four
    /// here).
    /// </summary>
    public int level = 1;

    /// <summary>
    /// Points per hit, multiplied by levelnumber + 1 in Scores.
    /// </summary>
    public int hitScore = 1;


    [HideInInspector]
    private const string GAME_CENTER_LEADERBOARD = "com.basketballMachine.leadrBoard";

    private bool gameIsStarted = false;

    /// <summary>
    /// basketSpeed drives Basket (level 3) and basketSpeed2 drives Basket2 (level 4 and the
    /// moving-basket challenge), each as a PingPong rate over a 20-unit span.
    /// </summary>
    public int basketSpeed = 10;
    public float basketSpeed2 = 2;

    private bool gameIsStartedAtFirstTime = false;

    //==============
    private const float baseballSize = 2.5f;
    private const float wnbaBallSize = 5.5f;
    private const float soccerBallSize = 10f;
    private const float normalBallSize = 35f;
    private const float maidenBallSize = 4f;
    private const float tennisBallSize = 2f;
    private const float marsBallSize = 5f;
    private const float earthBallSize = 5.5f;
    private const float fibaBallSize = 5.5f;

    /// <summary>
    /// Added only to the x scale of every spawned ball when the selected ball index is 8.
    /// </summary>
    private const float maidenBallExtraScale = 2f;

    /// <summary>
    /// Stays 0 unless ball index 8 is chosen. A non-zero value also makes resizeBallCollider work
    /// on a CapsuleCollider instead of a SphereCollider.
    /// </summary>
    private float extraBallScaleSize = 0f;

    /// <summary>
    /// Parallel to ballsArray. Both are indexed by AppData.SelectedBall.
    /// </summary>
    public float[] ballSizesArray;
    //==============

    private bool baseballLoaded;
    private bool tennisLoaded;

    //==============

    bool handlerCond = true;
    /// <summary>
    /// Counts UpdateCombo calls, and milestones fire at exactly 5, 10, 20, 30, 50 and 100. In this
    /// class it is reset only by NextLevel.
    /// </summary>
    public int combo;
    //==============
    int timeCount = 1;

    /// <summary>
    /// When set to "tip", OnGUI draws the tip graphics. ShowTip sets it for 4 * gameSpeed seconds.
    /// </summary>
    string condition = "";
    /// <summary>
    /// Screen size captured once at field initialisation and used by OnGUI for the tip position.
    /// </summary>
    int sw = Screen.width;
    int sh = Screen.height;

    /// <summary>
    /// Defaults only. Settings sets both from AppData.SoundIsOn: music 0.5 or 0, sound 0.7 or 0.
    /// </summary>
    float music = 0.5f;
    float sound = 0.3f;

    /// <summary>
    /// InitStartBall sets this from SelectedMode (0→5, 1→7, 2→10, 3→15). Any other mode keeps the
    /// inspector value, and BallSpawn sizes its arrays from it.
    /// </summary>
    public int ballCount;
    public bool basketMove;
    public bool basketMove2;

    public GameObject basket;
    public GameObject bigBasket;

    /// <summary>
    /// Hits needed to pass each level, indexed level - 1, compared in Timer with scoreCountPerLevel
    /// once the clock runs out.
    /// </summary>
    public int[] levelCompleteCounts;

    /// <summary>
    /// Scores increases this by one per hit. NextLevel and Start set it to 0, so it holds hits in
    /// the current level only.
    /// </summary>
    private int scoreCountPerLevel = 0;
    /// <summary>
    /// Pixel height above the first touch past which BallMove stops pulling the ball toward the
    /// hold point.
    /// </summary>
    private const float shootConstY = 130;

    //起始球
    public GameObject[] ballsArray;
    /// <summary>
    /// Prefab that BallSpawn clones. InitStartBall picks it by the selected ball index.
    /// </summary>
    private GameObject currentBallToInstantiate;

    public GameObject handler;
    public GameObject sprite;
    public bool renderShadows = true;
    /// <summary>
    /// Desktop pointer positions. mouseLastPosition is recorded when the button goes down and
    /// compared on release to tell a drop from a throw.
    /// </summary>
    Vector2 mouseLastPosition = new Vector2(0, 0);
    Vector2 mouseFirstPosition = new Vector2(0, 0);
    /// <summary>
    /// Entries 0–3 are the countdown frames Counter shows in turn. Entries 4 and 5 are the tip
    /// graphics OnGUI draws.
    /// </summary>
    public Texture2D[] sprites;
    public AudioSource audioz;
    /// <summary>
    /// Indexed by number: PlaySound maps names to entries, and Settings loops entry 0 as background
    /// music.
    /// </summary>
    public AudioClip[] sounds;
    public int[] passScore;
    /// <summary>
    /// Seconds per level, indexed level - 1. The one-level challenge uses 30 instead.
    /// </summary>
    public float[] timer;
    /// <summary>
    /// Slot per touch index (phone) or mouse button (desktop) holding the ball that input is
    /// carrying, or null. Arrays are sized by ballCount, so an index must stay below it.
    /// </summary>
    GameObject[] balls;
    /// <summary>
    /// Shadows are detached from their balls at spawn, and FixShadows moves them each frame.
    /// </summary>
    GameObject[] shadows;
    Vector2[] directions;




    /// <summary>
    /// Session points for the current level: Scores adds to it, NextLevel resets it.
    /// </summary>
    private int localScoreCounter = 0;
    /// <summary>
    /// Init loads this from the "totalscore" preference, but completeAchievementWithScore replaces
    /// it with the session score on every hit.
    /// </summary>
    private int totalGameScore = 0;

    /// <summary>
    /// Set while dragging. BallShoot recomputes it from the release height before it is used for
    /// the launch.
    /// </summary>
    float speed;

    Ray ray;

    /// <summary>
    /// Bonus seconds queued by UpdateCombo. Timer adds them to its countdown on its next tick and
    /// clears them.
    /// </summary>
    int timePlus = 0;

    TextMesh scoreLCD;
    TextMesh highScoreLCD;
    TextMesh messageLCD;
    TextMesh timePlusLCD;
    TextMesh timerLCD;
    TextMesh totalPointsTextMesh;

    /// <summary>
    /// Animation parameter for the tip. OnGUI advances it by a third of deltaTime per call and
    /// resets it when the lerp reaches its end.
    /// </summary>
    float tipTimer;
    bool showTips;
    bool showShadows;

    /// <summary>
    /// One flag shared by all touches. Picking sets it, and BallMove only moves a ball while it is
    /// true.
    /// </summary>
    bool someBallIsPicked;

    /// <summary>
    /// Ball that is dropped in place instead of thrown. It is cleared right after its physics is
    /// restored.
    /// </summary>
    private GameObject currentBallForDropAfterTime;

    public GameObject friendsRendererObject;
    /// <summary>
    /// PickBall sets this false, and only BallPickIdle sets it true. The drop-in-place branches of
    /// Ball act only while it is true.
    /// </summary>
    private bool pickTimeHasPassed = false;

    //=========
    private int pauseNumbersCounter = 0;
    private float pauseFrameDelta;
    private bool playFromPause;
    /// <summary>
    /// Physics step saved in Start before any setup runs.
    /// </summary>
    private float fixedTimeDeltaTime;

    private GameObject lastNumber;

    //=========
    private bool levelTimeIsUp;

    /// <summary>
    /// Set when Scores sets a new high score. Restart and exit clear it.
    /// </summary>
    private bool gotHighScore;
    private Dictionary<int, Touch> ballsInfoMap;
    /// <summary>
    /// Per-input start and last screen positions, indexed like balls. BallShoot measures the throw
    /// direction from lastPositionsArray.
    /// </summary>
    private Vector2[] lastPositionsArray;
    private Vector2[] firstPositionsArray;
    /// <summary>
    /// Zero-based level multiplier for points: level 1 scores ×1, level 4 scores ×4. Game over
    /// resets it to 0.
    /// </summary>
    private int levelnumber;
    /// <summary>
    /// Once ShowGameOver sets this, PickBall ignores every new pick.
    /// </summary>
    private bool gameIsFinished;

    /// <summary>
    /// While true, the restart and exit choices in PauseMenu return without acting, and the pause
    /// choice plays no sound.
    /// </summary>
    public bool storeModeIsEnabled;
    private GameObject pauseObj;
    private GameObject pauseBoard;
    private GameObject overBoard;
    private GameObject loadBoard;
    private GameObject storeBoard;
    /// <summary>
    /// Counter sets this false each level. The first local-score achievement check that passes sets
    /// it true, which stops further checks that level.
    /// </summary>
    private bool localScoreGained = false;
    /// <summary>
    /// Every spawned ball in spawn order. The same running index fills shadows.
    /// </summary>
    private GameObject[] inGameBallsArray;
    /// <summary>
    /// Both skin arrays are indexed by AppData.SelectedTheme in SetTableSkin.
    /// </summary>
    public Material[] basketBallMachineSkins;
    public Material[] basketBallHandlerSkins;

    /// <summary>
    /// Goes up once per successful pick and down once per launch in BallShoot. Two or more sets
    /// gotManyBalls.
    /// </summary>
    int pickedBallsCount;
    bool gotManyBalls;
    private Vector3 oldCameraPosition;

    /// <summary>
    /// Public access to the held-ball count for other components.
    /// </summary>
    public int PickedBallsCount
    {
        get
        {
            return pickedBallsCount;
        }
        set
        {
            pickedBallsCount = value;
        }
    }
    public bool GotManyBalls
    {
        get
        {
            return gotManyBalls;
        }
        set
        {
            gotManyBalls = value;
        }
    }

    /// <summary>
    /// Lifetime-hit thresholds, one per achievement id counting up from Achievements.score100. They
    /// are compared with AppData.TotalScore.
    /// </summary>
    private int[] scorePointAchievementsArray = new int[] { 100, 500, 1000, 5000, 10000, 20000, 50000, 100000 };
    /// <summary>
    /// Per-level session point thresholds. The one for the current level is read as level - 1.
    /// </summary>
    private int[] localPointsAchievementsArray = new int[] { 40, 100, 150, 160 };
    public ParticleSystem fireworksEmitter;

    public Texture2D gameOveriPhone5Material;
    public GameObject BonusBar;
    /// <summary>
    /// Pulls the hold point back from distance along z.
    /// </summary>
    float ballPickDepth = 5.0f;

    /// <summary>
    /// Set by PauseGame and cleared by ResumeGame. It stops Update's input handling and holds the
    /// Timer countdown.
    /// </summary>
    private bool gameIsPaused;

    //==============
    // Start is called before the first frame update======================
    void Start()
    {
        // Clears the session score so each load of this scene starts a new game. Restart depends
        // on this after reloading.
        if (SingletonInstance<AppData>.Instance.Score != 0)
        {
            SingletonInstance<AppData>.Instance.Score = 0;
        }
        // Saved before anything else changes timing.
        fixedTimeDeltaTime = Time.fixedDeltaTime;

        ShowBannerAd();

        // Order matters. Init sets ballCount and the ball prefab that BallSpawn uses, and FindLCD
        // must run before the LCD texts below and before Settings write to them.
        Init();
        DetectPlatform();
        FindLCD();
        // The pause and game-over boards are the parents of panels 3 and 4. PauseMenu later hides
        // them before loading a scene.
        pauseBoard = UIController.Panels[3].transform.parent.gameObject;
        overBoard = UIController.Panels[4].transform.parent.gameObject;
        loadBoard = UIController.LoadingView;

        scoreLCD.text = SingletonInstance<AppData>.Instance.Score.ToString();
        highScoreLCD.text = SingletonInstance<AppData>.Instance.Highscore.ToString();

        // Starts the chain BallSpawn → Counter → Handler → Timer that runs the whole first level.
        StartCoroutine(BallSpawn());
        Settings();

        GameObject.Find("PlayGameSound").GetComponent<AudioSource>().volume = music;
        GameObject.Find("PlayGameSound").GetComponent<AudioSource>().Play();

        ShowShadows();

        // DetectPlatform has already run, so this branch only runs on Windows or macOS.
        if (platform == "desktop")
        {
            mouseLastPosition = Input.mousePosition;
        }

        scoreCountPerLevel = 0;
    }

    private void ShowBannerAd()
    {
    }

    private void HideBannerAd()
    {
    }

    /// <summary>
    /// Picks the ball prefab, its size, the collider layout and the ball count from AppData. It
    /// must run before BallSpawn.
    /// </summary>
    void InitStartBall()
    {
        currentBallToInstantiate = ballsArray[0];
        ballSize = ballSizesArray[0];

        // The selected index reads both ballsArray and ballSizesArray, so each needs at least
        // index + 1 entries (11 for index 10).
        int skinIndex = SingletonInstance<AppData>.Instance.SelectedBall;
        currentBallToInstantiate = ballsArray[skinIndex];
        ballSize = ballSizesArray[skinIndex];

        // Ball 8 gets a wider x scale, for example ballSize 4 becomes x scale 6 with y and z at 4.
        if (skinIndex == 8)// maiden ball
        {
            extraBallScaleSize = maidenBallExtraScale;
        }
        // Balls 8–10 widen the side walls by 6 units each way and push the back collider another
        // 19 units on top of the 18 added in Init.
        if (skinIndex == 8 || skinIndex == 9 || skinIndex == 10)
        {
            var back_z_delta = 19.0f;

            var left_collider = GameObject.FindGameObjectWithTag("leftCollider");
            var right_collider = GameObject.FindGameObjectWithTag("rightCollider");
            var back_collider = GameObject.FindGameObjectWithTag("backCollider2");

            right_collider.transform.localPosition = new Vector3(right_collider.transform.localPosition.x + 6.0f, right_collider.transform.localPosition.y, right_collider.transform.localPosition.z);
            left_collider.transform.localPosition = new Vector3(left_collider.transform.localPosition.x - 6.0f, left_collider.transform.localPosition.y, left_collider.transform.localPosition.z);

            back_collider.transform.position = new Vector3(back_collider.transform.position.x, back_collider.transform.position.y, back_collider.transform.position.z + back_z_delta);
        }

        // Mode sets how many balls are spawned: 5, 7, 10 or 15.
        switch (SingletonInstance<AppData>.Instance.SelectedMode)
        {
            case 0:
                ballCount = 5;
                break;
            case 1:
                ballCount = 7;
                break;
            case 2:
                ballCount = 10;
                break;
            case 3:
                ballCount = 15;
                break;
        }
    }

    /// <summary>
    /// Applies the selected theme. The ground and the back of the handler take the handler
    /// material, not the table material.
    /// </summary>
    private void SetTableSkin()
    {
        var table = GameObject.FindGameObjectWithTag("MainTable");
        var hanlder = GameObject.FindGameObjectWithTag("Handler");
        var ground = GameObject.FindGameObjectWithTag("mainGround");
        var handlerBack = GameObject.FindGameObjectWithTag("backOfHandler");

        var skin = SingletonInstance<AppData>.Instance.SelectedTheme;

        table.GetComponent<Renderer>().material = basketBallMachineSkins[skin];
        hanlder.GetComponent<Renderer>().material = basketBallHandlerSkins[skin];
        ground.GetComponent<Renderer>().material = basketBallHandlerSkins[skin];
        handlerBack.GetComponent<Renderer>().material = basketBallHandlerSkins[skin];
    }


    void Init()
    {
        SetTableSkin();
        // Sets time scale, so every WaitForSeconds, deltaTime and physics step from here on runs
        // at gameSpeed times real time.
        Time.timeScale = gameSpeed;

        // Creates the "totalscore" preference as 0 the first time, otherwise loads it.
        if (!PlayerPrefs.HasKey("totalscore"))
        {
            totalGameScore = 0;
            PlayerPrefs.SetInt("totalscore", totalGameScore);
        }
        else
        {
            totalGameScore = PlayerPrefs.GetInt("totalscore");
        }

        // Saves an x value and the camera's current y and z, then moves the camera to a fixed pose
        // and field of view for play.
        oldCameraPosition = new Vector3(-0.2212515f, Camera.main.transform.position.y, Camera.main.transform.position.z);
        Camera.main.transform.position = new Vector3(-0.06f, 9, 65.20628f);
        Camera.main.fieldOfView = 68;

        // Pushes the back collider 18 units along z for every ball. InitStartBall adds 19 more for
        // balls 8–10.
        float back_z_delta = 18.0f;
        var back_collider = GameObject.FindGameObjectWithTag("backCollider2");

        back_collider.transform.position = new Vector3(back_collider.transform.position.x, back_collider.transform.position.y, back_collider.transform.position.z + back_z_delta);



        InitStartBall();
        InitBasket();

        // The analytics event is "Game_mode_Arcade" unless this is a non-local challenge, for
        // example "Game_mode_MovingBasket".
        string gameModeStr = "Arcade";
        if (!SingletonInstance<AppData>.Instance.IsLocalCall)
        {
            if (SingletonInstance<AppData>.Instance.IsChallenge)
            {
                if (SingletonInstance<AppData>.Instance.ChallangeMovingBasket)
                {
                    gameModeStr = "MovingBasket";
                }
                else
                {
                    gameModeStr = "30Seconds";
                }
            }
        }
        Analytics.CustomEvent(string.Format("{0}{1}", "Game_mode_", gameModeStr));
    }

    /// <summary>
    /// Gives the net's cloth a sphere collider pair for every object tagged "ball", so the net
    /// reacts to them. BallSpawn calls it after all balls exist, and balls created later are not
    /// registered.
    /// </summary>
    void InitNet()
    {
        Transform net = GameObject.Find("Net").transform;
        if (net.gameObject.activeSelf)
        {
            GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
            ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[balls.Length];
            for (int i = 0; i < balls.Length; i++)
            {
                sphereColliders[i] = new ClothSphereColliderPair(balls[i].GetComponent<SphereCollider>());
            }
            net.GetComponent<Cloth>().sphereColliders = sphereColliders;
        }
    }

    void ShowShadows()
    {
    }

    // Update is called once per frame=========================
    void Update()
    {
        // A paused game skips input, basket motion and shadows, but Time.timeScale is unchanged,
        // so physics keeps running.
        if (gameIsPaused)
        {
            return;
        }
        // Each active touch is handled by its own index. On desktop, Ball(0) handles the left
        // mouse button.
        for (int i = 0; i < Input.touchCount; i++)
        {
            Ball(i);
        }
        if (platform == "desktop")
        {
            Ball(0);
        }
        Gravity();
        Basket();
        Basket2();

        if (showShadows)
        {
            FixShadows();
        }
    }

    /// <summary>
    /// Basket 1 replaces the basket reference with bigBasket, so Basket, Basket2 and the game-over
    /// code move and stop the big one from then on.
    /// </summary>
    void InitBasket()
    {
        int basketNum = SingletonInstance<AppData>.Instance.SelectedBasket;
        if (basketNum == 1)
        {
            basket.SetActive(false);
            basket = bigBasket;
            bigBasket.SetActive(false);
            basket.SetActive(true);
        }
        else
        {
            basket.SetActive(true);
            bigBasket.SetActive(false);
        }
    }

    /// <summary>
    /// Only stops Update and the Timer countdown. Time.timeScale is untouched.
    /// </summary>
    public void PauseGame()
    {
        SingletonInstance<AudioController>.Instance.PlayButtonClick();
        gameIsPaused = true;
    }

    public void ResumeGame()
    {
        gameIsPaused = false;
    }

    //GUI
    void OnGUI()
    {
        // Mathf.Lerp clamps at 1.5 once tipTimer reaches 1, about three scaled seconds, and then
        // the timer restarts. With sh = 1000 the hand sprite moves from y 833 up to 667 and jumps
        // back.
        if (condition == "tip")
        {
            tipTimer += Time.deltaTime / 3f;
            var scaleFactor = Mathf.Lerp(1.2f, 1.5f, tipTimer);
            if (scaleFactor == 1.5f)
            {
                tipTimer = 0f;
            }
            GUI.Label(new Rect(sw / 2, sh / scaleFactor, sw / 3, sh / 3), sprites[5]);

            // Indicator width is 70% of the screen, clamped between 100 and the texture's own
            // width, and centred horizontally.
            float indicatorWidth = Mathf.Clamp(Screen.width * 0.7f, 100, sprites[4].width);
            GUI.Label(new Rect((Screen.width - indicatorWidth) / 2, sh / 1.2f, indicatorWidth, sh / 1.5f), sprites[4]);
        }
    }

    /// <summary>
    /// Reads the tips and sound preferences and starts the looping background music.
    /// </summary>
    void Settings()
    {
        highScoreLCD.text = SingletonInstance<AppData>.Instance.Highscore.ToString();

        // A missing "tips" key or a value of 1 shows tips, and 0 hides them. Any other stored
        // value leaves showTips at false.
        if (PlayerPrefs.HasKey("tips"))
        {
            if (PlayerPrefs.GetInt("tips") == 1)
                showTips = true;
            if (PlayerPrefs.GetInt("tips") == 0)
                showTips = false;
        }
        if (!PlayerPrefs.HasKey("tips"))
        {
            showTips = true;
        }
        music = SingletonInstance<AppData>.Instance.SoundIsOn ? 0.5f : 0;
        sound = SingletonInstance<AppData>.Instance.SoundIsOn ? 0.7f : 0;
        audioz.volume = music;

        audioz.clip = sounds[0];
        audioz.Play();
        audioz.loop = true;
    }

    /// <summary>
    /// Editor and player on Windows or macOS count as desktop, Android and iOS as phone. Any other
    /// platform keeps the serialized value.
    /// </summary>
    void DetectPlatform()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.OSXPlayer)
        {
            platform = "desktop";
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platform = "phone";
        }
    }

    /// <summary>
    /// Looks up the LCD text meshes by object name, so renamed scene objects make this throw. The
    /// total-points display starts hidden.
    /// </summary>
    void FindLCD()
    {
        scoreLCD = GameObject.Find("score").GetComponent<TextMesh>();
        highScoreLCD = GameObject.Find("highscore").GetComponent<TextMesh>();
        timerLCD = GameObject.Find("timeText").GetComponent<TextMesh>();
        messageLCD = GameObject.Find("levelText").GetComponent<TextMesh>();
        timePlusLCD = GameObject.Find("timePlus").GetComponent<TextMesh>();
        totalPointsTextMesh = GameObject.Find("totalPoints").GetComponent<TextMesh>();
        totalPointsTextMesh.GetComponent<Renderer>().enabled = false;
    }

    //起始球
    IEnumerator BallSpawn()
    {
        // All per-ball arrays are sized from ballCount, so InitStartBall must already have set it.
        balls = new GameObject[ballCount];
        shadows = new GameObject[ballCount];
        directions = new Vector2[ballCount];
        inGameBallsArray = new GameObject[ballCount];

        lastPositionsArray = new Vector2[ballCount];
        firstPositionsArray = new Vector2[ballCount];

        // Balls start at x = ballStartPos, y = -12, z = 175 and are laid out in rows of five.
        int xPos = ballStartPos;
        float yPos = -12;
        float zPos = 175;

        GameObject ballContainer = new GameObject();
        ballContainer.transform.parent = GameObject.Find("Scene").transform;
        ballContainer.name = "Balls";

        //起始球的生成


        int ballsRowCount = ballCount / 5;
        // For example 7 balls make one full row and 2 left over, and 15 make three full rows and
        // none left over.
        int ballsLeftCount = ballCount % 5;

        int shadowsCounter = 0;

        int ballsPerRow = 5;
        float ballsRowDeltaY = 10;

        for (int j = 0; j < ballsRowCount; j++)
        {
            for (int i = 0; i < ballsPerRow; i++)
            {
                // Balls appear one at a time 0.05 scaled seconds apart.
                yield return new WaitForSeconds(0.05f);

                // Each ball gets a random rotation so identical prefabs look different.
                var initialBall = Instantiate(currentBallToInstantiate, new Vector3(xPos, yPos, zPos), Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));

                initialBall.transform.localScale = new Vector3(ballSize + extraBallScaleSize, ballSize, ballSize);

                initialBall.transform.parent = ballContainer.transform;
                initialBall.name = "ball";
                initialBall.tag = "ball";
                xPos += ballsXpos;

                // The shadow is unparented so it stays flat instead of turning with the ball.
                // FixShadows keeps it under the ball.
                shadows[shadowsCounter] = initialBall.transform.Find("Shadow").gameObject;

                initialBall.transform.Find("Shadow").transform.parent = null;


                if (renderShadows)
                {
                    shadows[shadowsCounter].transform.localEulerAngles = new Vector3(45, 0, 0);
                    shadows[shadowsCounter].transform.position = initialBall.transform.position;
                }
                else
                {
                    shadows[shadowsCounter].SetActive(false);
                }

                // shadowsCounter is the running ball index across all rows.
                inGameBallsArray[shadowsCounter] = initialBall;

                shadowsCounter++;

            }
            // Next row starts at the left again, 10 units higher.
            xPos = ballStartPos;
            yPos += ballsRowDeltaY;
        }

        // The leftover row goes one more step up. With 7 balls the full row sits at y -12, yPos is
        // -2 after it, and the leftover two are placed at y 8.
        xPos = ballStartPos;
        yPos += ballsRowDeltaY;
        for (int i = 0; i < ballsLeftCount; i++)
        {
            yield return new WaitForSeconds(0.05f);

            var initialBall = Instantiate(currentBallToInstantiate, new Vector3(xPos, yPos, zPos), Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));

            initialBall.transform.localScale = new Vector3(ballSize + extraBallScaleSize, ballSize, ballSize);

            initialBall.transform.parent = ballContainer.transform;
            initialBall.name = "ball";
            initialBall.tag = "ball";
            xPos += ballsXpos;

            shadows[shadowsCounter] = initialBall.transform.Find("Shadow").gameObject;
            initialBall.transform.Find("Shadow").transform.parent = null;

            if (renderShadows)
            {
                shadows[shadowsCounter].transform.localEulerAngles = new Vector3(45, 0, 0);
                shadows[shadowsCounter].transform.position = initialBall.transform.position;
            }
            else
            {
                shadows[shadowsCounter].SetActive(false);
            }

            inGameBallsArray[shadowsCounter] = initialBall;

            shadowsCounter++;
        }

        // Lets Update call FixShadows once every shadow slot is filled.
        if (renderShadows)
        {
            showShadows = true;
        }

        InitNet();

        // Starts the level-1 countdown only after every ball is placed.
        StartCoroutine(Counter());
    }

    IEnumerator Counter()
    {
        // Throws made during the countdown are marked ShootedInTimer through this flag.
        levelTimeIsUp = true;

        StartCoroutine(ShowLevel());
        GameObject.Find("levelText").GetComponent<HighScoreRunner>().runAnimation(true);

        GameObject counter = Instantiate(sprite, new Vector3(0, 8, 131), Quaternion.Euler(0, 180, 0));
        counter.transform.parent = GameObject.Find("Scene").transform;
        counter.name = "Counter";


        // Four frames, each held gameSpeed scaled seconds, which is one real second each when
        // timeScale equals gameSpeed.
        for (int i = 1; i <= 4; i++)
        {
            yield return new WaitForSeconds(gameSpeed);
            counter.GetComponent<Renderer>().material.mainTexture = sprites[i - 1];
            counter.transform.localScale = new Vector3(10, 10, 10);
        }
        Destroy(counter);
        // Raises the handler, and Handler in turn starts Timer, so the clock starts only after the
        // handler is up.
        StartCoroutine(Handler());

        localScoreGained = false;

        // Play opens two scaled seconds after the countdown. Tips appear only on level 1 and only
        // while the preference allows them.
        yield return new WaitForSeconds(2f);

        if (level == 1 && showTips)
        {
            StartCoroutine(ShowTipz());
        }

        gameIsStarted = true;
        levelTimeIsUp = false;

        // Pause becomes available only once play has opened.
        UIController.pauseButton.interactable = true;
    }

    private void resumeGameAfterPauseCounter()
    {
        Time.timeScale = gameSpeed;
    }

    /// <summary>
    /// Animates the handler, which is the machine's gate. Raising it opens the level and starts its
    /// clock, and lowering it closes play.
    /// </summary>
    IEnumerator Handler()
    {
        // Raising steps the angle by one degree from -28.09 to -9.09, 20 steps in all, each
        // waiting half a frame of scaled time.
        if (handlerCond)
        {
            float angle = -28.09093f;
            while (angle <= -8.93706f)
            {
                yield return new WaitForSeconds(Time.deltaTime / 2);
                handler.transform.localEulerAngles = new Vector3(angle, 270, 0);
                // Level 3 moves the basket with basketSpeed and level 4 with basketSpeed2. Basket2
                // clears basketMove, so only one drives the position.
                if (level == 3)
                {
                    basketMove = true;
                    basketMove2 = false;
                }
                if (level == 4)
                {
                    basketMove = false;
                    basketMove2 = true;
                }
                angle += 1;
            }
            StartCoroutine(ShowLevel());
            StartCoroutine(Timer());

            // From level 2 onward the collider named nullCollider moves 15 units forward. Timer
            // moves it back when the clock ends.
            if (level != 1)
            {
                BoxCollider collider = GameObject.Find("nullCollider").GetComponent<BoxCollider>();
                collider.transform.localPosition = new Vector3(collider.transform.localPosition.x, collider.transform.localPosition.y, collider.transform.localPosition.z + 15.0f);
            }

            // The moving-basket challenge always uses Basket2, whatever the level.
            if (SingletonInstance<AppData>.Instance.ChallangeMovingBasket)
            {
                basketMove = false;
                basketMove2 = true;
            }
        }
        if (!handlerCond)
        {
            float angle = -8.93706f;
            while (angle >= -28.09093f)
            {
                yield return new WaitForSeconds(Time.deltaTime / 2);
                handler.transform.localEulerAngles = new Vector3(angle, 270, 0);
                angle -= 1;
            }
        }
    }

    /// <summary>
    /// Counts down the level, closes the handler, then either advances or ends the game depending
    /// on hits this level.
    /// </summary>
    IEnumerator Timer()
    {
        // The one-level challenge always gets 30 seconds, otherwise the level's entry in timer.
        var time = SingletonInstance<AppData>.Instance.ChallangeOneLevel ? 30 : timer[level - 1];
        while (time > 0)
        {
            // While paused the loop yields each frame without subtracting, so the clock holds.
            if (gameIsPaused)
            {
                yield return null;
            }
            else
            {
                // Each tick waits gameSpeed frames of scaled time and subtracts one scaled frame.
                // At timeScale 2 and 60 real fps that is 1/30 per two frames, so the clock counts
                // down at about real time.
                yield return new WaitForSeconds(Time.deltaTime * gameSpeed);
                time += timePlus;
                timePlus = 0;
                // The display truncates to whole seconds, for example 75.4 shows "1:15".
                timeCount = (int)time;
                int minutes = timeCount / 60;
                int seconds = timeCount % 60;
                timerLCD.text = minutes.ToString() + ":" + string.Format("{0:00}", seconds);
                time -= Time.deltaTime;
            }
        }

        if (level != 1)
        {
            BoxCollider collider = GameObject.Find("nullCollider").GetComponent<BoxCollider>();
            collider.transform.localPosition = new Vector3(collider.transform.localPosition.x, collider.transform.localPosition.y, collider.transform.localPosition.z - 15.0f);
        }
        float angle = -8.93706f;
        while (angle >= -28.09093f)
        {
            yield return new WaitForSeconds(Time.deltaTime / 2);
            handler.transform.localEulerAngles = new Vector3(angle, 270, 0);
            angle -= 1;
        }


        // Passing needs at least levelCompleteCounts[level - 1] hits this level. The one-level
        // challenge always goes to game over.
        if (scoreCountPerLevel >= levelCompleteCounts[level - 1] && !SingletonInstance<AppData>.Instance.ChallangeOneLevel)
        {
            NextLevel();
        }
        else
        {
            // The in-game screen is captured before the game-over sequence starts.
            SingletonInstance<Telrolin.ArcadeMachine.ScreenCapture>.Instance.CaptureInGame();
            StartCoroutine(ShowGameOver());
            basketMove = false;
            basketMove2 = false;

            levelnumber = 0;

            // Challenge flags are cleared at game over unless the game was started locally.
            if (!SingletonInstance<AppData>.Instance.IsLocalCall)
            {
                SingletonInstance<AppData>.Instance.ChallangeOneLevel = false;
                SingletonInstance<AppData>.Instance.ChallangeMovingBasket = false;
                SingletonInstance<AppData>.Instance.IsChallenge = false;
            }
        }
    }

    /// <summary>
    /// Mathf.PingPong(Time.time * basketSpeed, 20) - 10 sweeps x between -10 and 10. At Time.time
    /// 1.5 with speed 10: PingPong(15, 20) = 15, so x = 5. The fireworks follow the basket.
    /// </summary>
    void Basket()
    {
        if (basketMove)
        {
            float pingpong = Mathf.PingPong(Time.time * basketSpeed, 20);
            pingpong -= 10;
            basket.transform.position = new Vector3(pingpong, basket.transform.position.y, basket.transform.position.z);

            fireworksEmitter.transform.position = new Vector3(pingpong, basket.transform.position.y, basket.transform.position.z);
        }
    }

    /// <summary>
    /// Same sweep as Basket at basketSpeed2. It clears basketMove each frame so the two cannot
    /// fight over the position.
    /// </summary>
    void Basket2()
    {
        if (basketMove2)
        {
            basketMove = false;
            float pingpong = Mathf.PingPong(Time.time * basketSpeed2, 20);
            pingpong -= 10;
            basket.transform.position = new Vector3(pingpong, basket.transform.position.y, basket.transform.position.z);
            fireworksEmitter.transform.position = new Vector3(pingpong, basket.transform.position.y, basket.transform.position.z);
        }
    }

    /// <summary>
    /// Tips show once in all. Three seconds in, the preference is set to 0 so later games skip
    /// them.
    /// </summary>
    IEnumerator ShowTipz()
    {
        yield return new WaitForSeconds(3);
        showTips = false;
        PlayerPrefs.SetInt("tips", 0);
        StartCoroutine(ShowTip());
    }

    IEnumerator ShowTip()
    {
        condition = "tip";
        yield return new WaitForSeconds(4 * gameSpeed);
        condition = "";
    }

    /// <summary>
    /// Writes the level label. The zero-length wait returns on the next frame.
    /// </summary>
    IEnumerator ShowLevel()
    {
        messageLCD.text = "  LEVEL " + level;
        yield return new WaitForSeconds(0 * gameSpeed);
    }

    /// <summary>
    /// The ball's own AudioSource is silenced and set to not loop, and the named clip plays once on
    /// the camera at the current sound volume. Names without a branch play nothing.
    /// </summary>
    public void PlaySound(string soundName, GameObject ball, float magnitude)
    {
        AudioSource cameraAudio = Camera.main.GetComponent<AudioSource>();
        cameraAudio.volume = sound;

        if (ball != null)
        {
            ball.GetComponent<AudioSource>().volume = 0f;
            ball.GetComponent<AudioSource>().loop = false;
        }

        if (soundName == "ball")
        {
            cameraAudio.PlayOneShot(sounds[4]);
        }

        else if (soundName == "highscore")
        {
            cameraAudio.PlayOneShot(sounds[25]);
        }

        else if (soundName == "shoot")
        {
            cameraAudio.PlayOneShot(sounds[12]);
        }

        else if (soundName == "behind")
        {
            cameraAudio.PlayOneShot(sounds[20]);
        }

        else if (soundName == "basket")
        {
            cameraAudio.PlayOneShot(sounds[14]);
        }

        else if (soundName == "drop")
        {
            cameraAudio.PlayOneShot(sounds[5]);
        }

        else if (soundName == "ground")
        {
            cameraAudio.PlayOneShot(sounds[21]);
        }

        else if (soundName == "menu")
        {
            cameraAudio.PlayOneShot(sounds[23]);
        }

        else if (soundName == "horn")
        {
            cameraAudio.PlayOneShot(sounds[26]);
        }

        else if (soundName == "explode")
        {
            cameraAudio.PlayOneShot(sounds[27]);
        }
    }

    /// <summary>
    /// Shows a bonus label such as "+2", runs its animation, and clears the text after 0.7 *
    /// gameSpeed scaled seconds.
    /// </summary>
    IEnumerator runTimePlusAnimationWithText(string text)
    {
        timePlusLCD.text = text;
        GameObject.Find("timePlus").GetComponent<TimePlusRunner>().runAnimation(true);
        yield return new WaitForSeconds(0.7f * gameSpeed);
        timePlusLCD.text = "";
    }


    /// <summary>
    /// Counts a consecutive hit. Nothing counts when the clock shows "0:00" or in the one-level
    /// challenge.
    /// </summary>
    public void UpdateCombo()
    {
        if (timerLCD.text == "0:00" || SingletonInstance<AppData>.Instance.ChallangeOneLevel)
        {
            return;
        }
        combo++;
        // At 5, 10 and 20 in a row the clock gains 2, 3 and 5 seconds. 30, 50 and 100 give only an
        // achievement and fireworks. Each first unlock raises BonusPercentage by one.
        if (combo == 5)
        {
            messageLCD.text = " 5 IN A ROW";
            timePlus += 2;
            StartCoroutine(runTimePlusAnimationWithText("+2"));
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked((int)Achievements.TheBoss))
            {
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement((int)Achievements.TheBoss);
                SingletonInstance<AppData>.Instance.BonusPercentage++;
            }
            fireworksEmitter.Play();
            PlaySound("explode", null, 50f);
        }
        if (combo == 10)
        {
            messageLCD.text = "10 IN A ROW";
            timePlus += 3;
            StartCoroutine(runTimePlusAnimationWithText("+3"));
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked((int)Achievements.BossExpert))
            {
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement((int)Achievements.BossExpert);
                SingletonInstance<AppData>.Instance.BonusPercentage++;
            }
            fireworksEmitter.Play();
            PlaySound("explode", null, 50f);
        }
        if (combo == 20)
        {
            messageLCD.text = "20 IN A ROW";
            timePlus += 5;
            StartCoroutine(runTimePlusAnimationWithText("+5"));
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked((int)Achievements.BossMaster))
            {
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement((int)Achievements.BossMaster);
                SingletonInstance<AppData>.Instance.BonusPercentage++;
            }
            fireworksEmitter.Play();
            PlaySound("explode", null, 50f);
        }
        if (combo == 30)
        {
            messageLCD.text = "30 IN A ROW";
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked((int)Achievements.PlayersBoss))
            {
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement((int)Achievements.PlayersBoss);
                SingletonInstance<AppData>.Instance.BonusPercentage++;
            }
            // The 30 milestone plays the particle system found by the name "Fireworks" instead of
            // fireworksEmitter.
            GameObject.Find("Fireworks").GetComponent<ParticleSystem>().Play();
            PlaySound("explode", null, 50f);
        }
        if (combo == 50)
        {
            messageLCD.text = "50 IN A ROW";
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked((int)Achievements.SportBoss))
            {
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement((int)Achievements.SportBoss);
                SingletonInstance<AppData>.Instance.BonusPercentage++;
            }
            fireworksEmitter.Play();
            PlaySound("explode", null, 50f);
        }
        if (combo == 100)
        {
            messageLCD.text = "100 IN A ROW";
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked((int)Achievements.Boss))
            {
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement((int)Achievements.Boss);
                SingletonInstance<AppData>.Instance.BonusPercentage++;
            }
            fireworksEmitter.Play();
            PlaySound("explode", null, 50f);
        }
    }

    /// <summary>
    /// Checks lifetime-hit achievements and the per-level session-point achievement after each
    /// score.
    /// </summary>
    private void completeAchievementWithScore(int localScore)
    {
        totalGameScore = localScore;

        // Achievement ids are consecutive from score100, one per threshold. With TotalScore 600,
        // the 100 and 500 entries unlock as score100 and score100 + 1 if not already unlocked.
        int achievementToUnlock = (int)Achievements.score100;

        for (int i = 0; i < scorePointAchievementsArray.Length; i++)
        {
            if (SingletonInstance<AppData>.Instance.TotalScore >= scorePointAchievementsArray[i] && !SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(achievementToUnlock))
            {
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement(achievementToUnlock);
                SingletonInstance<AppData>.Instance.BonusPercentage++;
            }
            achievementToUnlock += 1;
        }
        // Every pass compares the session score with the current level's threshold, and the first
        // pass that meets it unlocks id level + 15 and returns. For example, level 2 needs 100
        // points and unlocks id 17.
        if (!localScoreGained)
        {
            for (int i = 0; i < localPointsAchievementsArray.Length; i++)
            {
                if (totalGameScore >= localPointsAchievementsArray[level - 1])
                {
                    if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(level + 15))
                    {
                        SingletonInstance<AchievementsController>.Instance.UnlockAchievement(level + 15);
                        SingletonInstance<AppData>.Instance.BonusPercentage++;
                    }
                    localScoreGained = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Called for each basket made. Points scale with the level, for example hitScore 1 at level 3
    /// (levelnumber 2) adds 3.
    /// </summary>
    public void Scores()
    {
        // TotalScore counts hits, one per call, whatever the points.
        SingletonInstance<AppData>.Instance.TotalScore++;
        SingletonInstance<AppData>.Instance.Score += hitScore * (levelnumber + 1);
        localScoreCounter += hitScore * (levelnumber + 1);

        scoreCountPerLevel++;

        completeAchievementWithScore(SingletonInstance<AppData>.Instance.Score);

        // A new high score is stored in the "high" preference at once, so it survives a crash or a
        // reload.
        if (SingletonInstance<AppData>.Instance.Highscore < SingletonInstance<AppData>.Instance.Score)
        {
            SingletonInstance<AppData>.Instance.Highscore = SingletonInstance<AppData>.Instance.Score;
            PlayerPrefs.SetInt("high", SingletonInstance<AppData>.Instance.Highscore);
            gotHighScore = true;
        }
        else
        {
            PlaySound("score", null, 50f);
        }

        scoreLCD.text = SingletonInstance<AppData>.Instance.Score.ToString();
        highScoreLCD.text = SingletonInstance<AppData>.Instance.Highscore.ToString();

        SingletonInstance<AppData>.Instance.Points += hitScore * (levelnumber + 1);

        // Every hit schedules this, so a combo message is replaced by the level label four scaled
        // seconds later.
        Invoke("ShowLevelAfterCombo", 4.0f);
    }

    private void ShowLevelAfterCombo()
    {
        messageLCD.text = "  LEVEL " + level;
    }

    /// <summary>
    /// Ends the game: stops the basket, plays the horn (and the high-score sound on a tie with the
    /// high score) and submits the score.
    /// </summary>
    IEnumerator ShowGameOver()
    {
        gameIsFinished = true;
        basketMove = false;
        basketMove2 = false;
        PlaySound("horn", null, 50f);
        if (SingletonInstance<AppData>.Instance.Score == SingletonInstance<AppData>.Instance.Highscore)
        {
            PlaySound("highscore", null, 50f);
        }

        int bonusPerc = PlayerPrefs.GetInt("BonusPercentage", 0);
        // Bonus is an integer percentage of the score, for example 250 points at 4% gives 10. At
        // 0% the bonus bar is skipped.
        var scoreBonus = SingletonInstance<AppData>.Instance.Score * bonusPerc / 100;

        // When the bonus bar is shown, this coroutine does not open the game-over panel itself and
        // only submits the score.
        if (!BonusBar.activeSelf && !BonusBar.GetComponent<BonusBarGUI>().coroutineStarted && scoreBonus != 0)
        {
            BonusBar.SetActive(true);
        }
        else
        {
            yield return new WaitForSeconds(3f);
            UIController.ShowGameOver();
        }

        SingletonInstance<GameServiceController>.Instance.SubmitScore(SingletonInstance<AppData>.Instance.Score);

    }

    /// <summary>
    /// Clears the combo and level hit count, then either starts the next level's countdown or ends
    /// the game after level 4.
    /// </summary>
    public void NextLevel()
    {
        combo = 0;
        scoreCountPerLevel = 0;

        // From levels 1–3 this advances and returns through the Counter branch. The later branches
        // apply only when level was already above 4.
        if (level != 4)
        {
            level++;
            levelnumber++;
            localScoreCounter = 0;

            if (level <= 4)
            {
                handlerCond = true;
                StartCoroutine(Counter());
                return;
            }
            if (level == 5)
            {
                if (gotHighScore)
                {
                    StartCoroutine(ShowGameOver());
                }
                else
                {
                    StartCoroutine(ShowGameOver());
                    basketMove = false;
                    basketMove2 = false;
                }

            }
            else
            {
                if (gotHighScore)
                {
                    PlayerPrefs.SetInt("high", SingletonInstance<AppData>.Instance.Highscore);

                    StartCoroutine(ShowGameOver());
                }
                else
                {
                    StartCoroutine(ShowGameOver());
                    basketMove = false;
                    basketMove2 = false;
                }
            }
        }
        else
        {
            // Finishing level 4 saves the high score and ends the game.
            PlayerPrefs.SetInt("high", SingletonInstance<AppData>.Instance.Highscore);
            StartCoroutine(ShowGameOver());
            basketMove = false;
            basketMove2 = false;

            levelnumber = 0;
        }
    }

    /// <summary>
    /// hit is a collider name from a release raycast or a UI action, such as "resume", "restart",
    /// "restartGO" or "exit".
    /// </summary>
    public void PauseMenu(string hit)
    {
        Debug.Log("PauseMenu " + hit);
        if (hit == "pauseGame" && !storeModeIsEnabled)
        {
            PlaySound("menu", null, 100);

        }

        // Resume restores the time scale and arms the pause-counter fields.
        if (hit == "resume" || hit == "infoClose")
        {
            Time.timeScale = gameSpeed;
            PlaySound("menu", null, 100);

            pauseNumbersCounter = 2;
            pauseFrameDelta = 0;
            playFromPause = true;
        }
        // Restart hides the LCDs, shows the loading board and reloads this scene. Start then
        // resets the score again.
        if (hit == "restart" || hit == "restartGO")
        {
            if (storeModeIsEnabled)
            {
                return;
            }
            SingletonInstance<AppData>.Instance.Score = 0;
            GameObject.Find("highscore").GetComponent<Renderer>().enabled = false;
            GameObject.Find("score").GetComponent<Renderer>().enabled = false;
            GameObject.Find("totalPoints").GetComponent<Renderer>().enabled = false;
            friendsRendererObject.SetActive(false);
            gameIsStarted = false;

            PlaySound("menu", null, 100);

            pauseBoard.SetActive(false);
            overBoard.SetActive(false);
            loadBoard.SetActive(true);

            Time.timeScale = gameSpeed;
            gotHighScore = false;

            Application.LoadLevel(Application.loadedLevelName);
        }
        // Exit does the same cleanup and loads the scene named "Menu_2".
        if (hit == "exit")
        {
            if (storeModeIsEnabled)
            {
                return;
            }
            GameObject.Find("highscore").GetComponent<Renderer>().enabled = false;
            GameObject.Find("score").GetComponent<Renderer>().enabled = false;
            GameObject.Find("totalPoints").GetComponent<Renderer>().enabled = false;
            friendsRendererObject.SetActive(false);
            PlaySound("menu", null, 100);

            pauseBoard.SetActive(false);
            overBoard.SetActive(false);
            loadBoard.SetActive(true);

            Time.timeScale = gameSpeed;
            gotHighScore = false;
            Application.LoadLevel("Menu_2");
        }
    }

    /// <summary>
    /// Each frame every shadow is tilted 45 degrees and snapped to the ball at the same index in
    /// FindGameObjectsWithTag's result. The tag search runs once per shadow.
    /// </summary>
    void FixShadows()
    {
        if (renderShadows)
        {
            for (int i = 0; i < shadows.Length; i++)
            {
                shadows[i].transform.localEulerAngles = new Vector3(45, 0, 0);
                shadows[i].transform.position = GameObject.FindGameObjectsWithTag("ball")[i].transform.position;
            }
        }
    }

    /// <summary>
    /// Handles one input: i is the touch index on phone or the mouse button on desktop. Press picks
    /// a ball, move drags it, and release drops or throws it and forwards non-ball hits to
    /// PauseMenu.
    /// </summary>
    void Ball(int i)
    {
        if (platform == "phone")
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                PickBall(i);

                // First and last positions start at the touch-down point. BallMove later updates
                // only the x of the last position.
                firstPositionsArray[i] = Input.GetTouch(i).position;
                lastPositionsArray[i] = Input.GetTouch(i).position;
            }
            if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                // Drag speed is kept only until release, when BallShoot recomputes speed from the
                // release height.
                speed = Input.GetTouch(i).deltaPosition.magnitude / Screen.height / 2f;
                BallMove(i);
            }
            if (Input.GetTouch(i).phase == TouchPhase.Ended)
            {
                // A release that has not moved up since the touch began counts as a drop, not
                // a throw.
                if (Input.GetTouch(i).position.y - firstPositionsArray[i].y <= 1 && balls[i] != null)
                {
                    // A drop in place happens only after BallPickIdle has set pickTimeHasPassed.
                    // Otherwise the ball continues to BallShoot below.
                    if (pickTimeHasPassed)
                    {
                        currentBallForDropAfterTime = balls[i].gameObject;
                        currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().WakeUp();
                        currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().useGravity = true;
                        currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = false;

                        currentBallForDropAfterTime = null;

                        someBallIsPicked = false;
                    }
                }
                //===========
                if (balls[i] != null)
                {
                    // Throws made while the countdown flag is set are marked ShootedInTimer for
                    // the Ball component.
                    if (levelTimeIsUp)
                    {
                        balls[i].gameObject.GetComponent<Ball>().ShootedInTimer = true;
                    }
                    else
                    {
                        balls[i].gameObject.GetComponent<Ball>().ShootedInTimer = false;
                    }
                    balls[i].gameObject.GetComponent<Ball>().Thrown = true;
                    // The release point is that of touch i, the finger letting go.
                    BallShoot(
                        balls[i].gameObject,
                        Input.GetTouch(i).position,
                        speed,
                        i
                        );

                }
                // BallNull restores gravity and collisions on every tagged ball, including any
                // another finger still holds. BallMove puts a held ball back to sleep on its next
                // move.
                balls[i] = null;
                BallNull();
                // Releasing over a collider that is not a ball acts as a menu press, so in-scene
                // buttons are colliders whose names match PauseMenu's choices.
                ray = Camera.main.ScreenPointToRay(new Vector3(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y, 0));
                if (Physics.Raycast(ray, out RaycastHit hit, 1000))
                {
                    if (hit.collider.name != "ball" && hit.collider.name != "thrown")
                    {
                        PauseMenu(hit.collider.name);
                    }
                }
            }
        }
        else if (platform == "desktop")
        {
            // On desktop, mouseLastPosition is set only here at press, so the drop test on release
            // compares against the press point.
            if (Input.GetMouseButtonDown(i))
            {
                PickBall(i);
                mouseLastPosition = Input.mousePosition;
                mouseFirstPosition = Input.mousePosition;
            }
            if (Input.GetMouseButton(i))
            {
                // Desktop drag speed is the squared distance of the pointer from the screen origin
                // over the screen height. It is overwritten at launch.
                speed = Input.mousePosition.sqrMagnitude / Screen.height;
                BallMove(i);
            }
            if (Input.GetMouseButtonUp(i))
            {
                // A release not more than 1 pixel above the press point, after truncation, counts
                // as a drop.
                if ((int)(Input.mousePosition.y - mouseLastPosition.y) <= 1 && balls[i] != null)
                {
                    if (pickTimeHasPassed)
                    {
                        currentBallForDropAfterTime = balls[i].gameObject;
                        currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().WakeUp();
                        currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().useGravity = true;
                        currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = false;

                        currentBallForDropAfterTime = null;

                        someBallIsPicked = false;
                    }
                }
                //===========
                if (balls[i] != null)
                {
                    if (levelTimeIsUp)
                    {
                        balls[i].gameObject.GetComponent<Ball>().ShootedInTimer = true;
                    }
                    else
                    {
                        balls[i].gameObject.GetComponent<Ball>().ShootedInTimer = false;
                    }
                    balls[i].gameObject.GetComponent<Ball>().Thrown = true;
                    BallShoot(
                        balls[i].gameObject,
                        new Vector2(Input.mousePosition.x, Input.mousePosition.y),
                        speed,
                        i
                        );

                }
                // Clears this input's positions. On desktop the y of lastPositionsArray is never
                // set, so BallShoot measures y from 0.
                firstPositionsArray[i] = Vector2.zero;
                lastPositionsArray[i] = Vector2.zero;
                BallNull();
                balls[i] = null;
                if (Input.GetMouseButtonUp(i))
                {
                    ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                    if (Physics.Raycast(ray, out RaycastHit hit, 1000))
                    {
                        if (hit.collider.name != "ball")
                        {
                            PauseMenu(hit.collider.name);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raycasts from the input point and, if it hits a ball that can be picked, freezes it and
    /// starts pulling it to the hold point.
    /// </summary>
    void PickBall(int i)
    {
        if (gameIsFinished)
        {
            return;
        }
        if (platform == "phone")
        {
            ray = Camera.main.ScreenPointToRay(new Vector3(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y, 0));
        }
        if (platform == "desktop")
        {
            ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        }
        if (Physics.Raycast(ray, out RaycastHit hit, 1000))
        {
            // Spawned balls are named "ball". The name "thrown" is also accepted, for balls
            // renamed elsewhere.
            if (hit.collider.name == "ball" || hit.collider.name == "thrown")
            {
                balls[i] = hit.collider.gameObject;
                // The slot is filled before the CanPickUp check, so a ball that cannot be picked
                // stays in the slot. On release BallShoot returns early for it.
                if (!balls[i].GetComponent<Ball>().CanPickUp)
                {
                    return;
                }
                balls[i].gameObject.GetComponent<Ball>().Id = i;
                balls[i].gameObject.GetComponent<Ball>().HitToBank = false;
                someBallIsPicked = true;
                pickTimeHasPassed = false;
                if (balls[i] != null)
                {
                    // The held ball becomes a trigger, sleeps and loses gravity, so it floats
                    // where it is dragged without pushing other balls.
                    balls[i].GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = true;

                    balls[i].GetComponent<Rigidbody>().Sleep();
                    balls[i].GetComponent<Rigidbody>().useGravity = false;

                    balls[i].GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = true;
                    // First step toward the hold point, using the same target and lerp factor as
                    // BallMove.
                    balls[i].transform.position = Vector3.Lerp(
                        balls[i].transform.position,
                        new Vector3(ray.direction.x * distance / 2f, ground - 7, distance - ballPickDepth),
                        Time.deltaTime * gameSpeed * followTime
                        );

                    balls[i].GetComponent<Ball>().Picked = true;

                    // gotManyBalls is true while two or more picks have not yet been launched.
                    pickedBallsCount++;
                    if (pickedBallsCount >= 2)
                    {
                        gotManyBalls = true;
                    }
                    else
                    {
                        gotManyBalls = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grows or shrinks the ball's collider radius by ballResizerDelta. Capsules are divided back
    /// on shrink, and spheres restore the radius saved on grow, for example 0.5 → 0.85 → 0.5.
    /// </summary>
    void resizeBallCollider(GameObject ball, bool grow)
    {
        if (extraBallScaleSize != 0)
        {
            var collider = ball.GetComponent<Rigidbody>().GetComponent<CapsuleCollider>();
            // This throws if the ball's collider is another type; the same happens with
            // SphereCollider below.
            collider.radius = grow ? collider.radius * ballResizerDelta : collider.radius / ballResizerDelta;
        }
        else
        {
            var collider = ball.GetComponent<Rigidbody>().GetComponent<SphereCollider>();
            if (grow)
            {
                ball.GetComponent<Ball>().PrevColliderRadius = collider.radius;
                collider.radius *= ballResizerDelta;
            }
            else
            {
                collider.radius = ball.GetComponent<Ball>().PrevColliderRadius;
            }
        }
    }

    /// <summary>
    /// Moves the held ball toward the hold point while the input stays below the drag limit, and
    /// records the input's x for the throw direction.
    /// </summary>
    void BallMove(int i)
    {
        // Needs both a ball in this slot and the shared picked flag. A drop in place clears the
        // flag, so later moves of any input stop moving balls.
        if ((balls[i] != null) && (someBallIsPicked))
        {
            balls[i].GetComponent<Rigidbody>().Sleep();
            balls[i].GetComponent<Rigidbody>().useGravity = false;

            float dragHeight = 0.0f;

            if (platform == "phone")
            {
                ray = Camera.main.ScreenPointToRay(new Vector3(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y, 0));
                // On phone, dragging 130 pixels or more above the first touch stops the ball from
                // following the finger. On desktop dragHeight stays 0, so the ball always follows.
                dragHeight = Input.GetTouch(i).position.y - firstPositionsArray[i].y;
            }
            if (platform == "desktop")
            {
                ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            }

            if (Physics.Raycast(ray, out RaycastHit hit, 1000))
            {
                if (hit.collider.name == "ball" || hit.collider.name == "thrown")
                {
                    // On phone, a drag 130 pixels or more above the touch-down point leaves the
                    // ball where it is. The release then measures from the last recorded x.
                    if (dragHeight < shootConstY)
                    {
                        // Exponential approach: each frame covers Time.deltaTime * gameSpeed *
                        // followTime of the remaining gap toward the hold point.
                        balls[i].transform.position = Vector3.Lerp(
                            balls[i].transform.position,
                            new Vector3(ray.direction.x * distance / 2f,
                            ground - 7,
                            distance - ballPickDepth),
                            Time.deltaTime * gameSpeed * followTime);

                        // Only x is recorded: from touch i on phone, from the mouse on desktop.
                        lastPositionsArray[i].x = platform == "phone" ? Input.GetTouch(i).position.x : Input.mousePosition.x;


                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops the ball stored for dropping after time, restores its physics and sets
    /// pickTimeHasPassed so later releases may drop in place.
    /// </summary>
    void BallPickIdle()
    {
        if (someBallIsPicked)
        {
            if (currentBallForDropAfterTime != null)
            {
                someBallIsPicked = false;
                currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().WakeUp();
                currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().useGravity = true;
                currentBallForDropAfterTime.gameObject.GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = false;
                currentBallForDropAfterTime = null;
                pickTimeHasPassed = true;
            }
        }
    }

    /// <summary>
    /// Wakes every tagged ball and restores its gravity and solid collider. The tag search runs
    /// again for each access.
    /// </summary>
    void BallNull()
    {
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("ball").Length; i++)
        {
            GameObject.FindGameObjectsWithTag("ball")[i].GetComponent<Rigidbody>().WakeUp();
            GameObject.FindGameObjectsWithTag("ball")[i].GetComponent<Rigidbody>().useGravity = true;
            GameObject.FindGameObjectsWithTag("ball")[i].GetComponent<Rigidbody>().GetComponent<Collider>().isTrigger = false;
        }
    }

    /// <summary>
    /// Launches a released ball with a velocity built from the release point and the throw
    /// direction.
    /// </summary>
    void BallShoot(GameObject ball, Vector2 dir, float acc, int i)
    {
        // A ball that cannot be picked is not launched, and the held-ball count stays unchanged
        // for it.
        if (!ball.GetComponent<Ball>().CanPickUp)
        {
            return;
        }
        // Launch speed depends only on the release height: halfway up the screen gives 0.5 * 145 =
        // 72.5, and the top gives 145, capped at 90.
        speed = (dir.y) / Screen.height * 145f;
        if (speed > 90) { speed = 90; }
        // Direction is the release point minus this input's last position. On phone, y of that
        // position is the touch-down y and x is the last recorded drag x.
        Vector3 direction = dir - lastPositionsArray[i];
        // With one finger the sideways part is divided by 3. For example (60, 600) becomes (20,
        // 600), which normalizes to about (0.033, 0.999).
        if (Input.touchCount == 1)
        {
            if (Mathf.Abs(direction.x) > 0.1f)
            {
                direction = new Vector3(direction.x / 3.0f, direction.y, direction.z);
            }
        }

        // A zero direction normalizes to zero in Unity, so the ball then gets only the forward
        // speed.
        direction = Vector3.Normalize(direction);

        float speedX = speed * direction.x;
        float speedY = speed * direction.y;
        // Forward speed is fixed at 32, so speed only shapes height and sideways motion. The
        // example above at speed 72.5 gives about (2.4, 72.4, 32).
        float speedZ = 32;


        Vector3 speedVector = new Vector3(speedX, speedY, speedZ);
        ball.GetComponent<Rigidbody>().velocity = speedVector;
        ball.GetComponent<Rigidbody>().WakeUp();
        ball.GetComponent<Rigidbody>().useGravity = true;
        // The ball stays a trigger for 0.2 scaled seconds after launch so it can leave the pile
        // without hitting other balls. EnableCollision then makes it solid.
        ball.GetComponent<Collider>().isTrigger = true;
        PlaySound("shoot", ball, 1f);

        StartCoroutine(EnableCollision(ball.GetComponent<Collider>()));

        ball.GetComponent<Ball>().Picked = false;

        // Balances the increment made in PickBall.
        pickedBallsCount--;
    }

    /// <summary>
    /// Turns the launched ball solid again after 0.2 seconds of scaled time.
    /// </summary>
    IEnumerator EnableCollision(Collider ball)
    {
        yield return new WaitForSeconds(0.2f);
        ball.GetComponent<Collider>().isTrigger = false;
    }

    private void Gravity()
    {
    }
}
