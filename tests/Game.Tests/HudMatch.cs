using System;
using System.Collections.Generic;
using System.Reflection;
using AnimationOrTween;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using Ballistic.Sound;
using GameServer;
using jabber.client;
using jabber.protocol.client;
using jabber.server;
using StandIn.Chat;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A match of the client on the game server stand-in, for the HUD (area I): the client booted to its home screen
/// (BootSession) and in a game of the map and mode it asked for, as matchmaking loads it, so the map loader built the
/// match screens (QCApplication.InitializeGameScreen). The map is GameModeScene's, with the map's score system, the
/// minimap's floor tiles, a spawn blocker per team, a resupply station and the score notices' sounds; the match UI is
/// GameModeScene's, made whole where the HUD reads it (see GameUI). Other players are OtherPlayers, their soldiers placed
/// as their spawners make them (PlaceCharacter); the player's soldier is built as the spawn system builds it, held before
/// its integrity check (SpawnSoldier). With a chat server stand-in, players sign in to it (Chat).
/// </summary>
internal sealed class HudMatch : IDisposable
{
	/// <summary>The player's first loadout on a fresh profile.</summary>
	public const string LOADOUT = "loadout-1";

	/// <summary>The heights of the minimap's floors (a tile each, in the map's _minimap object).</summary>
	public static readonly float[] Floors = { 0f, 10f };

	/// <summary>Where the player's soldier is placed (the team deathmatch's MFA spawn point), facing along +z.</summary>
	public static readonly Vector3 SoldierPosition = new Vector3(-50f, 0f, 0f);

	/// <summary>Where the map's resupply station and the spawn blockers' HUD pivots stand: in front of the soldier, the red one behind.</summary>
	public static readonly Vector3 StationPosition = new Vector3(-45f, 0f, 10f);
	public static readonly Vector3 BlueBlockerPosition = new Vector3(-50f, 2f, 20f);
	public static readonly Vector3 RedBlockerPosition = new Vector3(-50f, 2f, -20f);

	/// <summary>The team colours of the HUD's team tweens (see TeamTween).</summary>
	public static readonly Color Blue = new Color(0f, 0.5f, 1f);
	public static readonly Color Red = new Color(1f, 0.2f, 0f);

	private const string ROOT = "UI_Game";

	/// <summary>The address of the chat server stand-in of the match (null when it has none), and the players signed in to it.</summary>
	private string m_chat;
	private readonly List<JabberClient> m_chatClients = new List<JabberClient>();

	public BootSession Boot { get; private set; }

	/// <summary>The mode of the match, ready.</summary>
	public BaseGameMode Mode { get; private set; }

	public EsGameServer Server
	{
		get { return Boot.Server; }
	}

	public NetworkGameController Clients
	{
		get { return NetworkManager.networkManager.gameController; }
	}

	private HudMatch()
	{
		Boot = new BootSession();
		Boot.Server.SpawnInvincibleTime = 0;
		// A page load starts the game afresh: no new player's match asked for yet.
		MatchmakingController.m_onBoardingMatch = false;
		foreach (string l_map in GameModeScene.Maps)
		{
			Host.RegisterScene(l_map, Map);
		}
		Host.RegisterScene("UIWork_ingame", GameUI);
	}

	/// <summary>
	/// Boots to the home screen, asks for a game of that map and mode and, once in its room, loads its map as matchmaking
	/// does; steps until the game controller took the mode, ready, and hooked it. With p_chat a chat server stand-in
	/// answers at the launch data's chat address (see Chat).
	/// </summary>
	public static HudMatch Play(GameMap p_map = GameMap.CORPORATE_PARK, GameModeType p_mode = GameModeType.TeamDeathMatch, bool p_chat = false)
	{
		HudMatch l_match = new HudMatch();
		try
		{
			if (p_chat)
			{
				l_match.m_chat = l_match.Boot.LaunchData.Chat.ChatResource;
				ChatServers.Register(l_match.m_chat, new ChatServer(l_match.Boot.LaunchData.Chat.ChatPassword));
			}
			Check(l_match.Boot.BootToHome(), "no home screen");
			Check(!p_chat || Host.StepUntil(() => XmppController.Instance.IsOnline, 400), "the chat did not sign in");
			NetworkRoomController l_rooms = NetworkManager.networkManager.roomController;
			NetworkManager.networkManager.serverController.RequestGame(p_map, p_mode, 0);
			Check(Host.StepUntil(() => l_rooms.CurrentRoomInfo != null, 100), "no room");
			GameController.gameModeType = l_rooms.CurrentRoomInfo.RoomGameMode;
			MapLoader.Instance.LoadMap(l_rooms.CurrentRoomInfo.map);
			Check(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
				&& GameController.gameController.gameMode.state == GameModeState.Ready && GameController.gameController.gameMode.localClient != null, 600), "the mode did not get ready");
			// The game controller hooks the mode's events the frame after the mode registered itself.
			Host.Step(2);
			l_match.Mode = GameController.gameController.gameMode;
			return l_match;
		}
		catch
		{
			l_match.Dispose();
			throw;
		}
	}

	#region Players
	/// <summary>
	/// The player asks to spawn with its first loadout, as the spawn screen does; steps until the server spawned it.
	/// Returns the server's spawn.
	/// </summary>
	public SpawnEvent RequestSpawn()
	{
		SpawnEvent l_spawn = null;
		Clients.onSpawn += p_spawn =>
		{
			if (p_spawn.Sender.isMe)
			{
				l_spawn = p_spawn;
			}
		};
		Mode.selectedLoadout = new PlayerLoadout();
		Mode.selectedLoadout.ItemId = LOADOUT;
		Mode.EnableSpawn();
		Check(Host.StepUntil(() => l_spawn != null, 30), "the player did not spawn");
		return l_spawn;
	}

	/// <summary>
	/// The player's soldier as the spawn system builds it from its spawn (at p_position, with the client's team, id and
	/// loadout, in the game controller's table of players), held before its Start, which runs the integrity check: its
	/// spawn (LocalCharacter.Spawn, which runs the check first) is not run; what the spawn sets comes from the server's
	/// spawn p_spawn (the life and armor it carries, full) and its skills from the hero data, and the soldier holds p_weapon.
	/// The soldier has its cameras, its ears (the sounds' listener), its point capturer and its arms; its movement is kept
	/// still (the character's own Update drives it). The hits on the player set the soldier's life and armor to what the
	/// hit leaves, as the hit handler its spawn hooks does (LocalCharacter.OnUserHit). Then the spawn's last step behind
	/// the check: the game screens are told the spawn is complete.
	/// </summary>
	public LocalCharacter SpawnSoldier(SpawnEvent p_spawn, Vector3 p_position, WeaponController p_weapon = null)
	{
		GameClient l_client = UserProfile.LocalGameClient;
		GameObject l_object = new GameObject("LocalCharacter");
		l_object.SetActive(false);
		l_object.transform.position = p_position;
		LocalCharacter l_soldier = l_object.AddComponent<LocalCharacter>();
		l_soldier.state = new PlayerState();
		l_soldier.team = l_client.team;
		l_soldier.ownerID = l_client.gameClientId;
		l_soldier.gameClient = l_client;
		l_soldier.currentLoadout = l_client.currentLoadout;
		l_soldier.MaxEnergy = p_spawn.Health;
		l_soldier.energy = p_spawn.Health;
		l_soldier.MaxArmor = p_spawn.Armor;
		l_soldier.armor = p_spawn.Armor;
		l_soldier.StageCamera = new GameObject("StageCamera").AddComponent<Camera>();
		l_soldier.StageCamera.transform.parent = l_object.transform;
		l_soldier.StageCamera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
		l_soldier.FpsCamera = l_soldier.StageCamera;
		l_soldier.FXCamera = l_soldier.StageCamera;
		GameObject l_ears = new GameObject("mouseMovementReference");
		l_ears.transform.parent = l_object.transform;
		l_ears.transform.localPosition = new Vector3(0f, 1.6f, 0f);
		l_object.AddComponent<LocalCharacterMovement>().enabled = false;
		GameObject l_capturer = new GameObject("pointCapturer");
		l_capturer.transform.parent = l_object.transform;
		l_capturer.transform.localPosition = Vector3.zero;
		l_capturer.AddComponent<CapsuleCollider>();
		l_soldier.armsObject = new GameObject("arms");
		l_soldier.armsObject.transform.parent = l_soldier.StageCamera.transform;
		l_soldier.armsObject.transform.localPosition = Vector3.zero;
		l_soldier.Skills = HeroDataFactory.Instance.BuildPropertyController(l_soldier, l_client.currentLoadout.HeroClassSelected, l_client.currentLoadout.HeroLevel, 30);
		LocalCharacter.Instance = l_soldier;
		LocalCharacter.showArms = true;
		GameController.gameController.IncludeOnActivePlayersTable(l_soldier);
		l_object.SetActive(true);
		l_soldier.enabled = false;
		l_soldier.CreateSkillController();
		if (p_weapon != null)
		{
			p_weapon.transform.parent = l_object.transform;
			p_weapon.gameObject.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
			l_soldier.currentWeapon = p_weapon;
		}
		Clients.onUserHit += p_hit =>
		{
			if (p_hit.victimGameClientId == l_soldier.ownerID)
			{
				l_soldier.energy = p_hit.VictimRemainingLife;
				l_soldier.armor = p_hit.VictimRemainingArmor;
			}
		};
		QCApplication.Instance.GameScreens.PlayerSpawnComplete();
		return l_soldier;
	}

	/// <summary>
	/// A gun (an assault rifle, or with p_melee a knife) as a weapon prefab holds it, for SpawnSoldier: its data, its
	/// sounds (none), its shooting data (a magazine of 30, 90 in reserve) and its aiming data (precision 80 from the hip).
	/// </summary>
	public static WeaponController Gun(bool p_melee = false)
	{
		GameObject l_weapon = new GameObject(p_melee ? "knife_root" : "rifle_root");
		l_weapon.AddComponent<Rigidbody>();
		WeaponController l_controller = l_weapon.AddComponent<WeaponController>();
		l_controller.generalWeaponData = ScriptableObject.CreateInstance<NewWeaponData>();
		l_controller.generalWeaponData.weaponType = p_melee ? WeaponType.MeleeWeapon : WeaponType.PrimaryWeapon;
		l_controller.generalWeaponData.weaponCategory = p_melee ? WeaponCategory.Melee : WeaponCategory.AssaultRifle;
		l_controller.weaponId = p_melee ? "knife_standard" : "ar_standard";
		l_weapon.AddComponent<WeaponSounds>();
		ShootController l_shoot = l_weapon.AddComponent<ShootController>();
		l_shoot.shootData = ScriptableObject.CreateInstance<ShootData>();
		l_shoot.shootData.magazineSize = 30;
		l_shoot.shootData.totalAmmo = 90;
		l_shoot.shootData.fireRate = 0.1f;
		AimController l_aim = l_weapon.AddComponent<AimController>();
		l_aim.aimData = ScriptableObject.CreateInstance<AimData>();
		l_aim.aimData.precision = 80f;
		l_aim.aimData.precisionChangeSpeed = 1000f;
		l_aim.aimData.useDepthOfFieldEffect = false;
		l_aim.aimData.CrosshairShakeAmount = 0.1f;
		return l_controller;
	}

	/// <summary>Another player joining the match and spawning with its first loadout; steps until the client knows it spawned.</summary>
	public OtherPlayer Join(string p_name)
	{
		OtherPlayer l_player = new OtherPlayer(Server, p_name);
		l_player.RequestGame(NetworkManager.networkManager.roomController.CurrentRoomInfo.map.Map, GameController.gameModeType);
		Check(Host.StepUntil(() => Clients.GetClientByGukey(p_name) != null, 30), p_name + " did not join");
		Gameplay.MatchHarness.Spawn(l_player);
		Check(Host.StepUntil(() => Clients.GetClientByGukey(p_name).spawned, 30), p_name + " did not spawn");
		return l_player;
	}

	/// <summary>
	/// Another player's soldier as its spawner makes it, in the game controller's table of players and, as its Start
	/// does, in the character list (its gear is not to be had here, so it is not spawned: its object stays inactive).
	/// </summary>
	public NetworkCharacter PlaceCharacter(GameClient p_client)
	{
		GameObject l_object = new GameObject(p_client.nickname);
		l_object.SetActive(false);
		NetworkCharacter l_character = l_object.AddComponent<NetworkCharacter>();
		l_character.ownerID = p_client.gameClientId;
		l_character.gameClient = p_client;
		l_character.team = p_client.team;
		l_character.state = new PlayerState();
		GameController.gameController.IncludeOnActivePlayersTable(l_character);
		NetworkCharacterList.Instance.AddPlayer(l_character);
		return l_character;
	}

	/// <summary>A player of the platform's seed data signed in to the match's chat (see Play), shown online.</summary>
	public JabberClient Chat(string p_player, string p_screenName)
	{
		JabberClient l_client = new JabberClient { User = p_player, Server = m_chat, Password = Boot.LaunchData.Chat.ChatPassword };
		l_client.Connect();
		l_client.Presence(PresenceType.available, new XmppCustomPresence(PlayerStatus.Status.Online, 1000, 1, 0, "", p_screenName, new byte[] { 0 }, false).JSONString());
		m_chatClients.Add(l_client);
		return l_client;
	}

	/// <summary>
	/// A hit of p_damage (life points) with the standard assault rifle on the player with that id, in the body, as a
	/// shooter's weapon reports it (the player's own through NetworkGameController.RaiseNetworkEvent, another player's
	/// client sends its ToEsObject).
	/// </summary>
	public static UserHitEvent Hit(int p_victim, float p_damage)
	{
		UserHitEvent l_hit = new UserHitEvent();
		l_hit.victimGameClientId = p_victim;
		l_hit.bodyPartHit = 2;
		l_hit.damage = p_damage;
		l_hit.weaponCategory = WeaponCategory.AssaultRifle;
		l_hit.weaponModel = "ar_standard";
		l_hit.weaponId = "ar_standard";
		return l_hit;
	}
	#endregion

	/// <summary>The view (or other component) at the path under the match UI root.</summary>
	public static T View<T>(string p_path) where T : Component
	{
		return GameObject.Find(ROOT).transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>A private field of a view (its parts as the scene sets them).</summary>
	public static T Field<T>(Component p_owner, string p_field)
	{
		return (T)p_owner.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(p_owner);
	}

	public void Dispose()
	{
		foreach (JabberClient l_client in m_chatClients)
		{
			l_client.Close();
		}
		if (m_chat != null)
		{
			ChatServers.Unregister(m_chat);
		}
		Boot.Dispose();
		LocalCharacter.Instance = null;
		LocalCharacter.showArms = false;
		UserProfile.LocalGameClient = null;
		GameController.localGameClient = null;
		GameController.gameModeType = GameModeType.TeamDeathMatch;
	}

	private static void Check(bool p_arrived, string p_message)
	{
		if (!p_arrived)
		{
			throw new TimeoutException(p_message);
		}
	}

	#region Scenes
	/// <summary>
	/// A map as GameModeScene builds it, with the map's score system, the minimap's floor tiles (a 200 by 200 tile at
	/// each floor's height, its texture named "floor" and its index), a spawn blocker per team (its HUD pivot), the score
	/// notices' sounds (Master Audio's groups and the sound manager's priorities) and a resupply station (its trigger).
	/// </summary>
	private static void Map()
	{
		GameModeScene.Map();
		Host.Place<ScoreSystem>("ScoreSystem");
		Mesh l_tile = new Mesh();
		l_tile.vertices = new[] { new Vector3(-100f, 0f, -100f), new Vector3(100f, 0f, 100f) };
		for (int i = 0; i < Floors.Length; i++)
		{
			Transform l_floor = Host.Place<MeshFilter>("_minimap/" + i).transform;
			l_floor.position = new Vector3(0f, Floors[i], 0f);
			l_floor.GetComponent<MeshFilter>().sharedMesh = l_tile;
			l_floor.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"))
			{
				mainTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = "floor" + i }
			};
		}
		SpawnBlocker l_blue = Host.Place<SpawnBlocker>("SpawnBlockers/MFA");
		l_blue.Team = Team.MFA;
		l_blue.HUDPivot.position = BlueBlockerPosition;
		SpawnBlocker l_red = Host.Place<SpawnBlocker>("SpawnBlockers/SMOKE");
		l_red.Team = Team.SMOKE;
		l_red.HUDPivot.position = RedBlockerPosition;
		// The sounds of the score notices: a double kill or a headshot outranks a kill in the same frame.
		MasterAudio l_audio = Host.Place<MasterAudio>("MasterAudio");
		foreach (string l_group in new[] { "score_notification_kill", "score_notification_doublekill", "score_notification_headshot" })
		{
			new GameObject(l_group).transform.parent = l_audio.transform;
		}
		GameObject l_sounds = new GameObject("SoundManager");
		l_sounds.SetActive(false);
		l_sounds.AddComponent<MasterAudioSoundManager>().NotificationPriorities = new List<SoundManager.ScoreNotificationSoundEntry>
		{
			new SoundManager.ScoreNotificationSoundEntry(ScoreSystem.Event.Kill, 1),
			new SoundManager.ScoreNotificationSoundEntry(ScoreSystem.Event.DoubleKill, 2),
			new SoundManager.ScoreNotificationSoundEntry(ScoreSystem.Event.HeadShot, 2)
		};
		l_sounds.SetActive(true);
		Host.Place<BoxCollider>("ResupplyStation").size = new Vector3(4f, 4f, 4f);
		Host.Place<ResupplyStation>("ResupplyStation").transform.position = StationPosition;
	}

	/// <summary>
	/// UIWork_ingame: GameModeScene's match UI, with its UI camera, the spawn screens' modal call-ins beside them (so
	/// that they can be clicked while the screens are hidden), and the HUD's parts: the player HUD's call-in for
	/// every mode bringing in the player HUD with its parts (the minimap, the world overlays, the crosshair, the action
	/// feedback), its call-out taking them out; the player HUD's values, equipment slots and team tween; the crosshair's
	/// shapes; the action feedback's notice template and callouts; the minimap's templates; the world overlays'
	/// templates; the scoreboard's table; the kill feed's timing.
	/// </summary>
	private static void GameUI()
	{
		GameModeScene.GameUI();
		Transform l_root = GameObject.Find(ROOT).transform;
		Camera l_uiCamera = Host.Place<Camera>(ROOT + "/Camera");
		l_uiCamera.gameObject.AddComponent<UICamera>();
		foreach (string l_spawn in new[] { BallisticUI.ViewPath.SpawnView, BallisticUI.ViewPath.SimplifiedSpawnView })
		{
			l_root.Find(l_spawn + "/m_modalCallIn").parent = l_root;
		}
		PlayerHud(l_root);
		Crosshair(l_root.Find(BallisticUI.ViewPath.CrosshairFeedback).GetComponent<HUDCrosshairView>());
		ActionFeedback(l_root.Find(BallisticUI.ViewPath.ActionFeedbackHUDView).GetComponent<ActionFeedbackHUDView>());
		Minimap(l_root.Find(BallisticUI.ViewPath.MinimapHUDView).GetComponent<MinimapHUDView>());
		WorldOverlays(l_root.Find(BallisticUI.ViewPath.GameWorldHUDView).GetComponent<GameWorldHUDView>());
		Scoreboard(l_root.Find(BallisticUI.ViewPath.ScoreboardView).GetComponent<ScoreboardScreen>());
		// The kill feed stays up 5 seconds after its last notice, each notice scrolling in for a quarter of a second.
		NotificationsHUDView l_feed = l_root.Find(BallisticUI.ViewPath.NotificationsHUDView).GetComponent<NotificationsHUDView>();
		SceneField(l_feed, "m_timeToShowList", 5f);
		SceneField(l_feed, "m_notificationShowTime", 0.25f);
		SceneField(l_feed, "m_notificationShowCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
	}

	/// <summary>
	/// The player HUD: one call-in for every mode (beside the view, so it can be clicked while the HUD is hidden)
	/// bringing in the HUD and its parts, its call-out taking them out too; a colour gradient and critical warning on
	/// the health bar; three equipment slots; a team tween.
	/// </summary>
	private static void PlayerHud(Transform p_root)
	{
		PlayerHUDView l_hud = p_root.Find(BallisticUI.ViewPath.PlayerHUDView).GetComponent<PlayerHUDView>();
		l_hud.gameObject.AddComponent<UIPanel>();
		List<Animation> l_parts = new List<Animation>();
		foreach (string l_part in new[] { BallisticUI.ViewPath.MinimapHUDView, BallisticUI.ViewPath.GameWorldHUDView, BallisticUI.ViewPath.CrosshairFeedback, BallisticUI.ViewPath.ActionFeedbackHUDView })
		{
			l_parts.Add(p_root.Find(l_part).GetComponent<Animation>());
		}
		GameObject l_callIn = Child(p_root.gameObject, "call_in_hud");
		UIButtonPlayAnimation l_in = l_callIn.AddComponent<UIButtonPlayAnimation>();
		l_in.target.Add(l_hud.animation);
		l_in.target.AddRange(l_parts);
		l_in.ifDisabledOnPlay = EnableCondition.EnableThenPlay;
		PlayerHUDView.CallInPairing l_pairing = new PlayerHUDView.CallInPairing();
		l_pairing.CallIn = l_callIn;
		l_pairing.GameModes = new List<GameModeType>((GameModeType[])Enum.GetValues(typeof(GameModeType)));
		Field<List<PlayerHUDView.CallInPairing>>(l_hud, "m_callIns").Add(l_pairing);
		l_hud.transform.Find("m_callOut").GetComponent<UIButtonPlayAnimation>().target.AddRange(l_parts);

		PlayerHUDView.HUDValue l_health = Field<PlayerHUDView.HUDValue>(l_hud, "Health");
		l_health.Bar = Child(l_hud.gameObject, "health_bar").transform;
		l_health.ColorGradient.Add(l_health.Bar.gameObject.AddComponent<TweenColor>());
		l_health.Bar.gameObject.AddComponent<UISprite>();
		l_health.ColorGradient[0].from = Color.green;
		l_health.ColorGradient[0].to = Color.red;
		l_health.ColorGradient[0].enabled = false;
		l_health.CriticalThreshold = 0.25f;
		l_health.NumDigits = 3;
		List<PlayerHUDView.HUDEquipment> l_equipment = Field<List<PlayerHUDView.HUDEquipment>>(l_hud, "Equipment");
		for (int i = 0; i < 3; i++)
		{
			PlayerHUDView.HUDEquipment l_slot = new PlayerHUDView.HUDEquipment();
			l_slot.Group = Child(l_hud.gameObject, "equipment" + i);
			l_slot.Icon = Child(l_slot.Group, "icon").AddComponent<UISprite>();
			l_equipment.Add(l_slot);
		}
		Field<List<UITweener>>(l_hud, "TeamTweens").Add(TeamTween(Child(l_hud.gameObject, "team")));
	}

	/// <summary>
	/// The crosshair: its panel, the default crosshair (four parts spreading from the centre, 50 units a unit of offset,
	/// 2 at least; still, moving and crouching spreads), the hit feedback panel playing the kill flash (0.5 seconds).
	/// </summary>
	private static void Crosshair(HUDCrosshairView p_view)
	{
		p_view.gameObject.AddComponent<UIPanel>();
		HUDCrosshairView.Crosshair l_default = new HUDCrosshairView.Crosshair();
		l_default.Type = AimData.CrosshairType.Default;
		l_default.Root = Child(p_view.gameObject, "default");
		l_default.PrecisionParts = new List<Transform>();
		l_default.MovingParts = new List<Transform>();
		l_default.StillParts = new List<Transform>();
		l_default.TintedSprites = new List<UISprite>();
		l_default.TintedTextures = new List<UITexture>();
		l_default.PrecisionDirections = new List<Vector3>();
		l_default.MovingDirections = new List<Vector3>();
		Vector3[] l_directions = { Vector3.up, Vector3.down, Vector3.left, Vector3.right };
		string[] l_names = { "top", "bottom", "left", "right" };
		for (int i = 0; i < l_directions.Length; i++)
		{
			Transform l_part = Child(l_default.Root, l_names[i]).transform;
			l_part.localPosition = l_directions[i];
			l_default.PrecisionParts.Add(l_part);
			l_default.TintedSprites.Add(l_part.gameObject.AddComponent<UISprite>());
		}
		Transform l_ring = Child(l_default.Root, "ring").transform;
		l_ring.localPosition = Vector3.up;
		l_default.MovingParts.Add(l_ring);
		l_default.ScreenFactor = 50f;
		l_default.MinSpread = 2f;
		l_default.AdaptSpeed = 1000f;
		l_default.StillSpread = 5f;
		l_default.MovingSpread = 10f;
		l_default.CrouchingSpread = 3f;
		l_default.MovingAdaptSpeed = 1000f;
		Field<List<HUDCrosshairView.Crosshair>>(p_view, "m_crosshairList").Add(l_default);
		UIPanel l_hitPanel = Field<UIPanel>(p_view, "m_pnlHitFeedbackDefault");
		Animation l_flash = l_hitPanel.gameObject.AddComponent<Animation>();
		AnimationClip l_kill = Clip("kill_flash", 0.5f);
		l_flash.AddClip(l_kill, l_kill.name);
		SceneField(p_view, "m_animKillAnimationClip", l_kill);
	}

	/// <summary>
	/// The action feedback: its notice template (a label, a call-in playing the notice's animation, the team tween on
	/// the label) 40 units apart; the invincible, low ammo and no ammo callouts, each playing its sign in or out; the
	/// low ammo label's text key.
	/// </summary>
	private static void ActionFeedback(ActionFeedbackHUDView p_view)
	{
		p_view.NotificationRoot.AddComponent<Animation>();
		p_view.NotificationLabel.transform.parent = p_view.NotificationRoot.transform;
		p_view.CallIn.transform.parent = p_view.NotificationRoot.transform;
		UIButtonPlayAnimation l_callIn = p_view.CallIn.AddComponent<UIButtonPlayAnimation>();
		l_callIn.target.Add(p_view.NotificationRoot.animation);
		p_view.TeamTweens.Add(TeamTween(p_view.NotificationLabel.gameObject));
		p_view.VerticalSpacing = 40f;
		Sign(p_view, p_view.InvincibleCallIn, p_view.InvincibleCallOut, "invincible");
		Sign(p_view, p_view.LowAmmoCallIn, p_view.LowAmmoCallOut, "low_ammo");
		Sign(p_view, p_view.NoAmmoCallIn, p_view.NoAmmoCallOut, "no_ammo");
		KeyHolder(p_view.LowAmmoLabel, "hud_low_ammo");
	}

	/// <summary>
	/// The text key of a label the code fills itself (the key's text with the key to press): the label's UILocalize
	/// only holds the key, switched off so that it does not put the bare text over the code's.
	/// </summary>
	private static void KeyHolder(UILabel p_label, string p_key)
	{
		UILocalize l_localize = p_label.gameObject.AddComponent<UILocalize>();
		l_localize.key = p_key;
		l_localize.enabled = false;
	}

	/// <summary>A sign of the action feedback (hidden), shown by its call-in and hidden by its call-out.</summary>
	private static void Sign(ActionFeedbackHUDView p_view, GameObject p_callIn, GameObject p_callOut, string p_name)
	{
		GameObject l_sign = Child(p_view.gameObject, p_name);
		l_sign.AddComponent<Animation>();
		l_sign.SetActive(false);
		Callout(p_callIn, l_sign, Direction.Forward);
		Callout(p_callOut, l_sign, Direction.Reverse).disableWhenFinished = DisableCondition.DisableAfterReverse;
	}

	/// <summary>
	/// The minimap: the floor template (a texture with its fade and a team tween) under the map root, the point, enemy and friend
	/// templates under the info root (the icons with an icon and a glow), the clamping corners far apart, the team label.
	/// </summary>
	private static void Minimap(MinimapHUDView p_view)
	{
		GameObject l_levelTemplate = Field<GameObject>(p_view, "m_levelTemplate");
		l_levelTemplate.transform.parent = Child(p_view.gameObject, "map_root").transform;
		l_levelTemplate.AddComponent<UITexture>();
		l_levelTemplate.AddComponent<TweenAlpha>().enabled = false;
		TeamTween(Child(l_levelTemplate, "team"));
		Transform l_info = Child(p_view.gameObject, "info_root").transform;
		GameObject l_pointTemplate = Field<GameObject>(p_view, "m_pointTemplate");
		l_pointTemplate.transform.parent = l_info;
		TeamTween(Field<UISprite>(p_view, "m_pointIconTemplate").gameObject);
		foreach (string l_template in new[] { "m_enemyTemplate", "m_friendTemplate" })
		{
			GameObject l_icon = Field<GameObject>(p_view, l_template);
			l_icon.transform.parent = l_info;
			Child(l_icon, "icon").AddComponent<UISprite>();
			Child(l_icon, "bg").AddComponent<UISprite>();
		}
		Field<Transform>(p_view, "m_clampBottomLeft").position = new Vector3(-1000f, -1000f, 0f);
		Field<Transform>(p_view, "m_clampTopRight").position = new Vector3(1000f, 1000f, 0f);
		Field<List<UILabel>>(p_view, "m_teamName").Add(Child(p_view.gameObject, "team_name").AddComponent<UILabel>());
	}

	/// <summary>
	/// The world overlays: each template named after what it marks, its parts under its template root (the capture point's name, fills with their
	/// colour tweens and arrow; the name tag's name, health and armor fills and panel; the kill icon's panel; the hit
	/// numbers' panel and values; the damage arrow's animation; the grenade icon's arrow; the blockers' and stations'
	/// panels, the stations' key label and its text key), the distances over which the markers shrink and fade, the
	/// screen's edges.
	/// </summary>
	private static void WorldOverlays(GameWorldHUDView p_view)
	{
		GameWorldHUDView.CapturePoints l_points = Field<GameWorldHUDView.CapturePoints>(p_view, "m_capturePoints");
		l_points.TemplateRoot.name = "point_marker";
		l_points.StartShrinkDistance = 10f;
		l_points.EndShrinkDistance = 100f;
		l_points.StartShrinkScale = 1f;
		l_points.EndShrinkScale = 0.5f;
		Under(l_points.TemplateRoot, l_points.NameLabel, l_points.OwnerFill, l_points.ContestantFill, l_points.ArrowPivot);
		l_points.OwnerFill.gameObject.AddComponent<TweenColor>().enabled = false;
		l_points.ContestantFill.gameObject.AddComponent<TweenColor>().enabled = false;
		l_points.TemplateRoot.AddComponent<UIPanel>();
		GameWorldHUDView.PlayerOverlays l_tags = Field<GameWorldHUDView.PlayerOverlays>(p_view, "m_playerOverlays");
		l_tags.TemplateRoot.name = "name_tag";
		l_tags.StartShrinkDistance = 10f;
		l_tags.EndShrinkDistance = 60f;
		l_tags.TemplateRoot.AddComponent<UIPanel>();
		UILabel l_name = Child(l_tags.TemplateRoot, "name").AddComponent<UILabel>();
		l_tags.NameLabels.Add(l_name);
		Under(l_tags.TemplateRoot, l_tags.HealthFill, l_tags.ArmorFill);
		GameWorldHUDView.KillIcons l_kills = Field<GameWorldHUDView.KillIcons>(p_view, "m_killIcons");
		l_kills.TemplateRoot.name = "kill_icon";
		l_kills.TemplateRoot.AddComponent<UIPanel>();
		l_kills.TimeToStartFade = 1f;
		l_kills.FadeDuration = 1f;
		GameWorldHUDView.HitParticles l_hits = Field<GameWorldHUDView.HitParticles>(p_view, "m_hitParticles");
		l_hits.TemplateList.AddComponent<UIPanel>();
		l_hits.TimeToHide = 1f;
		l_hits.ValueHealth.transform.parent = l_hits.TemplateHealth.transform;
		l_hits.ValueArmor.transform.parent = l_hits.TemplateArmor.transform;
		l_hits.ValueCritical.transform.parent = l_hits.TemplateCritical.transform;
		GameWorldHUDView.DamageFeedbacks l_damage = Field<GameWorldHUDView.DamageFeedbacks>(p_view, "m_damageFeedbacks");
		l_damage.TemplateRoot.name = "damage_arrow";
		Animation l_arrow = l_damage.TemplateRoot.AddComponent<Animation>();
		AnimationClip l_flash = Clip("damage", 1f);
		l_arrow.AddClip(l_flash, l_flash.name);
		l_arrow.clip = l_flash;
		l_damage.TemplateRoot.SetActive(false);
		GameWorldHUDView.GrenadeIcons l_grenades = Field<GameWorldHUDView.GrenadeIcons>(p_view, "m_grenadeIcons");
		l_grenades.TemplateRoot.name = "grenade_icon";
		Under(l_grenades.TemplateRoot, l_grenades.ArrowPivot);
		GameWorldHUDView.BlockerOverlays l_blockers = Field<GameWorldHUDView.BlockerOverlays>(p_view, "m_blockerOverlays");
		l_blockers.StartShrinkDistance = 10f;
		l_blockers.EndShrinkDistance = 60f;
		l_blockers.EndShrinkScale = 0.5f;
		l_blockers.StartFadeDistance = 40f;
		l_blockers.EndFadeDistance = 80f;
		foreach (GameObject l_template in new[] { l_blockers.TemplateSafeBlue, l_blockers.TemplateBlockerBlue, l_blockers.TemplateSafeRed, l_blockers.TemplateBlockerRed })
		{
			l_template.AddComponent<UIPanel>();
		}
		GameWorldHUDView.ResupplyStations l_stations = Field<GameWorldHUDView.ResupplyStations>(p_view, "m_resupplyStations");
		l_stations.OverlayHeight = 1.5f;
		l_stations.StartShrinkDistance = 10f;
		l_stations.EndShrinkDistance = 60f;
		l_stations.EndShrinkScale = 0.5f;
		l_stations.StartFadeDistance = 40f;
		l_stations.EndFadeDistance = 80f;
		l_stations.TemplateNear.AddComponent<UIPanel>();
		l_stations.TemplateFar.AddComponent<UIPanel>();
		Under(l_stations.TemplateNear, l_stations.PressKeyLabel);
		KeyHolder(l_stations.PressKeyLabel, "hud_press_to_resupply");
		p_view.ScreenLeftReference.localPosition = new Vector3(-600f, 0f, 0f);
		p_view.ScreenRightReference.localPosition = new Vector3(600f, 0f, 0f);
		p_view.ScreenTopReference.localPosition = new Vector3(0f, 400f, 0f);
		p_view.ScreenBottomReference.localPosition = new Vector3(0f, -400f, 0f);
	}

	/// <summary>
	/// The scoreboard: the team table's row colours (grey, the player's yellow) and row template (its add-friend parts
	/// under it), the free for all table the same.
	/// </summary>
	private static void Scoreboard(ScoreboardScreen p_view)
	{
		foreach (string l_table in new[] { "m_teamScoreBoard", "m_FFAScoreBoard" })
		{
			ScoreBoardComponent l_board = Field<ScoreBoardComponent>(p_view, l_table);
			l_board.NormalColor = new Color(0.8f, 0.8f, 0.8f);
			l_board.HighlightedColor = Color.yellow;
			ScoreTableCell l_row = Field<ScoreTableCell>(l_board, "m_reference");
			foreach (string l_part in new[] { "m_goFriendAdded", "m_goAddFriendButton", "m_goRequestPending" })
			{
				Field<GameObject>(l_row, l_part).transform.parent = l_row.transform;
			}
		}
	}

	/// <summary>
	/// A team colour tween on the object's widget (a sprite when it has none), from Blue (played back, the MFA's) to Red
	/// (played forward, the SMOKE's), over a tenth of a second.
	/// </summary>
	private static TweenColor TeamTween(GameObject p_object)
	{
		if (p_object.GetComponent<UIWidget>() == null)
		{
			p_object.AddComponent<UISprite>();
		}
		TweenColor l_tween = p_object.AddComponent<TweenColor>();
		l_tween.from = Blue;
		l_tween.to = Red;
		l_tween.duration = 0.1f;
		l_tween.enabled = false;
		return l_tween;
	}

	private static GameObject Child(GameObject p_parent, string p_name)
	{
		GameObject l_child = new GameObject(p_name);
		l_child.transform.parent = p_parent.transform;
		return l_child;
	}

	/// <summary>Puts the parts (a field's placeholders) under their template's root, where the clones find them.</summary>
	private static void Under(GameObject p_template, params Component[] p_parts)
	{
		foreach (Component l_part in p_parts)
		{
			l_part.transform.parent = p_template.transform;
		}
	}

	/// <summary>A callout button: clicked, it plays the animation of p_root in that direction (showing it first).</summary>
	private static UIButtonPlayAnimation Callout(GameObject p_button, GameObject p_root, Direction p_direction)
	{
		UIButtonPlayAnimation l_play = p_button.AddComponent<UIButtonPlayAnimation>();
		l_play.target.Add(p_root.GetComponent<Animation>());
		l_play.playDirection = p_direction;
		l_play.ifDisabledOnPlay = EnableCondition.EnableThenPlay;
		return l_play;
	}

	/// <summary>An animation clip of that length, as the scene's assets hold it.</summary>
	private static AnimationClip Clip(string p_name, float p_length)
	{
		AnimationClip l_clip = new AnimationClip();
		l_clip.name = p_name;
		SceneField(l_clip, "m_length", p_length);
		return l_clip;
	}

	/// <summary>Sets a serialized field as the scene's data would (before the component wakes).</summary>
	private static void SceneField(Object p_owner, string p_field, object p_value)
	{
		p_owner.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_owner, p_value);
	}
	#endregion
}
