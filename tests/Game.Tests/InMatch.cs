// The tests' match session: the client booted, in a game of a map and mode a player picked in the lobby, the mode ready.
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using jabber.client;
using jabber.protocol.client;
using jabber.server;
using StandIn.Chat;
using UnityEngine;

/// <summary>
/// The client in a match on the game server stand-in, for the in-match actions and the HUD: booted to
/// its home screen (BootSession) as a returning player (MatchmakingScene.ReturningPlayer), in the game of the map and
/// mode picked in the lobby (a team deathmatch on the first map unless told), the map loaded by matchmaking's game
/// start (so the map loader built the match screens), the mode ready and the spawn screen shown (the player is past its
/// first match: no intro). The maps and the match UI are Scenes' (the team deathmatch's spawn point of team MFA at
/// (-50, 0, 0)). The player is on team MFA; other players join as OtherPlayers (Join), the first on SMOKE, the next on
/// MFA; the player's soldier is LocalSoldier's, the others' RemoteSoldier's. Spawn protection is off on the server
/// unless asked for. With a chat server stand-in, players sign in to it (Chat).
/// </summary>
internal sealed class InMatch : IDisposable
{
	public BootSession Boot { get; private set; }

	public BaseGameMode Mode { get; private set; }

	public EsGameServer Server
	{
		get { return Boot.Server; }
	}

	public NetworkManager Network
	{
		get { return NetworkManager.networkManager; }
	}

	public NetworkGameController Clients
	{
		get { return NetworkManager.networkManager.gameController; }
	}

	/// <summary>The player's game client.</summary>
	public GameClient Me
	{
		get { return UserProfile.LocalGameClient; }
	}

	private int m_requestsBefore;

	/// <summary>The address of the chat server stand-in of the match (null when it has none), and the players signed in to it.</summary>
	private string m_chat;
	private readonly List<JabberClient> m_chatClients = new List<JabberClient>();

	private InMatch()
	{
		Boot = new BootSession();
		// A page load starts the game afresh: no new player's match asked for yet.
		MatchmakingController.m_onBoardingMatch = false;
	}

	/// <summary>
	/// Boots a returning player; the player presses Play, picks the first tier (a tournament runs), the map and mode
	/// with the lobby's arrows and presses its start; steps until the mode is ready and hooked and the spawn screen
	/// shows (Home, StartGame, Ready).
	/// </summary>
	public static InMatch Play(Action<EsGameServer> p_adjust = null, GameMap p_map = GameMap.CORPORATE_PARK, GameModeType p_mode = GameModeType.TeamDeathMatch, bool p_chat = false, bool p_spawnProtection = false)
	{
		InMatch l_match = Home(p_adjust, p_chat, p_spawnProtection);
		try
		{
			l_match.StartGame(p_map, p_mode);
			l_match.Ready();
			return l_match;
		}
		catch
		{
			l_match.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Boots a returning player to its home screen, in no game yet. The game server's data may be changed in p_adjust
	/// before the login (the new player's data, which the returning player's record is made from). With p_chat a chat
	/// server stand-in answers at the launch data's chat address (see Chat); with p_spawnProtection the server keeps its
	/// spawn protection.
	/// </summary>
	public static InMatch Home(Action<EsGameServer> p_adjust = null, bool p_chat = false, bool p_spawnProtection = false)
	{
		InMatch l_match = new InMatch();
		try
		{
			if (!p_spawnProtection)
			{
				l_match.Server.SpawnInvincibleTime = 0;
			}
			if (p_adjust != null)
			{
				p_adjust(l_match.Server);
			}
			MatchmakingScene.ReturningPlayer(0)(l_match.Server);
			if (p_chat)
			{
				l_match.m_chat = l_match.Boot.LaunchData.Chat.ChatResource;
				ChatServers.Register(l_match.m_chat, new ChatServer(l_match.Boot.LaunchData.Chat.ChatPassword));
			}
			Check(l_match.Boot.BootToHome(), "no home screen");
			Check(!p_chat || Host.StepUntil(() => XmppController.Instance.IsOnline, 400), "the chat did not sign in");
			// The player plays with the default keys (the profile, kept for the process, may hold another test's).
			OptionControls.SetDefaultSettings(OptionControls.currentControls);
			return l_match;
		}
		catch
		{
			l_match.Dispose();
			throw;
		}
	}

	/// <summary>
	/// On the home screen, the player presses Play, picks the first tier, the map and mode with the lobby's arrows and
	/// presses its start: matchmaking joins the game and loads its map.
	/// </summary>
	public void StartGame(GameMap p_map, GameModeType p_mode)
	{
		MatchmakingScene.Play();
		Player.Click(BallisticScreenController.Root.transform.Find(BallisticModal.ModalPath.LevelSelection), "bracket_0/m_selectButton");
		Host.Step();
		InviteFriendsModal l_lobby = BallisticScreenController.Root.transform.Find(BallisticModal.ModalPath.InviteFriends).GetComponent<InviteFriendsModal>();
		MatchmakingScene.PickMapAndMode(l_lobby, p_map, p_mode);
		MatchmakingScene.Start(l_lobby);
	}

	/// <summary>Steps until the game's mode is ready and hooked and the spawn screen shows (the player is past its first match: no intro).</summary>
	public void Ready()
	{
		Check(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
			&& GameController.gameController.gameMode.state == GameModeState.Ready && GameController.gameController.gameMode.localClient != null, 900), "the mode did not get ready");
		// The game controller hooks the mode's events the frame after the mode registered itself; the map's loading
		// screen goes and the spawn screen, the only way to a spawn, shows.
		Host.Step(2);
		Check(Host.StepUntil(() => QCApplication.Instance.UI.Spawn.IsVisible, 100), "no spawn screen");
		Mode = GameController.gameController.gameMode;
		m_requestsBefore = Server.PluginRequests.Count;
	}

	#region Players
	/// <summary>Another player joining the game; with p_spawn it spawns with its first loadout at once.</summary>
	public OtherPlayer Join(string p_name, bool p_spawn = true)
	{
		OtherPlayer l_player = new OtherPlayer(Server, p_name);
		l_player.RequestGame(Network.roomController.CurrentRoomInfo.map.Map, GameController.gameModeType);
		Check(Host.StepUntil(() => l_player.RoomId >= 0 && Clients.GetClientByGukey(p_name) != null, 30), p_name + " did not join");
		if (p_spawn)
		{
			l_player.Spawn();
			Check(Host.StepUntil(() => Clients.GetClientByGukey(p_name).spawned, 30), p_name + " did not spawn");
		}
		return l_player;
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
		l_hit.weaponModel = LocalSoldier.RIFLE;
		l_hit.weaponId = LocalSoldier.RIFLE;
		return l_hit;
	}
	#endregion

	/// <summary>The game plugin requests with that action the server received since the mode got ready.</summary>
	public List<EsObject> ReceivedOf(NetworkGameAction p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		for (int i = m_requestsBefore; i < Server.PluginRequests.Count; i++)
		{
			PluginRequest l_request = Server.PluginRequests[i];
			if (l_request.PluginName == ElectroServerConstants.GameControllerPluginName && l_request.Parameters.getByte("a") == (byte)p_action)
			{
				l_found.Add(l_request.Parameters);
			}
		}
		return l_found;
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
		Host.Reset();
	}

	#region Match UI
	private const string ROOT = "UI_Game";

	/// <summary>The view (or other component) at the path under the match UI root.</summary>
	public static T View<T>(string p_path) where T : Component
	{
		return GameObject.Find(ROOT).transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>A private field of a component (its parts as the scene sets them).</summary>
	public static T Field<T>(object p_owner, string p_field)
	{
		return (T)p_owner.GetType().GetField(p_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(p_owner);
	}
	#endregion

	private static void Check(bool p_arrived, string p_message)
	{
		if (!p_arrived)
		{
			throw new TimeoutException(p_message);
		}
	}
}
