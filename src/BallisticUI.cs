using UnityEngine;
using Branevia.Ballistic.Presentation.Controller;
 
/// <summary>
/// Core element of the legacy GUI (Graphical User Interface).  
/// Holds the screen controllers retrieved through ComponentFactory for each scene.
/// 
/// <see cref="ComponentFactory"/>
/// <see cref="BallisticUI.ViewPath"/>
/// </summary>

public partial class BallisticUI : MonoBehaviour
{
	#region View path references (NGUI relative path)
	
	/// <summary>
	/// NGUI object names and relative paths used to look up screens. Some constants share a value
	/// (MapQueueView and CustomMapQueueView, PlayerStats and PlayerInformationView), so changing
	/// one string affects both lookups.
	/// </summary>
	public class ViewPath
	{
		public const string CustomGameMenu = "_menu_custom_game";
		
		public const string MainMenu = "_menu_main";
		public const string OptionsMenu = "_menu_options";
		
		public const string ArmyView = "army";
		public const string ArsenalView = "overview_arsenal";
		public const string LoadoutsView = "overview_skills";
		public const string SkillsPreviewScreen = "preview_skills";
		public const string KeyBindingsView = "controls";
		public const string KeyBindingsModal = "poup_up_controls";
		public const string DealOfTheWeekView = "deal_of_the_week";
		public const string CustomMapView = "maps_and_modes";
		public const string MapQueueView = "maps_queue";
		public const string PlayerStats = "player_stats";
		
		public const string ChatView = "notifications/notifications/screens/chat";
		public const string DailyChallengesView = "notifications/notifications/screens/daily_challenges";
		public const string FriendsView = "notifications/notifications/screens/friends";
		public const string NewsView = "notifications/notifications/screens/news";
		public const string PlayerInformationView = "player_stats";
		
		public const string SettingsView = "settings";
		public const string GraphicsView = "graphics";
		
		public const string TopBar = "top_bar";
		public const string UtilityBar = "utility_bar";
		public const string NotificationsView = "notifications";
		
		public const string EndView = "end";
		public const string SpawnView = "soldier";
		public const string CustomMapQueueView = "maps_queue";
		
		public const string HeroOverviewView = "overview";
		public const string HeroOverviewMenu = "_menu_class";
		public const string Soldier3dView = "soldier_3d";
		
		public const string HudChat = "_hud_chat";
		
		public const string IngameChat = "chat_ingame";
		public const string EndGameChat = "endgame_chat";
		
		public const string BriefingView = "briefing";
		public const string ScoreboardView = "scoreboards";
		public const string EndBoardScoreboardView = "endboard_scoreboards";
		public const string EndGameScoreboardView = "endgame_scoreboards";
		public const string StatisticsView = "statistics";
		
		public const string SimplifiedSpawnView = "respawn";
		
		public const string MenuMatchResults = "_menu_match_results";
		public const string MenuBriefingView = "_menu_briefing";
		public const string EndGameRewardsView = "rewards";
		
		public const string Equipment = "soldier/soldier/soldier_properties/equipment";
		public const string SimplifiedEquipment = "respawn/respawn/soldier_properties/equipment";
		
		public const string MapLoadingView = "loading_match";
		
		public const string GameLoadingView = "loading_hub";
	
		public const string EndBoardRewards = "endboard_rewards";

		
		#region HUD
		
		public const string PlayerHUDView = "_hud_player";
		
		public const string NotificationsHUDView = "_hud_notifications";
		
		public const string StreamingAssetsView = "_assets_load";
		
		public const string CPModeHUDView = "_hud_capture_point";
		
		public const string ServerMessageHUDView = "_hud_server_message";
		
		public const string SkillNotificationsView = "_hud_skill_feedback";
		
		public const string MinimapHUDView = "_hud_minimap";
		
		public const string GameWorldHUDView = "_hud_3dworld_feedback";
		
		public const string KillCam = "killcam";
		
		public const string ActionFeedbackHUDView = "_hud_action_feedback";
		
		public const string CrosshairFeedback = "_hud_crosshair";
		
		public const string Weapon3dView = "weapon_3d";

		public const string DynamicPromotion = "_deal";
		
		public const string VoteKick = "vote_kick";

		public const string VoteKickHUD = "_hud_vote_kick";
		#endregion
		
		public const string RatingLeaderboardView = "notifications/notifications/screens/leaderboards";
		public const string ShopView = "shop";
		public const string DetailedWeaponView = "weapon_purchase";
		public const string CareerStatsView = "career_stats";
		public const string ClassStatsView = "class_stats";
		public const string EndLockboxesView = "endboard_lockboxes";
		public const string LockboxView = "notifications/notifications/screens/lockboxes";
		public const string LockboxPopupView = "_poupup_lockboxes";
		public const string SkinView = "class_skins";
		public const string SpecialOffersView = "special_offers_menu_main";
		public const string EndgameSpecialOffersView = "rewards/rewards_new/special_offers";
		public const string LoginView = "loading_check";
		public const string PartyChatView = "_poupup_invite_friends/_chat_view";
	}
	
	#endregion
	
	#region Internal properties / members
	
	/// <summary>
	/// Gets the root transform under the NGUI UIRoot to be used for call in/out transform rotation and scales
	/// </summary>
	/// <value>The call in out root.</value>
	public Transform CallInOutRoot
	{   
		get
		{
			// Created lazily on first access and cached, so every caller shares one "CallIn"
			// object under the NGUI root.
			if(m_callInOutRoot == null)
			{
				// Initialize it
				GameObject goCallInOut = new GameObject("CallIn");
				m_callInOutRoot = goCallInOut.transform;
				
				// The parent is assigned before the local values because reparenting keeps the
				// world pose. The local reset then places the root at the parent's origin with
				// identity rotation and unit scale.
				m_callInOutRoot.parent = BallisticScreenController.Root.transform;
				m_callInOutRoot.localPosition = Vector3.zero;
				m_callInOutRoot.localRotation = Quaternion.identity;
				m_callInOutRoot.localScale = Vector3.one;
			}
			
			return m_callInOutRoot;
		}
	}
	
	/// <summary>
	/// OnBoarding tour GUI elements
	/// </summary>
	/// <value>The on boarding.</value>
	public OnBoardingUI OnBoarding
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The map loading screen controller
	/// </summary>
	/// <value>The map loading.</value>
	public MapLoadingController MapLoading
	{
		get;
		private set;
	}	
	
	/// <summary>
	/// The game loading screen controller
	/// </summary>
	/// <value>The game loading.</value>
	public GameLoadingController GameLoading
	{
		get;
		private set;
	}
	
	public NotificationsScreenController Notifications
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The deals screen controller.
	/// </summary>
	/// <value>The deals.</value>
	public DealsScreenController Deals
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Application main menu.
	/// </summary>
	/// <value>The main menu.</value>
	public MainMenuScreenController MainMenu
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The player information screen
	/// </summary>
	/// <value>The player information.</value>
	public PlayerInformationScreenController PlayerInformation
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The utility bar at the top right of the screen
	/// </summary>
	/// <value>The utility bar.</value>
	public UtilityBarController UtilityBar
	{
		get;
		private set;
	}
	/// <summary>
	/// The wallet info of the Player
	/// </summary>
	/// <value>The Wallet Info header bar</value>
	public WalletInformationBarController WalletInformation
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The spawn screen
	/// </summary>
	/// <value>The spawn screen controller.</value>
	public SpawnScreenController Spawn
	{
		get;
		private set;
	}
	
	/// <summary>
	/// This menu is normally used to join custom games and create battlefields to play with other people
	/// </summary>
	/// <value>The custom game.</value>
	public CustomMapController CustomGame
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Health, armor and weapon selection menu
	/// </summary>
	/// <value>The loadout.</value>
	public LoadoutScreenController Loadout
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Show all available skill progress on the menu. It is used to select the pointstreaks and perks at the start of a match
	/// </summary>
	/// <value>The skills preview.</value>
	public SkillsPreviewController SkillsPreview
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Key Bindings menu
	/// </summary>
	/// <value>The key bindings.</value>
	public ControlsController KeyBindings
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The in-game chat popup
	/// </summary>
	/// <value>The chat application.</value>
	public ChatController InGameChat 
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Use the small chat on the left of the screen
	/// </summary>
	/// <value>Game chat.</value>
	public HudChatController GameHudChat
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The briefing screen.
	/// </summary>
	/// <value>The briefing.</value>
	public BriefingController Briefing
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The settings screen
	/// </summary>
	/// <value>The settings.</value>
	public SettingsController Settings
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The graphics settings screen
	/// </summary>
	/// <value>The graphics.</value>
	public GraphicsController Graphic
	{
		get;
		private set;
	}
	
	public ArsenalScreenController Arsenal
	{
		get;
		private set;
	}
	
	public ArmyScreenController Army
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The score board that is shown after the match ends
	/// </summary>
	/// <value>The end scores.</value>
	public EndGameScoreBoardController EndScores
	{
		get;
		private set;
	}
	
	public OverviewScreenController HeroOverview
	{
		get;
		private set;
	}
	
	public Soldier3dController Hero3d
	{
		get;
		private set;
	}
	
	public Weapon3dController Weapon3d
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Modal popup container
	/// </summary>
	/// <value>The modal.</value>
	public BallisticModal Modal
	{
		get;
		private set;
	}
	
	public ScoreboardScreenController Scores
	{
		get;
		private set;
	}
	
	public StatisticsController Statistics
	{
		get;
		private set;
	}
	
	public MenuMatchResultsController MenuMatchResults
	{
		get;
		private set;
	}
	
	public EndGameRewardsController EndGameRewards
	{
		get;
		private set;
	}
	
	public EndBoardRewardsController EndGameCardRewards
	{
		get;
		private set;
	}
	
	public ChatScreenController GameChat
	{
		get;
		private set;
	}
	
	public PlayerHUDController PlayerHUD
	{
		get;
		private set;
	}
	
	public CPModeHUDController CPModeHUD
	{
		get;
		private set;
	}
	
	public MinimapHUDController MinimapHUD
	{
		get;
		private set;
	}
	
	public GameWorldHUDController GameWorldHUD
	{
		get;
		private set;
	}
	
	public ActionFeedbackHUDController ActionFeedbackHUD
	{
		get;
		private set;
	}
	
	public NotificationsHUDController NotificationsHUD
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Loading UI for streamed assets
	/// </summary>
	/// <value>The streaming assets.</value>
	public StreamingAssetsController StreamingAssets
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Skill feedback notifications on the HUD
	/// </summary>
	/// <value>The skill notifications.</value>
	public SkillNotificationsController SkillNotifications
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Camera controler for killings
	/// </summary>
	/// <value>The kill cam.</value>
	public KillCamController KillCam
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The options menu
	/// </summary>
	/// <value>The options menu.</value>
	public OptionsMenuController OptionsMenu
	{
		get;
		private set;
	}
	
	/// <summary>
	/// A central crosshair that gives various feedback
	/// </summary>
	/// <value>The crosshair.</value>
	public HUDCrosshairController Crosshair
	{
		get;
		private set;
	}

	/// <summary>
	/// Message Bar controller
	/// </summary>
	/// <value>The server message HUD.</value>
	public ServerMessageHUDController MessageHUDController
	{
		get;
		private set;
	}
	
	/// <summary>
	/// The rating leaderboard screen
	/// </summary>
	public RatingLeaderboardScreenController RatingLeaderboard
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Contains voteKick view
	/// </summary>
	public VoteKickController VoteKick
	{
		get;
		private set;
	}
	
	
	/// <summary>
	/// The shop screen
	/// </summary>
	public ShopScreenController Shop
	{
		get;
		private set;
	}

	public DetailedWeaponController DetailedWeapon
	{
		get;
		private set;
	}
	
	public CareerStatsController CareerStats
	{
		get;
		private set;
	}
	
	public EndLockboxesController EndgameLockboxes
	{
		get;
		private set;
	}
	
	public LockboxScreenController LockboxView
	{
		get;
		private set;
	}
	
	public LockboxPopupController LockboxPopup
	{
		get;
		private set;
	}
	
	public SkinScreenController SkinScreen
	{
		get;
		private set;
	}
	
	public SpecialOffersController SpecialOffers
	{
		get;
		private set;
	}
	
	public AddFriendModalController AddFriend
	{
		get;
		private set;
	}
	
	public LoginScreenController LoginScreen
	{
		get
		{
			return m_loginScreenController;
		}
	}
	
	public PartyChatController PartyChat
	{
		get;
		private set;
	}


	private Transform m_callInOutRoot 				= null;
	private NGUIListBasedAnimation m_blurController = null;
	private LoginScreenController m_loginScreenController;
	
	private int m_lastComputedFrame;
	private bool m_anyScreenVisible					= false;
	
	public bool BlurColliderActive
	{
		get
		{
			// The lookup runs only while nothing is cached. If "_BlurController" is missing, this
			// returns false and searches the scene again on the next call.
			if(m_blurController == null)
			{
				GameObject go = GameObject.Find("_BlurController");
				
				if(go == null)
					return false;
				
				m_blurController = go.GetComponent<NGUIListBasedAnimation>();
				
				if(m_blurController == null)
				{
					Debug.LogWarning("Blur collider: NGUIListBasedAnimation not found!");
					return false;
				}
			}
			
			return m_blurController.State;
		}
	}
	
	public bool AnyScreenVisible
	{
		get
		{
			// Computed at most once per frame, so repeated reads within one frame share a single
			// result. m_lastComputedFrame starts at 0, so the first read on any later frame
			// triggers a refresh.
			if(m_lastComputedFrame < Time.frameCount)
			{
				m_lastComputedFrame = Time.frameCount;
				
				// Each check guards against null because each Initialize method fills only its own
				// scene's subset. Properties not assigned by the current Initialize call keep
				// whatever value they held before.
				m_anyScreenVisible =  	(Notifications != null && Notifications.IsVisible)
										|| (Deals != null && Deals.IsVisible)
										|| (MainMenu != null && MainMenu.IsVisible)
										|| (PlayerInformation != null && PlayerInformation.IsVisible)
										|| (UtilityBar != null && UtilityBar.IsVisible)
										|| (WalletInformation != null && WalletInformation.IsVisible)
										|| (Spawn != null && Spawn.IsVisible)
										|| (CustomGame != null && CustomGame.IsVisible)
										|| (Loadout != null && Loadout.IsVisible)
										|| (Modal != null && Modal.AnyModalVisible)
										|| (KeyBindings != null && KeyBindings.IsVisible)
										|| (Settings != null && Settings.IsVisible)
										|| (Graphic != null && Graphic.IsVisible)
										|| (Army != null && Army.IsVisible)
										|| (Briefing != null && Briefing.IsVisible)
										|| (HeroOverview != null && HeroOverview.IsVisible)
										|| (Statistics != null && Statistics.IsVisible)
										|| (EndScores != null && EndScores.IsVisible)
										|| (VoteKick != null && VoteKick.IsVisible)									
										|| (SkinScreen != null && SkinScreen.IsVisible)
										|| (SpecialOffers != null && SpecialOffers.IsVisible);
			}				
						
			return m_anyScreenVisible;
		}
	}
	
	/// <summary>
	/// Whether the end game scene is loaded outside of a game scene.
	/// </summary>
	/// <value><c>true</c> on the end game scene; otherwise <c>false</c>.</value>
	public bool IsEndGame
	{
		get
		{
			// This holds only when the last Initialize call was not InitializeGameScreen and the
			// loaded scene name matches exactly.
			return (m_isGameScene == false && Application.loadedLevelName == "3_end_game");
		}
	}
	
	bool m_isGameScene = false;
	#endregion	
	
	#region Initialization methods


    /// <summary>
    /// Initializes the menu screen with the pooled components.
    /// </summary>
    public void InitializeMenuScreen()
    {
        // Cleared first, so Update frees the cursor in the menu unless LocalCharacter.OFFLINE_MODE
        // is set.
        m_isGameScene = false;
		
        // Modal and OnBoarding are fetched first and each gets its menu-specific initializer. The
        // other Initialize methods pair them with their own scene variant.
        Modal = ComponentFactory<BallisticModal>.Get(transform);
		Modal.InitializeMenuModal();

		OnBoarding = ComponentFactory<OnBoardingUI>.Get(transform);
		OnBoarding.InitializeMenu();
		
		Notifications = ComponentFactory<NotificationsScreenController>.Get(transform);
		Deals = ComponentFactory<DealsScreenController>.Get(transform);
		MainMenu = ComponentFactory<MainMenuScreenController>.Get(transform);
		PlayerInformation = ComponentFactory<PlayerInformationScreenController>.Get(transform);
		UtilityBar = ComponentFactory<UtilityBarController>.Get(transform);
		WalletInformation = ComponentFactory<WalletInformationBarController>.Get(transform);
		CustomGame = ComponentFactory<CustomMapController>.Get(transform);
		Loadout = ComponentFactory<LoadoutScreenController>.Get(transform);
		SkillsPreview = ComponentFactory<SkillsPreviewController>.Get(transform);
		KeyBindings = ComponentFactory<ControlsController>.Get(transform);
		Settings = ComponentFactory<SettingsController>.Get(transform);
		Graphic = ComponentFactory<GraphicsController>.Get(transform);
		Army = ComponentFactory<ArmyScreenController>.Get(transform);
		Arsenal = ComponentFactory<ArsenalScreenController>.Get(transform);
		HeroOverview = ComponentFactory<OverviewScreenController>.Get(transform);
		Hero3d = ComponentFactory<Soldier3dController>.Get(transform);
		Weapon3d = ComponentFactory<Weapon3dController>.Get(transform);
		GameChat = ComponentFactory<ChatScreenController>.Get(transform);
		CareerStats = ComponentFactory<CareerStatsController>.Get(transform);
		
		RatingLeaderboard = ComponentFactory<RatingLeaderboardScreenController>.Get(transform);
		
		Shop = ComponentFactory<ShopScreenController>.Get(transform);
		DetailedWeapon = ComponentFactory<DetailedWeaponController>.Get(transform);
		
		LockboxView = ComponentFactory<LockboxScreenController>.Get(transform);
		LockboxPopup = ComponentFactory<LockboxPopupController>.Get(transform);
		
		SkinScreen = ComponentFactory<SkinScreenController>.Get(transform);
		SpecialOffers = ComponentFactory<SpecialOffersController> .Get(transform);
		
		PartyChat = ComponentFactory<PartyChatController>.Get(transform);
    }

    /// <summary>
    /// Initializes the game screen with the objects from the component pool.
    /// </summary>
    public void InitializeGameScreen()
    {
        // Only this initializer sets the game-scene flag, which lets Update lock the cursor
        // whenever no screen is visible.
        m_isGameScene = true;

		Modal = ComponentFactory<BallisticModal>.Get(transform);
		Modal.InitializeGameModal();
		
		OnBoarding = ComponentFactory<OnBoardingUI>.Get(transform);
		OnBoarding.InitializeGame();
		
		Spawn = ComponentFactory<SpawnScreenController>.Get(transform);
		InGameChat = ComponentFactory<ChatController>.Get(transform);
		GameHudChat = ComponentFactory<HudChatController>.Get(transform);
		UtilityBar = ComponentFactory<UtilityBarController>.Get(transform);
		KeyBindings = ComponentFactory<ControlsController>.Get(transform);
		Settings = ComponentFactory<SettingsController>.Get(transform);
		Graphic = ComponentFactory<GraphicsController>.Get(transform);
		Briefing = ComponentFactory<BriefingController>.Get(transform);
		Scores = ComponentFactory<ScoreboardScreenController>.Get(transform);
		MapLoading = ComponentFactory<MapLoadingController>.Get(transform);
		PlayerHUD = ComponentFactory<PlayerHUDController>.Get(transform);
		NotificationsHUD = ComponentFactory<NotificationsHUDController>.Get(transform);
		CPModeHUD = ComponentFactory<CPModeHUDController>.Get(transform);
		MinimapHUD = ComponentFactory<MinimapHUDController>.Get(transform);
		GameWorldHUD = ComponentFactory<GameWorldHUDController>.Get(transform);
		ActionFeedbackHUD = ComponentFactory<ActionFeedbackHUDController>.Get(transform);
		Crosshair = ComponentFactory<HUDCrosshairController>.Get(transform);
		EndScores = ComponentFactory<EndGameScoreBoardController>.Get(transform);
		StreamingAssets = ComponentFactory<StreamingAssetsController>.Get(transform);
		SkillNotifications = ComponentFactory<SkillNotificationsController>.Get(transform);
		KillCam = ComponentFactory<KillCamController>.Get(transform);
		MessageHUDController = ComponentFactory<ServerMessageHUDController>.Get(transform);
		VoteKick = ComponentFactory<VoteKickController>.Get(transform);
    }

    /// <summary>
    /// Initializes the game loading and login screens.
    /// </summary>
    public void InitializeGameLoadingScreen()
    {
        m_isGameScene = false;
		
		GameLoading = ComponentFactory<GameLoadingController>.Get(transform);	
		// Stored in a field rather than an auto-property, so LoginScreen exposes it read-only.
		m_loginScreenController = ComponentFactory<LoginScreenController>.Get(transform);
    }
	
	/// <summary>
	/// Initializes the map loading screen
	/// </summary>
	public void InitializeMapLoadingScreen()
	{
        m_isGameScene = false;
		
		MapLoading = ComponentFactory<MapLoadingController>.Get(transform);
		EndScores = ComponentFactory<EndGameScoreBoardController>.Get(transform);
		OnBoarding = ComponentFactory<OnBoardingUI>.Get(transform);
		OnBoarding.InitializeMapLoading();
	}
    
    /// <summary>
    /// Reuse the scoreboard scene for the end of game
    /// </summary>
    public void InitializeEndMatchScreen()
    {
        // The end-match scene reuses many menu controllers, but the cursor stays free here because
        // m_isGameScene is false.
        m_isGameScene = false;

		Modal = ComponentFactory<BallisticModal>.Get(transform);
		Modal.InitializeEndGameModal();
		
		OnBoarding = ComponentFactory<OnBoardingUI>.Get(transform);
		OnBoarding.InitializeEndMatch();
		
		GameHudChat = ComponentFactory<HudChatController>.Get(transform);
		KeyBindings = ComponentFactory<ControlsController>.Get(transform);
		Settings = ComponentFactory<SettingsController>.Get(transform);
		Graphic = ComponentFactory<GraphicsController>.Get(transform);
		Army = ComponentFactory<ArmyScreenController>.Get(transform);
		Arsenal = ComponentFactory<ArsenalScreenController>.Get(transform);
		HeroOverview = ComponentFactory<OverviewScreenController>.Get(transform);
		Hero3d = ComponentFactory<Soldier3dController>.Get(transform);
		SkillsPreview = ComponentFactory<SkillsPreviewController>.Get(transform);
		Loadout = ComponentFactory<LoadoutScreenController>.Get(transform);
		WalletInformation = ComponentFactory<WalletInformationBarController>.Get(transform);
		UtilityBar = ComponentFactory<UtilityBarController>.Get(transform);
		EndScores = ComponentFactory<EndGameScoreBoardController>.Get(transform);
		Statistics = ComponentFactory<StatisticsController>.Get(transform);
		MenuMatchResults = ComponentFactory<MenuMatchResultsController>.Get(transform);
		EndGameRewards = ComponentFactory<EndGameRewardsController>.Get(transform);
		EndGameCardRewards = ComponentFactory<EndBoardRewardsController>.Get(transform);
		Weapon3d = ComponentFactory<Weapon3dController>.Get(transform);
		RatingLeaderboard = ComponentFactory<RatingLeaderboardScreenController>.Get(transform);
		Shop = ComponentFactory<ShopScreenController>.Get(transform);
		DetailedWeapon = ComponentFactory<DetailedWeaponController>.Get(transform);
		EndgameLockboxes = ComponentFactory<EndLockboxesController>.Get(transform);
		LockboxPopup = ComponentFactory<LockboxPopupController>.Get(transform);
		SkinScreen = ComponentFactory<SkinScreenController>.Get(transform);
		SpecialOffers = ComponentFactory<SpecialOffersController>.Get(transform);
		PartyChat = ComponentFactory<PartyChatController>.Get(transform);
    }

    #endregion

    #region Core loop
    
	void Update ()
	{
		if(gameObject.activeInHierarchy)
		{
			// Update cursor control
			ControlMouseCursor((m_isGameScene || LocalCharacter.OFFLINE_MODE) && !AnyScreenVisible && (OnBoarding == null || !OnBoarding.AnyScreenVisible));
			
			// Written every frame, so the flag follows whichever chat currently has focus.
			// Controllers that the current scene did not fetch are null and count as unfocused.
			OptionControls.ChatHasFocus = (GameChat != null && GameChat.HasFocus) || (InGameChat != null && InGameChat.HasFocus) || (GameChat != null && GameChat.HasFocus) || (GameHudChat != null && GameHudChat.HasFocus);
		}
	}
	
	#endregion
	
	#region Private utils methods
	
	private void ControlMouseCursor(bool p_lockMouse)
	{
		// The two settings are always set as opposites: either the cursor is locked and hidden, or
		// it is free and shown.
		Screen.lockCursor = p_lockMouse;
		Screen.showCursor = !p_lockMouse;
	}
    
    #endregion
}
