using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using com.branevia.platform;

/// <summary>
/// The client in a team deathmatch on the game server stand-in, for the in-match actions (area H): booted to its home
/// screen (BootSession), in the room of the game it asked for, the map loaded as matchmaking loads it and the mode
/// ready. The map and the match UI are Scenes' (the mode's spawn point of team MFA at (-50, 0, 0)). The player is on
/// team MFA; other players join as OtherPlayers (Join), the first on SMOKE, the next on MFA. Spawn protection is off on
/// the server.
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

	/// <summary>The player's game client.</summary>
	public GameClient Me
	{
		get { return UserProfile.LocalGameClient; }
	}

	private int m_requestsBefore;

	private InMatch()
	{
		Boot = new BootSession();
		Boot.Server.SpawnInvincibleTime = 0;
		// A page load starts the game afresh: no new player's match asked for yet.
		MatchmakingController.m_onBoardingMatch = false;
	}

	/// <summary>
	/// Boots, joins a team deathmatch and loads its map; steps until the mode is ready and hooked. The game server's data
	/// may be changed in p_adjust before the login.
	/// </summary>
	public static InMatch Play(Action<EsGameServer> p_adjust = null)
	{
		InMatch l_match = new InMatch();
		try
		{
			if (p_adjust != null)
			{
				p_adjust(l_match.Server);
			}
			Check(l_match.Boot.BootToHome(), "no home screen");
			// The player plays with the default keys (the profile, kept for the process, may hold another test's).
			OptionControls.SetDefaultSettings(OptionControls.currentControls);
			RoomInfo l_room = l_match.Boot.JoinRoom();
			Check(l_room != null, "no room");
			GameController.gameModeType = l_room.RoomGameMode;
			MapLoader.Instance.LoadMap(l_room.map);
			Check(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
				&& GameController.gameController.gameMode.state == GameModeState.Ready && GameController.gameController.gameMode.localClient != null, 600), "the mode did not get ready");
			// The game controller hooks the mode's events the frame after the mode registered itself.
			Host.Step(2);
			l_match.Mode = GameController.gameController.gameMode;
			l_match.m_requestsBefore = l_match.Server.PluginRequests.Count;
			return l_match;
		}
		catch
		{
			l_match.Dispose();
			throw;
		}
	}

	/// <summary>Another player joining the game; with p_spawn it spawns with its first loadout at once.</summary>
	public OtherPlayer Join(string p_name, bool p_spawn)
	{
		OtherPlayer l_player = new OtherPlayer(Server, p_name);
		l_player.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);
		Check(Host.StepUntil(() => l_player.RoomId >= 0 && Network.gameController.GetClientByGukey(p_name) != null, 30), p_name + " did not join");
		if (p_spawn)
		{
			Gameplay.MatchHarness.Spawn(l_player);
			Check(Host.StepUntil(() => Network.gameController.GetClientByGukey(p_name).spawned, 30), p_name + " did not spawn");
		}
		return l_player;
	}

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
		Boot.Dispose();
		LocalCharacter.Instance = null;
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
