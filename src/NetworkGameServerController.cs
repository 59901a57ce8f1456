using System;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Branevia.Ballistic.Business.Login;
using Branevia.Integration.Rumble;
using com.branevia.platform;

/// <summary>
/// The game server connection: the login (ElectroServer login, then the login plugin's steps and
/// the data syncs LoginController runs), the platform actions of PlatformManager, the matchmaking
/// requests and the server's notices.
/// </summary>
public class NetworkGameServerController : NetworkBaseServer
{
	#region Constants
	private const string LOGIN_PLUGIN_NAME = "LoginPlugin";

	/// <summary>
	/// Key of the player profile in the reply to PlatformManager.Action.UpdateUserInfo ("a" holds
	/// the action, so the profile, whose own "a" is the rating, comes nested).
	/// </summary>
	private const string USER_PROFILE = "b";

	private const string GAME_MODE = "b";
	private const string GAME_MAP = "c";
	private const string BRACKET = "d";
	private const string EVENT_ID = "e";
	private const string SUCCESS = "s";
	private const string HOST = "h";
	private const string PORT = "t";
	private const string CONNECTED_USERS = "u";

	/// <summary>
	/// Codes under "a" of the messages exchanged with the node controller plugin
	/// (ElectroServerConstants.BallisticNodeControllerPluginName), which finds games.
	/// </summary>
	private enum MatchmakingAction : byte
	{
		REQUEST_GAME,
		REQUEST_TOURNAMENT_GAME,
		CANCEL_MATCHMAKING,
		GAME_RECEIVED,
		JOIN_MATCHMAKING,
		KEEP_ALIVE
	}
	#endregion

	#region Events
	/// <summary>
	/// The server put this client into matchmaking without its own request (a party game start).
	/// </summary>
	public event System.Action onJoinMatchmaking;

	/// <summary>
	/// Answer to RequestGame or RequestTournamentGame: whether a game was found, and the address of
	/// the server holding it. The room join follows through the room controller.
	/// </summary>
	public event System.Action<bool, string, int> onGameReceived;

	/// <summary>
	/// The server's periodic notice with the number of connected users.
	/// </summary>
	public event System.Action<int> onKeepAlive;
	#endregion

	/// <summary>
	/// Made once with the controller, so listeners of the login screens stay attached across
	/// connections.
	/// </summary>
	public LoginController LoginController { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		LoginController = new LoginController();
		InitializeClock(true);
	}

	/// <summary>
	/// The base drops every listener of the server events, the network components' own among them,
	/// so the components are switched on again.
	/// </summary>
	protected override void OnLevelWasLoaded(int p_level)
	{
		base.OnLevelWasLoaded(p_level);
		m_networkManager.EnableComponents();
	}

	/// <summary>
	/// Connects to the game server named in the launch data.
	/// </summary>
	public void Connect()
	{
		Connect(PlatformCanvas.Instance.RAPI.GameServer.GameServerHost, PlatformCanvas.Instance.RAPI.GameServer.GameServerPort);
	}

	#region Login
	protected override void AddEsEngineListeners()
	{
		base.AddEsEngineListeners();
		// The first user variable update after the data syncs completes the login.
		m_esPeer.Engine.UserVariableUpdateEvent += LoginController.OnUserVariableUpdated;
	}

	/// <summary>
	/// After the ElectroServer login the login plugin takes over: it gets the player's id, token,
	/// device info and boot performance, and answers with the login events LoginController reads.
	/// </summary>
	protected override void OnLogin(LoginResponse p_response)
	{
		base.OnLogin(p_response);
		if (!p_response.Successful)
		{
			return;
		}

		try
		{
			m_esPeer.Engine.Send(UserProfile.Instance.CreateCompleteLoginRequest());
		}
		catch (Exception err)
		{
			NetworkError(new NetworkErrorEvent(err.StackTrace));
			Disconnect(false);
		}
	}
	#endregion

	#region Plugin messages
	protected override void PluginMessage(PluginMessageEvent p_evt)
	{
		base.PluginMessage(p_evt);

		switch (p_evt.PluginName)
		{
			case LOGIN_PLUGIN_NAME:
				LoginController.EventDecoder.read(EsObjectToLoginEventMapper.buildLoginEvent(p_evt.Parameters));
				break;
			case ElectroServerConstants.PlayerUpdatePluginName:
				PlatformMessage(p_evt.Parameters);
				break;
			case ElectroServerConstants.BallisticNodeControllerPluginName:
				MatchmakingMessage(p_evt.Parameters);
				break;
		}
	}

	/// <summary>
	/// Replies to platform actions: the user info reply updates the profile, every other action goes
	/// to PlatformManager's handler.
	/// </summary>
	private void PlatformMessage(EsObject p_data)
	{
		PlatformManager.Action l_action = (PlatformManager.Action)p_data.getByte(ElectroServerConstants.Action);
		if (l_action == PlatformManager.Action.UpdateUserInfo)
		{
			PlatformManager.Instance.UpdatePlayerProfile(p_data.getEsObject(USER_PROFILE), LoginController.Complete);
			return;
		}

		PlatformManager.Instance.HandlePluginEvent(l_action, p_data);
	}

	private void MatchmakingMessage(EsObject p_data)
	{
		switch ((MatchmakingAction)p_data.getByte(ElectroServerConstants.Action))
		{
			case MatchmakingAction.GAME_RECEIVED:
				if (onGameReceived != null)
				{
					onGameReceived(p_data.getBoolean(SUCCESS), p_data.getString(HOST, string.Empty), p_data.getInteger(PORT, 0));
				}
				break;
			case MatchmakingAction.JOIN_MATCHMAKING:
				if (onJoinMatchmaking != null)
				{
					onJoinMatchmaking();
				}
				break;
			case MatchmakingAction.KEEP_ALIVE:
				if (onKeepAlive != null)
				{
					onKeepAlive(p_data.getInteger(CONNECTED_USERS));
				}
				break;
		}
	}
	#endregion

	#region Requests
	/// <summary>
	/// Asks for a game of that map and mode (GameMap.ANY and GameModeType.Any leave the choice to the
	/// server) in the level bracket (-1 for none).
	/// </summary>
	public void RequestGame(GameMap p_map, GameModeType p_mode, int p_bracket)
	{
		EsObject l_data = CreateMatchmakingRequest(MatchmakingAction.REQUEST_GAME);
		l_data.setByte(GAME_MAP, (byte)p_map);
		l_data.setByte(GAME_MODE, (byte)p_mode);
		l_data.setInteger(BRACKET, p_bracket);
		SendPluginRequest(ElectroServerConstants.BallisticNodeControllerPluginName, l_data);
	}

	/// <summary>
	/// Asks for a game of the tournament event with that id.
	/// </summary>
	public void RequestTournamentGame(int p_eventId)
	{
		EsObject l_data = CreateMatchmakingRequest(MatchmakingAction.REQUEST_TOURNAMENT_GAME);
		l_data.setInteger(EVENT_ID, p_eventId);
		SendPluginRequest(ElectroServerConstants.BallisticNodeControllerPluginName, l_data);
	}

	public void CancelMatchMaking()
	{
		SendPluginRequest(ElectroServerConstants.BallisticNodeControllerPluginName, CreateMatchmakingRequest(MatchmakingAction.CANCEL_MATCHMAKING));
	}

	/// <summary>
	/// Sends a platform action (PlatformManager.Action under "a") to the player update plugin; the
	/// reply comes back from the same plugin.
	/// </summary>
	public void SendPlatformEvent(EsObject p_data)
	{
		SendPluginRequest(ElectroServerConstants.PlayerUpdatePluginName, p_data);
	}

	private EsObject CreateMatchmakingRequest(MatchmakingAction p_action)
	{
		EsObject l_data = new EsObject();
		l_data.setByte(ElectroServerConstants.Action, (byte)p_action);
		return l_data;
	}

	/// <summary>
	/// Requests made while not connected are dropped: no server is there to answer.
	/// </summary>
	private void SendPluginRequest(string p_pluginName, EsObject p_data)
	{
		if (m_esPeer == null)
		{
			return;
		}

		PluginRequest l_request = new PluginRequest();
		l_request.PluginName = p_pluginName;
		l_request.Parameters = p_data;
		try
		{
			m_esPeer.Engine.Send(l_request);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("NETWORK ERROR: " + ex.Message + "\n" + ex.StackTrace);
			m_networkManager.networkStats.LogNetworkError();
		}
	}
	#endregion
}
