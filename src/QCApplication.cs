using UnityEngine;
using com.branevia.ballistic.notification.model;
using com.branevia.platform;
using com.branevia.platform.rapi;
using System.IO.Compression;
using Branevia.Ballistic.Presentation.Marketing;
using Branevia.Ballistic.Party;

/// <summary>
/// Singleton that owns the game-wide controllers; Awake destroys any second copy, so only the first
/// instance survives a scene reload.
/// </summary>
public class QCApplication : MonoBehaviour
{
    static QCApplication m_instance = null;

    public static bool GameHasFocus = false;
    /// <summary>
    /// Static so the logged-in state outlives the component; a replacement instance after a scene
    /// load reattaches listeners at once instead of waiting for a new connection.
    /// </summary>
    static bool userLoggedIn = false;
    /// <summary>
    /// Returns false if it's not logged in the game.
    /// </summary>
    public bool UserLoggedIn
    {
        get
        {
            return userLoggedIn;
        }
    }

    /// <summary>
    /// Property used for the Application singleton class
    /// </summary>
    public static bool IsValidInstance { get { return m_instance != null; } }

    /// <summary>
    /// Property used for the Application singleton class
    /// </summary>
    public static QCApplication Instance
    {
        get
        {
            // Lazy lookup or creation; ComponentFactory.Get with null parent and the default
            // create flag builds a new root object if none exists in the scene.
            if (m_instance == null)
            {
                m_instance = ComponentFactory<QCApplication>.Get(null);
            }
            // Every access ensures a SocialController sits on the same game object, so callers can
            // rely on it even when the instance was created lazily here.
            if (m_instance.GetComponent<SocialController>() == null)
            {
                m_instance.gameObject.AddComponent<SocialController>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Property that returns the AFK controller
    /// </summary>
    public AFKController AFK
    {
        get
        {
            return m_afkController;
        }
    }

    /// <summary>
    /// Property that returns the UI
    /// </summary>
    public BallisticUI UI
    {
        get { return m_ui; }
    }

    /// <summary>
    /// Property that returns the main menu controller
    /// </summary>
    public UIMenuController MainMenu
    {
        get { return m_mainMenu; }
    }

    /// <summary>
    /// Property that retruns the GameScreens controller
    /// </summary>
    public GameScreensController GameScreens
    {
        get { return m_gameScreens; }
    }

    /// <summary>
    /// Property that returns the matchamking controller
    /// </summary>
    public MatchmakingController Matchmaking
    {
        get { return m_matchmaking; }
    }

    /// <summary>
    /// Property that returns the error handler
    /// </summary>
    public ErrorHandler Error
    {
        get { return m_errorHandler; }
    }

    /// <summary>
    /// Property that returns the ScoreBoard controller
    /// </summary>
    public ScoreBoardUpdater ScoreTableUpdater
    {
        get { return m_scoreBoardUpdater; }
    }

    /// <summary>
    /// Property that returns the options controller
    /// </summary>
    public OptionController Options
    {
        get { return m_options; }
    }

    public RegionController Region
    {
        get;
        private set;
    }

    public OnBoardingController OnBoarding
    {
        get;
        private set;
    }

    public RentalTimeCheckUtil RentalUpdater
    {
        get;
        private set;
    }

    public MarketingController Marketing
    {
        get;
        private set;
    }


    // Awake is called when the component is being initialized
    void Awake()
    {
        // The singleton establishment
        if (m_instance != null && m_instance != this)
        {
            // A duplicate arriving with a newly loaded scene destroys its whole game object and
            // returns before touching any shared state.
            Destroy(gameObject);
            return;
        }
        else
        {
            m_instance = this;
        }

        // Listener resets run before Start reattaches them, so handlers bound to objects from the
        // previous scene are dropped first.
        OptionControls.ClearEvent();
        m_hasInitializedAFK = false;

        m_ui = ComponentFactory<BallisticUI>.Get(transform, true);

        m_options = ComponentFactory<OptionController>.Get(transform, true);

        OnBoarding = ComponentFactory<OnBoardingController>.Get(transform, true);

        Marketing = ComponentFactory<MarketingController>.Get(transform);

        PlatformManager.Instance.ResetListeners();

        Singleton<PartyServices>.Instance.ResetListeners();

        {
            // These managers may not exist yet on the first load, hence the null checks;
            // PartyServices is reached through Singleton and is not checked.
            if (RelationshipManager.Instance != null)
                RelationshipManager.Instance.ResetListeners();

            if (NotificationController.Instance != null)
                NotificationController.Instance.ResetListeners();

            if (XmppController.Instance != null)
                XmppController.Instance.ResetListeners();
        }
    }

    void OnApplicationFocus(bool p_focus)
    {
        GameHasFocus = p_focus;
    }

    // Use this for initialization
    void Start()
    {
        // Listeners are reattached before the generic controllers are created.
        ReattachListeners();

        InitializeGenericControllers();
    }

    void InitializeGenericControllers()
    {
        Region = ComponentFactory<RegionController>.Get(transform);

        m_matchmaking = ComponentFactory<MatchmakingController>.Get(transform);
        m_errorHandler = ComponentFactory<ErrorHandler>.Get(transform);
    }

    /// <summary>
    /// Reattaches the social and party listeners
    /// </summary>
    void ReattachListeners()
    {
        // In offline mode no server listeners are attached at all.
        if (LocalCharacter.OFFLINE_MODE)
        {
            return;
        }

        // Already logged in: reattach now. Otherwise wait for onConnectedToServer, which sets the
        // flag and calls back here.
        if (userLoggedIn)
        {
            if (RelationshipManager.Instance != null)
                RelationshipManager.Instance.ReattachListeners();

            if (NotificationController.Instance != null)
                NotificationController.Instance.ReattachListeners();

            if (XmppController.Instance != null)
                XmppController.Instance.ReattachListeners();

            Singleton<PartyServices>.Instance.ReattachListeners();
        }
        else
        {
            // Wait for the connection to the game server.
            NetworkManager.networkManager.serverController.onConnectedToServer += this.ConnectedToServer;
        }
    }

    void UpdateWallet()
    {
        PlatformManager.Instance.UpdateWalletInfo();
    }

    /// <summary>
    /// Requests the paywall to open.
    /// </summary>
    void RequestPaywall()
    {
        PlatformManager.Instance.OpenPayWall(false);
    }

    void ConnectedToServer(ConnectToServerEvent connectToServerEvent)
    {
        // Set before the recursive call so that ReattachListeners takes the logged-in branch
        // instead of subscribing again.
        userLoggedIn = true;
        ReattachListeners();
    }

    /// <summary>
    /// Aux to prepare the screen on the main menu that is about to show.
    /// </summary>
    public void InitializeMainMenuScreen()
    {
        // Any queued matchmaking request is cleared before the menu screen is built.
        QCApplication.Instance.Matchmaking.ClearQueue();
        UI.InitializeMenuScreen();
        RentalUpdater = ComponentFactory<RentalTimeCheckUtil>.Get(transform, true);
        m_mainMenu = ComponentFactory<UIMenuController>.Get(transform, true);
    }

    /// <summary>
    /// Aux to prepare the screen on the map loading that is about to show.
    /// </summary>
    public void InitializeMapLoadingScreen()
    {
        UI.InitializeMapLoadingScreen();
    }

    /// <summary>
    /// Aux to prepare the screen in game
    /// </summary>
    public void InitializeGameScreen()
    {
        m_scoreBoardUpdater = ComponentFactory<ScoreBoardUpdater>.Get(transform);
        UI.InitializeGameScreen();
        m_gameScreens = ComponentFactory<GameScreensController>.Get(transform);

        // Forces the next StartAFKCheck to create a fresh AFK controller for the new match.
        m_hasInitializedAFK = false;      
    }

    private AFKController m_afkController;
    private BallisticUI m_ui;
    private UIMenuController m_mainMenu;
    private GameScreensController m_gameScreens;
    private MatchmakingController m_matchmaking;
    private ErrorHandler m_errorHandler;
    private ScoreBoardUpdater m_scoreBoardUpdater;
    private OptionController m_options;

    private bool m_hasInitializedAFK = false;

    /// <summary>
    /// The first call creates the controller; later calls only reset its timer until EndAFKCheck
    /// clears the flag.
    /// </summary>
    public void StartAFKCheck()
    {
        if (m_afkController != null)
        {
            m_afkController.ResetTimer();
        }
        if (!m_hasInitializedAFK)
        {
            m_hasInitializedAFK = true;
            m_afkController = ComponentFactory<AFKController>.Get(transform);
        }
    }

    public void EndAFKCheck()
    {
        // The flag is cleared even when no controller exists, so the next StartAFKCheck always
        // recreates one.
        m_hasInitializedAFK = false;
        if (m_afkController != null)
        {
            Destroy(m_afkController.gameObject);
        }
    }

    public void InitializeEndMatchScreen()
    {
        m_scoreBoardUpdater = ComponentFactory<ScoreBoardUpdater>.Get(transform);
        RentalUpdater = ComponentFactory<RentalTimeCheckUtil>.Get(transform, true);
        UI.InitializeEndMatchScreen();
    }

    void OnDestroy()
    {
        // Only the registered instance clears the static, so a destroyed duplicate cannot null out
        // the live singleton.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
