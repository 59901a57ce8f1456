using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using com.branevia.platform;
using com.branevia.ballistic.network.response;

/// <summary>
/// Talks to the game plugin of the current room (ElectroServerConstants.GameControllerPluginName):
/// sends the client's network events and turns the plugin's messages, by their NetworkGameAction
/// under "a", into the typed events raised below. It also keeps the room's game clients.
/// </summary>
public partial class NetworkGameController : MonoBehaviour, INetworkComponent
{
	#region Constants
	/// <summary>
	/// Key of the server time (milliseconds) the match started at, in the GAME_START message.
	/// </summary>
	private const string GAME_START_TIME = "st";
	#endregion

	#region Statics
	/// <summary>
	/// Loadout item id sent in every spawn request instead of the chosen one, when set.
	/// </summary>
	public static string overridenLoadout;

	/// <summary>
	/// When true, matchmaking asks for bracketOverride instead of the chosen bracket.
	/// </summary>
	public static bool overrideBracket;
	public static int bracketOverride;

	/// <summary>
	/// The last game mode update the game mode received (BaseGameMode sets it).
	/// </summary>
	public static GameModeUpdateEvent lastGameModeUpdateEvent;

	private static long m_matchStartTime;

	/// <summary>
	/// Milliseconds of server time since the current match started, the time base of the player
	/// states and weapon changes every client of the match shares.
	/// </summary>
	public static uint MatchTimestamp
	{
		get { return (uint)(NetworkManager.networkManager.clock.ServerTime - m_matchStartTime); }
	}
	#endregion

	#region Events
	public event OnClientListReceived onClientListReceived;
	public event OnUserListChanged onUserListChanged;
	public event OnUserJoinTeam onUserJoinTeam;
	public event OnGameStart onGameStart;
	public event OnGameModeEvent onGameModeEvent;
	public event OnReadyToSpawn onReadyToSpawn;
	public event OnSpawn onSpawn;
	public event OnDie onDie;
	public event OnUserHit onUserHit;
	public event OnUserStateUpdate onUserStateUpdate;
	public event OnWeaponChange onWeaponChange;
	public event OnWeaponPick onWeaponPick;
	public event OnGrenadeLaunch onGrenadeLaunch;
	public event System.Action<ResupplyResponse> onResupplyResponse;
	public event OnVoteKick onVoteKick;
	public event OnServerCustomMessage onServerCustomMessage;
	public event System.Action<WeaponBoost> onWeaponBoostNotification;
	public event System.Action<CachedWeaponBoostInformation> onCachedWeaponBoostNotification;
	#endregion

	#region Private members
	private NetworkManager m_networkManager;
	private readonly Dictionary<int, GameClient> m_clients = new Dictionary<int, GameClient>();
	private readonly List<GameClient> m_clientsList = new List<GameClient>();
	private bool m_playerListFrozen;
	private CachedWeaponBoostInformation m_cachedBoosts;
	#endregion

	#region Public members
	/// <summary>
	/// The room's game clients by game client id.
	/// </summary>
	public Dictionary<int, GameClient> clients
	{
		get { return m_clients; }
	}

	/// <summary>
	/// The room's game clients in the server's order; the same objects as in clients.
	/// </summary>
	public List<GameClient> clientsList
	{
		get { return m_clientsList; }
	}

	/// <summary>
	/// The last valid vote kick of the current match; null before the first one.
	/// </summary>
	public VoteKickInstance LastVoteKick { get; private set; }

	/// <summary>
	/// When set, chat received in game rooms is shown as server messages.
	/// </summary>
	public bool ServerMessageMode;

	/// <summary>
	/// Per game client flags; cleared for every new room (NetworkRoomController.LogNewZoneAndRoom).
	/// Empty until a caller sizes it.
	/// </summary>
	public bool[] ghostWitnesses = new bool[0];

	/// <summary>
	/// Spawn location ids taken in the current room; cleared for every new room.
	/// </summary>
	public List<string> spawnsInUse = new List<string>();
	#endregion

	private void Awake()
	{
		m_networkManager = NetworkManager.networkManager;
	}

	/// <summary>
	/// Scene objects subscribe to the events and often don't unsubscribe: every level load drops
	/// them.
	/// </summary>
	private void OnLevelWasLoaded(int p_level)
	{
		onClientListReceived = null;
		onUserListChanged = null;
		onUserJoinTeam = null;
		onGameStart = null;
		onGameModeEvent = null;
		onReadyToSpawn = null;
		onSpawn = null;
		onDie = null;
		onUserHit = null;
		onUserStateUpdate = null;
		onWeaponChange = null;
		onWeaponPick = null;
		onGrenadeLaunch = null;
		onResupplyResponse = null;
		onVoteKick = null;
		onServerCustomMessage = null;
		onWeaponBoostNotification = null;
		onCachedWeaponBoostNotification = null;
	}

	#region INetworkComponent
	public void Enable()
	{
		m_networkManager.serverController.onConnectedToServer += ConnectedToServer;
	}

	private void ConnectedToServer(ConnectToServerEvent p_evt)
	{
		m_networkManager.serverController.GetESPeer().Engine.PluginMessageEvent += PluginMessageEventHandler;
	}
	#endregion

	#region Game clients
	public GameClient GetClient(int p_gameClientId)
	{
		GameClient l_client;
		m_clients.TryGetValue(p_gameClientId, out l_client);
		return l_client;
	}

	/// <summary>
	/// Finds a client by its platform player id (GameClient.RumPlayerGukey), the id chat uses.
	/// </summary>
	public GameClient GetClientByGukey(string p_gukey)
	{
		foreach (GameClient l_client in m_clientsList)
		{
			if (l_client.RumPlayerGukey == p_gukey)
			{
				return l_client;
			}
		}
		return null;
	}

	/// <summary>
	/// Asks the game plugin for the room's client list; it comes back through onClientListReceived.
	/// </summary>
	public void RequestGameClientsInRoom()
	{
		EsObject l_data = new EsObject();
		l_data.setByte(ElectroServerConstants.Action, (byte)NetworkGameAction.GET_GAME_USER_LIST);
		SendToGamePlugin(l_data);
	}

	/// <summary>
	/// Keeps the clients as they are (for the end of match screens): joins and leaves are still
	/// raised but no longer change the lists, until the next client list.
	/// </summary>
	public void FreezePlayerList()
	{
		m_playerListFrozen = true;
	}

	private void SetClients(List<GameClient> p_clients)
	{
		m_playerListFrozen = false;
		m_clients.Clear();
		m_clientsList.Clear();
		foreach (GameClient l_client in p_clients)
		{
			AddClient(l_client);
		}
	}

	private void AddClient(GameClient p_client)
	{
		RemoveClient(p_client.gameClientId);
		m_clients[p_client.gameClientId] = p_client;
		m_clientsList.Add(p_client);
	}

	private void RemoveClient(int p_gameClientId)
	{
		GameClient l_client = GetClient(p_gameClientId);
		if (l_client != null)
		{
			m_clients.Remove(p_gameClientId);
			m_clientsList.Remove(l_client);
		}
	}
	#endregion

	#region Weapon boost notifications
	/// <summary>
	/// The boosts of the players in the room, sent when the client joins a game; kept until shown.
	/// </summary>
	public void CacheWeaponBoostInformation(CachedWeaponBoostInformation p_boosts)
	{
		m_cachedBoosts = p_boosts;
	}

	public bool HasCachedBoosts
	{
		get { return m_cachedBoosts != null; }
	}

	public void FireCachedBoostInformation()
	{
		if (onCachedWeaponBoostNotification != null)
		{
			onCachedWeaponBoostNotification(m_cachedBoosts);
		}
	}

	public void ClearCachedBoostInformation()
	{
		m_cachedBoosts = null;
	}

	/// <summary>
	/// A boost a player brought into the match (read from that player's spawn).
	/// </summary>
	public void FireWeaponBoostNotification(WeaponBoost p_boost)
	{
		if (onWeaponBoostNotification != null)
		{
			onWeaponBoostNotification(p_boost);
		}
	}
	#endregion

	#region CLIENT -> SERVER
	/// <summary>
	/// Sends the event's ToEsObject to the game plugin of the current room. Events with no data
	/// (a capture without a point name) and events raised outside a game room are dropped.
	/// </summary>
	public void RaiseNetworkEvent(INetworkEvent p_evt)
	{
		EsObject l_data = p_evt.ToEsObject();
		if (l_data == null)
		{
			return;
		}
		SendToGamePlugin(l_data);
	}

	private void SendToGamePlugin(EsObject p_data)
	{
		NetworkRoomController l_room = m_networkManager.roomController;
		if (!l_room.IsConnectedToRoom || string.IsNullOrEmpty(ElectroServerConstants.GameControllerPluginName))
		{
			return;
		}

		PluginRequest l_request = new PluginRequest();
		l_request.PluginName = ElectroServerConstants.GameControllerPluginName;
		l_request.RoomId = l_room.RoomId;
		l_request.ZoneId = l_room.ZoneId;
		l_request.Parameters = p_data;
		try
		{
			m_networkManager.serverController.GetESPeer().Engine.Send(l_request);
			m_networkManager.networkStats.UpdatePackets(NetworkStats.PacketStatus.Sent, NetworkStats.PacketType.Tcp);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("NETWORK ERROR: " + ex.Message + "\n" + ex.StackTrace);
			m_networkManager.networkStats.LogNetworkError();
		}
	}
	#endregion

	#region SERVER -> CLIENT
	/// <summary>
	/// Each game plugin message becomes its typed event, raised only when the event is valid (for
	/// most, when its sender is a known client). Actions no one listens to are dropped.
	/// </summary>
	private void PluginMessageEventHandler(PluginMessageEvent p_evt)
	{
		if (p_evt.PluginName != ElectroServerConstants.GameControllerPluginName)
		{
			return;
		}

		m_networkManager.networkStats.UpdatePackets(NetworkStats.PacketStatus.Received, NetworkStats.PacketType.Tcp);

		EsObject l_data = p_evt.Parameters;
		switch ((NetworkGameAction)l_data.getByte(ElectroServerConstants.Action))
		{
			case NetworkGameAction.GET_GAME_USER_LIST:
				ClientListReceived(new ClientListReceivedEvent(l_data, UserProfile.Instance));
				break;
			case NetworkGameAction.USER_LIST_CHANGED:
				UserListChanged(new UserListChangedEvent(l_data));
				break;
			case NetworkGameAction.INITIALIZE_GAME_CLIENT:
				// Reading it caches the room's weapon boosts (CacheWeaponBoostInformation).
				new GameClientInitializeEvent(l_data);
				break;
			case NetworkGameAction.GAME_START:
				GameStart(l_data);
				break;
			case NetworkGameAction.JOIN_TEAM:
				UserJoinTeamEvent l_joinTeam = new UserJoinTeamEvent(l_data);
				if (l_joinTeam.IsValid() && onUserJoinTeam != null) onUserJoinTeam(l_joinTeam);
				break;
			case NetworkGameAction.GAME_MODE_ACTION:
				GameModeEvent l_gameMode = new GameModeEvent(l_data);
				if (l_gameMode.IsValid() && onGameModeEvent != null) onGameModeEvent(l_gameMode);
				break;
			case NetworkGameAction.READY_TO_SPAWN:
				ReadyToSpawnEvent l_readyToSpawn = new ReadyToSpawnEvent(l_data);
				if (l_readyToSpawn.IsValid() && onReadyToSpawn != null) onReadyToSpawn(l_readyToSpawn);
				break;
			case NetworkGameAction.SPAWN:
				SpawnEvent l_spawn = new SpawnEvent(l_data);
				if (l_spawn.IsValid() && onSpawn != null) onSpawn(l_spawn);
				break;
			case NetworkGameAction.DIE:
				DieEvent l_die = new DieEvent(l_data);
				if (l_die.IsValid() && onDie != null) onDie(l_die);
				break;
			case NetworkGameAction.HIT:
				UserHitEvent l_hit = new UserHitEvent(l_data);
				if (l_hit.IsValid() && onUserHit != null) onUserHit(l_hit);
				break;
			case NetworkGameAction.UPDATE_STATE:
				UserStateUpdateEvent l_state = new UserStateUpdateEvent(l_data);
				if (l_state.IsValid() && onUserStateUpdate != null) onUserStateUpdate(l_state);
				break;
			case NetworkGameAction.CHANGE_WEAPON:
				WeaponChangeEvent l_weaponChange = new WeaponChangeEvent(l_data);
				if (l_weaponChange.IsValid() && onWeaponChange != null) onWeaponChange(l_weaponChange);
				break;
			case NetworkGameAction.PICK_WEAPON:
				WeaponPickEvent l_weaponPick = new WeaponPickEvent(l_data);
				if (l_weaponPick.IsValid() && onWeaponPick != null) onWeaponPick(l_weaponPick);
				break;
			case NetworkGameAction.LAUNCH_GRENADE:
				GrenadeLaunchEvent l_grenade = new GrenadeLaunchEvent(l_data);
				if (l_grenade.IsValid() && onGrenadeLaunch != null) onGrenadeLaunch(l_grenade);
				break;
			case NetworkGameAction.RESUPPLY:
				ResupplyResponse l_resupply = new ResupplyResponse(l_data);
				if (l_resupply.IsValid() && onResupplyResponse != null) onResupplyResponse(l_resupply);
				break;
			case NetworkGameAction.VOTE_KICK:
				VoteKick(new VoteKickEvent(l_data));
				break;
			case NetworkGameAction.SERVER_CUSTOM_MESSAGE:
				ServerCustomMessage l_message = ServerCustomMessage.GetServerCustomMessage(l_data);
				if (l_message != null && onServerCustomMessage != null) onServerCustomMessage(l_message);
				break;
		}
	}

	/// <summary>
	/// The list replaces the clients (and ends a freeze) before listeners hear of it.
	/// </summary>
	private void ClientListReceived(ClientListReceivedEvent p_evt)
	{
		SetClients(p_evt.GameClientList);
		if (onClientListReceived != null)
		{
			onClientListReceived(p_evt);
		}
	}

	/// <summary>
	/// The joining client is added (or the leaving one removed) before listeners hear of it, unless
	/// the list is frozen.
	/// </summary>
	private void UserListChanged(UserListChangedEvent p_evt)
	{
		if (!m_playerListFrozen)
		{
			if (p_evt.updateType == UserUpdateType.UserJoinedRoom)
			{
				AddClient(p_evt.gameClient);
			}
			else
			{
				RemoveClient(p_evt.gameClient.gameClientId);
			}
		}

		if (onUserListChanged != null)
		{
			onUserListChanged(p_evt);
		}
	}

	/// <summary>
	/// A new match: its start time becomes the base of MatchTimestamp (the local server time when
	/// the message has none), and the last match's vote kick is forgotten.
	/// </summary>
	private void GameStart(EsObject p_data)
	{
		GameStartEvent l_evt = new GameStartEvent(p_data);
		l_evt.ServerStartTime = p_data.getLong(GAME_START_TIME, m_networkManager.clock.ServerTime);
		l_evt.CurrentRoomInfo = m_networkManager.roomController.CurrentRoomInfo;
		m_matchStartTime = l_evt.ServerStartTime;
		LastVoteKick = null;

		if (onGameStart != null)
		{
			onGameStart(l_evt);
		}
	}

	private void VoteKick(VoteKickEvent p_evt)
	{
		if (!p_evt.IsValid())
		{
			return;
		}

		LastVoteKick = p_evt.Data;
		if (onVoteKick != null)
		{
			onVoteKick(p_evt);
		}
	}
	#endregion
}
