using System;
using System.Collections.Generic;
using Branevia.Ballistic.Party;
using com.branevia.fps.maps;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using jabber.server;
using StandIn.Chat;
using UnityEngine;

/// <summary>
/// A match of the client on the game server stand-in, up to its end: the client booted to the home screen
/// (BootSession, with the chat server; no party or new player's match left from another test), playing as a player
/// does (Play and a nickname typed, a fresh profile having none, for the game the matchmaking finds; the tournament's
/// join; or a party's game), on the map with the mode ready and, when asked, spawned from the spawn screen. Dispose
/// ends the BootSession.
/// </summary>
internal sealed class EndOfMatchSession : IDisposable
{
	/// <summary>The event of the game server's event settings (a tournament).</summary>
	public const int EVENT = 1;

	private const string END_ROOT = "UI_EndGame";

	public BootSession Boot { get; private set; }

	public EsGameServer Server
	{
		get { return Boot.Server; }
	}

	/// <summary>The mode of the match (the map's team deathmatch mode).</summary>
	public BaseGameMode Mode { get; private set; }

	/// <summary>The end scoreboard of the match UI (moved to the end UI when the end scene has loaded).</summary>
	public EndGameScoreBoardView Scoreboard { get; private set; }

	/// <summary>The other player of the match, on the other team (see Fight).</summary>
	public OtherPlayer Enemy { get; private set; }

	/// <summary>The server's spawn of the player (null until it spawned) and its soldier, once Fight made it.</summary>
	private SpawnEvent m_spawn;
	private LocalSoldier m_soldier;

	/// <summary>The owner of the party the player plays in (InPartyMatch).</summary>
	private OtherPlayer m_partyOwner;

	private EndOfMatchSession()
	{
		Boot = new BootSession();
		// A page load starts the game afresh: no new player's match asked for yet.
		MatchmakingController.m_onBoardingMatch = false;
		Server.SpawnInvincibleTime = 0;
		// The chat server the launch data names, as the program starts it.
		ChatServers.Register(Boot.LaunchData.Chat.ChatResource, new ChatServer(Boot.LaunchData.Chat.ChatPassword));
	}

	/// <summary>
	/// Boots to the home screen and plays: Play, a nickname typed and Continue (a fresh profile has none), for the game
	/// the matchmaking finds (a new player's first match: team deathmatch on SUNNSQUARE_MALL), or, with p_event, the
	/// tournament's join on the home screen's tournament button (the event's game); steps until the map is loaded and the
	/// mode ready. With p_spawn the player then goes past the first match's intro and spawns from the spawn screen (the
	/// Vanguard's card, Spawn: its first loadout), and the server spawns it.
	/// </summary>
	public static EndOfMatchSession InMatch(bool p_spawn, bool p_event = false)
	{
		return Play((p_session, p_menu) =>
		{
			MainMenuScreenView l_home = p_menu.Find(BallisticUI.ViewPath.MainMenu).GetComponent<MainMenuScreenView>();
			if (p_event)
			{
				// The tournament's schedule is read on the server's clock.
				Check(BootSession.StepForRealTime(() => NetworkManager.networkManager.clock.LockedInServerTime, 5000), "the clock did not lock");
				Player.Click(l_home, "tournament_button");
				Host.Step();
				Player.Click(p_menu.Find(BallisticModal.ModalPath.Tournament), "m_button");
			}
			else
			{
				PlayNow();
			}
		}, p_spawn);
	}

	/// <summary>
	/// On the home screen of a fresh profile (no nickname yet), Play, a nickname typed and Continue: the queued game
	/// (a new player's first match, team deathmatch on SUNNSQUARE_MALL) is asked for.
	/// </summary>
	public static void PlayNow()
	{
		Transform l_menu = GameObject.Find("UI_Menu").transform;
		Player.Click(l_menu.Find(BallisticUI.ViewPath.MainMenu), "play_button");
		Host.Step();
		PlayerAliasView l_alias = l_menu.Find(OnBoardingUI.ViewPath.AliasView).GetComponent<PlayerAliasView>();
		l_alias.transform.Find("m_inputField").GetComponent<UIInput>().text = "Rookie";
		Host.Step();
		Player.Click(l_alias, "m_continueButton");
	}

	/// <summary>
	/// Boots to the home screen, where another player makes a party for team deathmatch on SUNNSQUARE_MALL and invites
	/// the player: the player accepts in the invitation popup and gets ready on its row of the party lobby, the owner
	/// starts the party's game; steps until the map is loaded and the mode ready, the player a member of the party.
	/// </summary>
	public static EndOfMatchSession InPartyMatch()
	{
		return Play((p_session, p_menu) =>
		{
			OtherPlayer l_owner = p_session.m_partyOwner = new OtherPlayer(p_session.Server, "owner");
			l_owner.Send("PTY", Party(PartyRequestType.CREATE));
			Check(Host.StepUntil(() => l_owner.PartyRoomId >= 0, 30), "no party made");
			EsObject l_info = Party(PartyRequestType.UPDATE_INFO);
			l_info.setByte("c", (byte)GameMap.SUNNSQUARE_MALL);
			l_info.setByte("b", (byte)GameModeType.TeamDeathMatch);
			l_info.setByte("d", 0);
			l_owner.Send("PTC", l_info, l_owner.PartyRoomId);
			EsObject l_invite = Party(PartyRequestType.INVITE);
			l_invite.setString("u", PlatformLaunch.PlayerGukey);
			l_owner.Send("PTY", l_invite);
			Transform l_popup = p_menu.Find(BallisticModal.ModalPath.PartyInvitation);
			Check(Host.StepUntil(() => l_popup.gameObject.activeInHierarchy, 60), "no invitation popup");
			Player.Click(l_popup, "m_goInvite/accept");
			Transform l_lobby = p_menu.Find(BallisticModal.ModalPath.InviteFriends);
			Transform l_ready = null;
			Check(Host.StepUntil(() => (l_ready = ReadyButton(l_lobby)) != null, 60), "no row of the player in the party lobby");
			Player.Click(l_ready);
			Check(Host.StepUntil(() => l_owner.Of("PTC", (byte)PartyEventType.READY).Count > 0, 30), "the player did not get ready");
			l_owner.Send("PTC", Party(PartyRequestType.START), l_owner.PartyRoomId);
		}, false);
	}

	/// <summary>
	/// Boots to the home screen, joins a game by the player's acts (p_join, given the menu's UI root) and steps until its
	/// mode is ready; with p_spawn the player spawns (Spawn).
	/// </summary>
	private static EndOfMatchSession Play(Action<EndOfMatchSession, Transform> p_join, bool p_spawn)
	{
		EndOfMatchSession l_session = new EndOfMatchSession();
		try
		{
			Check(l_session.Boot.BootToHome(), "the home screen did not show");
			Check(Host.StepUntil(() => XmppController.Instance.IsOnline, 400), "the chat did not sign in");
			p_join(l_session, GameObject.Find("UI_Menu").transform);
			l_session.Ready(p_spawn);
			return l_session;
		}
		catch
		{
			l_session.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Next match on the post-match menu (after EndMatch): steps until the next match's mode is ready; with p_spawn the
	/// player spawns (the other player of this match left behind).
	/// </summary>
	public void PlayAgain(bool p_spawn)
	{
		Player.Click(EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults), "play_again");
		if (Enemy != null)
		{
			Enemy.Leave();
			Enemy = null;
		}
		m_spawn = null;
		m_soldier = null;
		Ready(p_spawn);
	}

	/// <summary>
	/// Another player joins the match (on the other team) and the spawned player kills it p_kills times in a row with
	/// its rifle, the enemy spawning again each time 10 m ahead of the player's soldier (made at the first fight): the
	/// trigger held until the enemy dies. Kills a few frames apart are multi kills for the server.
	/// </summary>
	public void Fight(int p_kills)
	{
		if (m_soldier == null)
		{
			m_soldier = LocalSoldier.Make(m_spawn);
			// Its own death and the match's end would run the integrity check.
			m_soldier.Unhook();
		}
		JoinEnemy();
		Transform l_me = m_soldier.Character.transform;
		for (int i = 0; i < p_kills; i++)
		{
			GameClient l_enemy = SpawnEnemy();
			Transform l_target = RemoteSoldier.Of(l_enemy).transform;
			// Each spawn puts the soldier out of sight (its player's state packets would place it): then it is put ahead.
			Check(Host.StepUntil(() => l_target.gameObject.activeSelf && l_target.position.y < -1000f, 90), "the enemy's soldier did not spawn");
			l_target.position = l_me.position + l_me.forward * 10f;
			l_target.rotation = Quaternion.LookRotation(-l_me.forward);
			Host.Step();
			Host.PressMouseButton(0);
			bool l_killed = Host.StepUntil(() => !l_enemy.spawned, 60);
			Host.ReleaseMouseButton(0);
			Host.Step();
			Check(l_killed, "the enemy did not die");
		}
	}

	/// <summary>Another player joins the match (on the other team), spawns and kills the player (a hit of 300 damage).</summary>
	public void BeKilled()
	{
		JoinEnemy();
		SpawnEnemy();
		Enemy.SendToGame(global::InMatch.Hit(UserProfile.LocalGameClient.gameClientId, 300f).ToEsObject());
		Check(Host.StepUntil(() => !UserProfile.LocalGameClient.spawned, 30), "the player did not die");
	}

	/// <summary>
	/// The game server ends the match; steps until the end scene's screens are built and the scoreboard can be
	/// clicked on (or fails the frame budget).
	/// </summary>
	public void EndMatch()
	{
		Check(Server.EndGame(NetworkManager.networkManager.roomController.RoomId), "no match to end");
		Check(Host.StepUntil(() => Application.loadedLevelName == "3_end_game" && QCApplication.Instance.UI.MenuMatchResults != null, 600), "the end screens did not come");
		Host.Step();
	}

	/// <summary>The view (or other component) at the path under the end-of-match UI root.</summary>
	public T EndView<T>(string p_path) where T : Component
	{
		return GameObject.Find(END_ROOT).transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The component on the scene's object under p_owner at the path (a field's placeholder is named after the field).</summary>
	public static T Part<T>(Component p_owner, string p_path) where T : Component
	{
		return p_owner.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The text of the label under p_owner at the path.</summary>
	public static string Text(Component p_owner, string p_path)
	{
		return Part<UILabel>(p_owner, p_path).text;
	}

	/// <summary>The game server's platform requests ("U") with that action, received so far.</summary>
	public List<EsObject> PlatformRequests(PlatformManager.Action p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		foreach (PluginRequest l_request in new List<PluginRequest>(Server.PluginRequests))
		{
			if (l_request.PluginName == "U" && l_request.Parameters.getByte("a") == (byte)p_action)
			{
				l_found.Add(l_request.Parameters);
			}
		}
		return l_found;
	}

	public void Dispose()
	{
		if (PartyServices.Instance.HasParty)
		{
			PartyServices.Instance.DroppedFromRoom();
		}
		ChatServers.Unregister(Boot.LaunchData.Chat.ChatResource);
		Boot.Dispose();
		LocalCharacter.Instance = null;
		LocalCharacter.showArms = false;
		UserProfile.LocalGameClient = null;
		GameController.localGameClient = null;
	}

	private void JoinEnemy()
	{
		if (Enemy == null)
		{
			Enemy = new OtherPlayer(Server, "enemy");
			Enemy.RequestGame(NetworkManager.networkManager.roomController.CurrentRoomInfo.map.Map, GameModeType.TeamDeathMatch);
			Check(Host.StepUntil(() => NetworkManager.networkManager.gameController.GetClientByGukey(Enemy.Name) != null, 30), "the enemy did not join");
		}
	}

	/// <summary>Steps until the match the player asked for has its mode ready and hooked; with p_spawn the player spawns.</summary>
	public void Ready(bool p_spawn)
	{
		Check(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
			&& GameController.gameController.gameMode.state == GameModeState.Ready && GameController.gameController.gameMode.localClient != null, 600), "the match did not start");
		// The game controller hooks the mode's events the frame after the mode registered itself.
		Host.Step(2);
		Mode = GameController.gameController.gameMode;
		Scoreboard = GameObject.Find("UI_Game").transform.Find(BallisticUI.ViewPath.EndBoardScoreboardView).GetComponent<EndGameScoreBoardView>();
		if (p_spawn)
		{
			Spawn();
		}
	}

	/// <summary>
	/// Past the first match's intro if it shows (its Continue), the player picks the Vanguard's card on the spawn screen
	/// and presses Spawn; steps until the server's spawn came.
	/// </summary>
	private void Spawn()
	{
		Transform l_ui = GameObject.Find("UI_Game").transform;
		Transform l_view = l_ui.Find(BallisticUI.ViewPath.SpawnView);
		Check(Host.StepUntil(() => QCApplication.Instance.UI.OnBoarding.FirstMatch.IsVisible || l_view.gameObject.activeInHierarchy, 300), "no spawn screen");
		if (QCApplication.Instance.UI.OnBoarding.FirstMatch.IsVisible)
		{
			Player.Click(l_ui.Find(OnBoardingUI.ViewPath.FirstMatchView + "/continue"));
			Host.Step(2);
		}
		OnSpawn l_listener = p_evt =>
		{
			if (p_evt.Sender.isMe)
			{
				m_spawn = p_evt;
			}
		};
		NetworkManager.networkManager.gameController.onSpawn += l_listener;
		Player.Click(l_view, "m_heroes/Vanguard/unlocked");
		Player.Click(l_view, "m_respawnButton");
		bool l_spawned = Host.StepUntil(() => m_spawn != null, 100);
		NetworkManager.networkManager.gameController.onSpawn -= l_listener;
		Check(l_spawned, "the player did not spawn");
	}

	private GameClient SpawnEnemy()
	{
		EsObject l_ready = new EsObject();
		l_ready.setByte("a", (byte)NetworkGameAction.READY_TO_SPAWN);
		l_ready.setBoolean("rts", true);
		l_ready.setString("l", LocalSoldier.LOADOUT);
		Enemy.SendToGame(l_ready);
		GameClient l_enemy = NetworkManager.networkManager.gameController.GetClientByGukey(Enemy.Name);
		Check(Host.StepUntil(() => l_enemy.spawned, 30), "the enemy did not spawn");
		return l_enemy;
	}

	/// <summary>The ready button of the player's own row in the party lobby (named after the member); null when none.</summary>
	private static Transform ReadyButton(Transform p_lobby)
	{
		foreach (Transform l_part in p_lobby.GetComponentsInChildren<Transform>())
		{
			if (l_part.name.EndsWith("_" + UserProfile.Instance.ScreenName) && l_part.Find("m_btnReady") != null)
			{
				return l_part.Find("m_btnReady");
			}
		}
		return null;
	}

	private static EsObject Party(PartyRequestType p_request)
	{
		EsObject l_request = new EsObject();
		l_request.setByte("a", (byte)p_request);
		return l_request;
	}

	private static void Check(bool p_arrived, string p_message)
	{
		if (!p_arrived)
		{
			throw new TimeoutException(p_message);
		}
	}
}
