using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AnimationOrTween;
using Branevia.Integration.Rumble.Data;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.StandIn;
using GameServer;
using UnityEngine;

/// <summary>
/// The menu as the program reaches it on a fresh profile: the launch (PlatformLaunch), a game server stand-in at the
/// launch data's address, the session's persistent objects (network manager and managers), the menu level and its UI
/// level (UIWork) with the menu's screens, modals and onboarding screens placed as the scene holds them (hidden, each
/// with call-in/out objects playing its animation), then QCApplication.InitializeMainMenuScreen as MapLoader calls it;
/// UIMenuController logs in and the home screen shows. PlayerPrefs live in a folder of their own for the session.
/// Dispose stops the server, deletes the session's PlayerPrefs folder and puts the run's back.
/// </summary>
internal sealed class MenuSession : IDisposable
{
	/// <summary>The menu UI root's name.</summary>
	public const string ROOT = "UI_Menu";

	/// <summary>The end-of-match UI root's name.</summary>
	public const string END_ROOT = "UI_EndGame";

	/// <summary>The UI root the views are being placed under.</summary>
	private static string m_root;

	private readonly string m_previousPrefsFolder;

	public EsGameServer Server { get; private set; }

	public RAPI LaunchData { get; private set; }

	private MenuSession()
	{
		m_previousPrefsFolder = Host.PrefsFolder;
		Host.PrefsFolder = Path.Combine(Path.GetTempPath(), "menu-session-prefs-" + Guid.NewGuid().ToString("N"));
		Host.Reset();
		ServerRegistry.Clear();
		SettingsContainer.Instance.ResetContainer();
		// A page load starts without a game being left or a new player's first match asked for (matchmaking's statics,
		// which another test may have left set).
		MatchmakingController.LeavingGame = false;
		MatchmakingController.m_onBoardingMatch = false;
		LaunchData = PlatformLaunch.Launch();
		Server = new EsGameServer();
		Server.Start(LaunchData.GameServer.GameServerHost, LaunchData.GameServer.GameServerPort);
	}

	/// <summary>
	/// Starts the session and steps until the login is done and the home screen shows (or fails the frame budget); the
	/// host may change the game server's data in p_adjust before the login.
	/// </summary>
	public static MenuSession LogIn(Action<EsGameServer> p_adjust = null)
	{
		MenuSession l_session = new MenuSession();
		if (p_adjust != null)
		{
			p_adjust(l_session.Server);
		}
		PlacePersistent();
		Host.RegisterScene("1_menu", BuildMenu);
		Host.RegisterScene("UIWork", BuildMenuUI);
		Application.LoadLevel("1_menu");
		Host.Step();
		Application.LoadLevelAdditive("UIWork");
		Host.Step();
		BallisticScreenController.Root = GameObject.Find(ROOT).GetComponent<UIRoot>();
		QCApplication.Instance.InitializeMainMenuScreen();
		if (!Host.StepUntil(() => QCApplication.Instance.UI.MainMenu.IsVisible, 300))
		{
			l_session.Dispose();
			throw new TimeoutException("the home screen did not show");
		}
		return l_session;
	}

	/// <summary>
	/// Goes to the end of a match as MapLoader.LoadEndGame does: the end level and its UI level (UIWork_endgame) with
	/// the end screens, modals and onboarding screens, their UI root the views' root, then
	/// QCApplication.InitializeEndMatchScreen.
	/// </summary>
	public void GoToEndOfMatch()
	{
		Host.RegisterScene("3_end_game", BuildEndGame);
		Host.RegisterScene("UIWork_endgame", Scenes.EndGameUI);
		Application.LoadLevel("3_end_game");
		Host.Step();
		Application.LoadLevelAdditive("UIWork_endgame");
		Host.Step();
		BallisticScreenController.Root = GameObject.Find(END_ROOT).GetComponent<UIRoot>();
		QCApplication.Instance.InitializeEndMatchScreen();
		Host.Step();
	}

	/// <summary>The component of the object at the path under the current UI root (call-in/out objects moved away excepted).</summary>
	public T View<T>(string p_path) where T : Component
	{
		return BallisticScreenController.Root.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The component on the scene's blank object the engine put in a serialized field (named after the field).</summary>
	public static T Field<T>(Component p_owner, string p_field) where T : Component
	{
		return p_owner.transform.Find(p_field).GetComponent<T>();
	}

	/// <summary>The player's profile as the game server keeps it.</summary>
	public EsObject ServerProfile
	{
		get { return Server.PlayerProfile(PlatformLaunch.PlayerGukey); }
	}

	/// <summary>
	/// The player's persistent prefs as the game server keeps them (the profile's preferences "a": base64 of a count,
	/// then each key and value string).
	/// </summary>
	public Dictionary<string, string> ServerPrefs()
	{
		Dictionary<string, string> l_prefs = new Dictionary<string, string>();
		string l_stored = ServerProfile.getEsObject("l").getString("a");
		if (string.IsNullOrEmpty(l_stored))
		{
			return l_prefs;
		}
		BinaryReader l_reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(l_stored)));
		int l_count = l_reader.ReadInt32();
		for (int i = 0; i < l_count; i++)
		{
			string l_key = l_reader.ReadString();
			l_prefs[l_key] = l_reader.ReadString();
		}
		return l_prefs;
	}

	/// <summary>The platform requests ("U" plugin) the server received with the action.</summary>
	public int PlatformRequestCount(PlatformManager.Action p_action)
	{
		int l_count = 0;
		foreach (PluginRequest l_request in Server.PluginRequests)
		{
			if (l_request.PluginName == "U" && l_request.Parameters.getByte("a") == (byte)p_action)
			{
				l_count++;
			}
		}
		return l_count;
	}

	public void Dispose()
	{
		Server.Stop();
		if (Directory.Exists(Host.PrefsFolder))
		{
			Directory.Delete(Host.PrefsFolder, true);
		}
		Host.PrefsFolder = m_previousPrefsFolder;
	}

	#region Scenes
	/// <summary>
	/// What the loading level leaves for the session: the device noted for telemetry (LoadingController.Awake), the
	/// network manager, the managers, the game-load UI.
	/// </summary>
	private static void PlacePersistent()
	{
		com.branevia.platform.telemetry.TelemetryController.InitializeTelemetryData();
		Host.Place<NetworkManager>("NetworkManager");
		Host.Place<RelationshipManager>("Managers");
		Host.Place<NotificationController>("Managers");
		Host.Place<XmppController>("Managers");
		Host.Place<XmppConferenceManager>("Managers");
		Root<BallisticUIGameLoadContainer>("UI_GameLoad");
		View<GameLoadingView>(BallisticUI.ViewPath.GameLoadingView, true);
		View<LoginScreenView>(BallisticUI.ViewPath.LoginView, true);
	}

	/// <summary>1_menu: the game system, the loader and the menu's managers, and the application.</summary>
	private static void BuildMenu()
	{
		Host.Place<Camera>("Main Camera");
		GameSystem l_system = Host.Place<GameSystem>("GameSystem");
		l_system.Version = ScriptableObject.CreateInstance<ClientVersion>();
		l_system.Version.BuildVersion = "1.0";
		Host.Place<MapLoader>("Loader");
		Host.Place<MapManager>("Managers");
		Host.Place<SeasonManager>("Managers");
		Host.Place<QCApplication>("QCApplication");
	}

	/// <summary>3_end_game: the camera, the game system and the managers of the end screens.</summary>
	private static void BuildEndGame()
	{
		Host.Place<Camera>("Main Camera");
		GameSystem l_system = Host.Place<GameSystem>("GameSystem");
		l_system.Version = ScriptableObject.CreateInstance<ClientVersion>();
		l_system.Version.BuildVersion = "1.0";
		Host.Place<MapManager>("Managers");
		Host.Place<SeasonManager>("Managers");
	}

	/// <summary>UIWork: the menu UI root with the screens, modals and onboarding screens.</summary>
	private static void BuildMenuUI()
	{
		Scenes.MenuUI();
		m_root = ROOT;
		CallObject(Find<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal), "m_callModalOut", Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		PlayerAliasView l_alias = Find<PlayerAliasView>(OnBoardingUI.ViewPath.AliasView);
		Message(Field<UIButtonMultiTarget>(l_alias, "m_continueButton"), l_alias, "AcceptNickname");
		WireOptions();
	}

	/// <summary>
	/// The options screens as the scene wires them: the pickers' templates are labels and their arrows scroll them, the
	/// language picker reports to the settings screen, the key binding popup belongs to the controls screen and a key
	/// binding button (Jump) opens it, the graphics pickers hold the quality levels, Apply applies the resolution, the
	/// utility bar's full-screen button is a toggle of its own and its buttons send their messages.
	/// </summary>
	private static void WireOptions()
	{
		SettingsView l_settings = Find<SettingsView>(BallisticUI.ViewPath.SettingsView);
		LanguageSelectionPanel l_languages = Field<LanguageSelectionPanel>(l_settings, "m_languagePanel");
		SceneReference(l_languages, "m_view", l_settings);
		Picker(l_languages);
		Picker(Field<RegionSelectionPanel>(l_settings, "m_regionSelectionPanel"));
		Switches(Field<UIButtonMultiTarget>(l_settings, "m_ingameChatButton"));

		ControlsView l_controls = Find<ControlsView>(BallisticUI.ViewPath.KeyBindingsView);
		SceneReference(l_controls.KeyBindingPopupCtl, "View", l_controls);
		SceneReference(l_controls.SensitivitySlider, "eventReceiver", l_controls.gameObject);
		Switches(l_controls.InvertMouseButton, l_controls.keyBinding_toggle_aim, l_controls.keyBinding_toggle_crouch);
		l_controls.KeyBindingPopupCtl.ChangeBindingButton.AddComponent<UIButtonMultiTarget>();
		GameObject l_jump = new GameObject("key_jump");
		l_jump.transform.parent = l_controls.transform;
		new GameObject("label").transform.parent = l_jump.transform;
		l_jump.transform.Find("label").gameObject.AddComponent<UILabel>().gameObject.AddComponent<UILocalize>();
		KeyBindingButton l_jumpButton = l_jump.AddComponent<KeyBindingButton>();
		l_jumpButton.View = l_controls;
		l_jumpButton.Type = KeyType.Jump;

		GraphicsView l_graphics = Find<GraphicsView>(BallisticUI.ViewPath.GraphicsView);
		Switches(l_graphics.VsyncButton, l_graphics.AntiAliasingButton, l_graphics.MotionBlurButton);
		ScrollablePanel l_quality = Field<ScrollablePanel>(l_graphics, "m_qualityPanel");
		SceneField(l_quality, "m_elementCount", Enum.GetValues(typeof(OptionPresetLevel)).Length);
		Arrows(l_quality);
		Arrows(Field<ScrollablePanel>(l_graphics, "m_resolutionPanel"));
		Message(Field<UIButtonMultiTarget>(l_graphics, "m_applyResolutionButton"), l_graphics, "ApplyResolution");

		UtilityBarView l_bar = Find<UtilityBarView>(BallisticUI.ViewPath.UtilityBar);
		l_bar.FullscreenButton.isToggle = true;
		SceneReference(l_bar.FullscreenButton, "toggleGroup", null);
		Message(l_bar.FullscreenButton, l_bar, "HandleFullScreen");
		Message(l_bar.SoundButton, l_bar, "HandleSound");
	}

	/// <summary>Option buttons that show their option as an on/off switch.</summary>
	private static void Switches(params Component[] p_buttons)
	{
		foreach (Component l_button in p_buttons)
		{
			l_button.gameObject.AddComponent<UIOnOffButton>();
		}
	}

	/// <summary>A picker whose entries are copies of a label template, scrolled by its arrows.</summary>
	private static void Picker(ScrollablePanel p_panel)
	{
		p_panel.transform.Find("m_template").gameObject.AddComponent<UILabel>();
		Arrows(p_panel);
	}

	private static void Arrows(ScrollablePanel p_panel)
	{
		Message(Field<UIButtonMultiTarget>(p_panel, "m_leftButton"), p_panel, "MoveBackward");
		Message(Field<UIButtonMultiTarget>(p_panel, "m_rightButton"), p_panel, "MoveForward");
	}

	/// <summary>A UI root: UIRoot and the container that tells which scene's UI it is; views go under it next.</summary>
	private static void Root<TContainer>(string p_name) where TContainer : BallisticUIContainer
	{
		m_root = p_name;
		Host.Place<UIRoot>(p_name);
		Host.Place<TContainer>(p_name);
	}

	/// <summary>
	/// A view at its path under the menu UI root, shown or hidden as the scene saves it, with its call-in and call-out
	/// objects playing its animation: forward to show it, backward to hide it.
	/// </summary>
	private static TView View<TView>(string p_path, bool p_visible = false) where TView : BallisticScreen
	{
		string l_path = m_root + "/" + p_path;
		Animation l_animation = Host.Place<Animation>(l_path);
		l_animation.gameObject.SetActive(p_visible);
		TView l_view = Host.Place<TView>(l_path);
		CallObject(l_view, "m_callIn", Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		CallObject(l_view, "m_callOut", Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		return l_view;
	}

	private static T Find<T>(string p_path) where T : Component
	{
		return GameObject.Find(m_root).transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>Sets a serialized field as the scene data does.</summary>
	private static void SceneField(object p_owner, string p_field, object p_value)
	{
		for (Type l_type = p_owner.GetType(); l_type != null; l_type = l_type.BaseType)
		{
			FieldInfo l_field = l_type.GetField(p_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (l_field != null)
			{
				l_field.SetValue(p_owner, p_value);
				return;
			}
		}
		throw new MissingFieldException(p_owner.GetType().Name, p_field);
	}

	/// <summary>
	/// Points a serialized field at an object of the scene (or at none) instead of the blank placeholder made for it.
	/// </summary>
	private static void SceneReference(Component p_owner, string p_field, UnityEngine.Object p_value)
	{
		Transform l_placeholder = p_owner.transform.Find(p_field);
		SceneField(p_owner, p_field, p_value);
		if (l_placeholder != null)
		{
			UnityEngine.Object.Destroy(l_placeholder.gameObject);
		}
	}

	/// <summary>A click on the button sends the message to the view (the scene's UIButtonMessage).</summary>
	private static void Message(Component p_button, Component p_view, string p_function)
	{
		UIButtonMessage l_message = p_button.gameObject.AddComponent<UIButtonMessage>();
		l_message.target = p_view.gameObject;
		l_message.functionName = p_function;
	}

	private static void CallObject(BallisticScreen p_view, string p_name, Direction p_direction, EnableCondition p_enable, DisableCondition p_disable)
	{
		UIButtonPlayAnimation l_button = p_view.transform.Find(p_name).gameObject.AddComponent<UIButtonPlayAnimation>();
		l_button.target.Add(p_view.animation);
		l_button.playDirection = p_direction;
		l_button.ifDisabledOnPlay = p_enable;
		l_button.disableWhenFinished = p_disable;
	}
	#endregion
}
