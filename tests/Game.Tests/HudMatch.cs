using System;
using System.Collections.Generic;
using System.Reflection;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using Ballistic.Sound;
using com.branevia.ballistic.model.settings;
using Electrotank.Electroserver5.Api;
using GameServer;
using jabber.client;
using jabber.protocol.client;
using jabber.server;
using StandIn.Chat;
using UnityEngine;

/// <summary>
/// A match of the client on the game server stand-in, for the HUD (area I): the client booted to its home screen
/// (BootSession) and in a game of the map and mode it asked for, as matchmaking loads it, so the map loader built the
/// match screens (QCApplication.InitializeGameScreen). The maps and the match UI are Scenes' (every map of the game
/// server's configuration registered). Other players are OtherPlayers, their soldiers placed as their spawners make them
/// (PlaceCharacter); the player's soldier is built as the spawn system builds it, held before its integrity check
/// (SpawnSoldier). With a chat server stand-in, players sign in to it (Chat).
/// </summary>
internal sealed class HudMatch : IDisposable
{
	/// <summary>The player's first loadout on a fresh profile.</summary>
	public const string LOADOUT = "loadout-1";

	/// <summary>Where the player's soldier is placed (the team deathmatch's MFA spawn point), facing along +z.</summary>
	public static readonly Vector3 SoldierPosition = new Vector3(-50f, 0f, 0f);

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
		RegisterMaps(Boot.Server);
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
	/// The player asks to spawn: with p_ask as it does it (clicks on the spawn screen), else with its first loadout as the
	/// spawn screen does; steps until the server spawned it. Returns the server's spawn.
	/// </summary>
	public SpawnEvent RequestSpawn(Action p_ask = null)
	{
		SpawnEvent l_spawn = null;
		Clients.onSpawn += p_spawn =>
		{
			if (p_spawn.Sender.isMe)
			{
				l_spawn = p_spawn;
			}
		};
		if (p_ask != null)
		{
			p_ask();
		}
		else
		{
			Mode.selectedLoadout = new PlayerLoadout();
			Mode.selectedLoadout.ItemId = LOADOUT;
			Mode.EnableSpawn();
		}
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
	/// sounds and animations (none), its shooting data (a magazine of 30, 90 in reserve) and its aiming data (precision
	/// 80 from the hip).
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
		l_controller.animationData = ScriptableObject.CreateInstance<AnimationData>();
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

	/// <summary>Registers Scenes' map scenes of the game server's map configuration (setting type ServerMapInfo: map list "l", scene "b").</summary>
	public static void RegisterMaps(EsGameServer p_server)
	{
		foreach (EsObject l_setting in p_server.Settings)
		{
			if (l_setting.getByte("a") == (byte)SettingType.ServerMapInfo)
			{
				foreach (EsObject l_map in l_setting.getEsObjectArray("l"))
				{
					Host.RegisterScene(l_map.getString("b"), Scenes.Builder(l_map.getString("b")));
				}
			}
		}
	}

	private static void Check(bool p_arrived, string p_message)
	{
		if (!p_arrived)
		{
			throw new TimeoutException(p_message);
		}
	}
}
