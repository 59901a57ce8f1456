using System;
using System.Collections.Generic;
using Branevia.Ballistic.Party;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.fps.maps;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;

/// <summary>
/// A match of the client on the game server stand-in, up to its end (area J): the client booted to the home screen
/// (BootSession; no party or new player's match left from another test), playing as a player does (Play, a nickname,
/// the game the matchmaking finds; or an event's game), on the map with the mode ready and, when asked, spawned with
/// its first loadout. Dispose ends the BootSession.
/// </summary>
internal sealed class EndOfMatchSession : IDisposable
{
	/// <summary>The event of the game server's event settings (a tournament).</summary>
	public const int EVENT = 1;

	/// <summary>The player's first loadout on a fresh profile.</summary>
	public const string LOADOUT = "loadout-1";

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

	private EndOfMatchSession()
	{
		Boot = new BootSession();
		// A page load starts the game afresh: no new player's match asked for yet.
		MatchmakingController.m_onBoardingMatch = false;
		Server.SpawnInvincibleTime = 0;
	}

	/// <summary>
	/// Boots to the home screen and plays: Play, a nickname (a fresh profile has none), then the game the matchmaking
	/// finds (a new player's first match: team deathmatch on SUNNSQUARE_MALL), or, with p_event, the event's game as
	/// the event screens ask for it (MatchmakingController.JoinEvent); steps until the map is loaded and the mode
	/// ready. With p_spawn the player then asks to spawn with its first loadout, and the server spawns it.
	/// </summary>
	public static EndOfMatchSession InMatch(bool p_spawn, bool p_event = false)
	{
		EndOfMatchSession l_session = new EndOfMatchSession();
		try
		{
			Check(l_session.Boot.BootToHome(), "the home screen did not show");
			if (p_event)
			{
				QCApplication.Instance.Matchmaking.JoinEvent(EVENT);
			}
			else
			{
				Transform l_menu = GameObject.Find("UI_Menu").transform;
				l_menu.Find(BallisticUI.ViewPath.MainMenu).GetComponent<MainMenuScreenView>().PlayNow();
				Host.Step();
				PlayerAliasView l_alias = l_menu.Find(OnBoardingUI.ViewPath.AliasView).GetComponent<PlayerAliasView>();
				l_alias.transform.Find("m_inputField").GetComponent<UIInput>().text = "Rookie";
				l_alias.AcceptNickname();
			}
			Check(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
				&& GameController.gameController.gameMode.state == GameModeState.Ready && GameController.gameController.gameMode.localClient != null, 600), "the match did not start");
			// The game controller hooks the mode's events the frame after the mode registered itself.
			Host.Step(2);
			l_session.Mode = GameController.gameController.gameMode;
			l_session.Scoreboard = GameObject.Find("UI_Game").transform.Find(BallisticUI.ViewPath.EndBoardScoreboardView).GetComponent<EndGameScoreBoardView>();
			if (p_spawn)
			{
				l_session.Mode.selectedLoadout = new PlayerLoadout();
				l_session.Mode.selectedLoadout.ItemId = LOADOUT;
				l_session.Mode.EnableSpawn();
				Check(Host.StepUntil(() => UserProfile.LocalGameClient.spawned, 100), "the player did not spawn");
			}
			return l_session;
		}
		catch
		{
			l_session.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Another player joins the match (on the other team) and the spawned player kills it p_kills times in a row,
	/// the enemy spawning again each time, as the player's weapon reports its hits (a hit of 300 damage with the
	/// standard assault rifle). Kills a few frames apart are multi kills for the server.
	/// </summary>
	public void Fight(int p_kills)
	{
		JoinEnemy();
		for (int i = 0; i < p_kills; i++)
		{
			GameClient l_enemy = SpawnEnemy();
			UserHitEvent l_hit = new UserHitEvent();
			l_hit.victimGameClientId = l_enemy.gameClientId;
			l_hit.bodyPartHit = 2;
			l_hit.damage = 300f;
			l_hit.weaponCategory = WeaponCategory.AssaultRifle;
			l_hit.weaponModel = "ar_standard";
			l_hit.weaponId = "ar_standard";
			NetworkManager.networkManager.gameController.RaiseNetworkEvent(l_hit);
			Check(Host.StepUntil(() => !l_enemy.spawned, 30), "the enemy did not die");
		}
	}

	/// <summary>Another player joins the match (on the other team), spawns and kills the player (a hit of 300 damage).</summary>
	public void BeKilled()
	{
		JoinEnemy();
		SpawnEnemy();
		UserHitEvent l_hit = new UserHitEvent();
		l_hit.victimGameClientId = UserProfile.LocalGameClient.gameClientId;
		l_hit.bodyPartHit = 2;
		l_hit.damage = 300f;
		l_hit.weaponCategory = WeaponCategory.AssaultRifle;
		l_hit.weaponModel = "ar_standard";
		l_hit.weaponId = "ar_standard";
		Enemy.SendToGame(l_hit.ToEsObject());
		Check(Host.StepUntil(() => !UserProfile.LocalGameClient.spawned, 30), "the player did not die");
	}

	/// <summary>
	/// The game server ends the match; steps until the end scene's screens are built and the scoreboard can be
	/// clicked on (or fails the frame budget).
	/// </summary>
	public void EndMatch()
	{
		Check(Server.EndGame(NetworkManager.networkManager.roomController.RoomId), "no match to end");
		Check(Host.StepUntil(() => QCApplication.Instance.UI.MenuMatchResults != null, 600), "the end screens did not come");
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
		Boot.Dispose();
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

	private GameClient SpawnEnemy()
	{
		EsObject l_ready = new EsObject();
		l_ready.setByte("a", (byte)NetworkGameAction.READY_TO_SPAWN);
		l_ready.setBoolean("rts", true);
		l_ready.setString("l", LOADOUT);
		Enemy.SendToGame(l_ready);
		GameClient l_enemy = NetworkManager.networkManager.gameController.GetClientByGukey(Enemy.Name);
		Check(Host.StepUntil(() => l_enemy.spawned, 30), "the enemy did not spawn");
		return l_enemy;
	}

	private static void Check(bool p_arrived, string p_message)
	{
		if (!p_arrived)
		{
			throw new TimeoutException(p_message);
		}
	}
}
