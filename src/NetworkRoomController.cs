/*
 * Tracks which server room the local client is in and reports entering, failing to enter and
 * leaving to listeners. Enable hooks server connect and disconnect, and on connect the
 * ElectroServer peer is fetched and handlers for join, leave, eviction, plugin messages and
 * generic errors are attached to it. A join event only records zone, room and name; entry is
 * reported once a plugin message named "MMM" with a joined-room action carries game details, from
 * which the RoomInfo is built. Leaving sends a request and sets a pending flag, so
 * IsConnectedToRoom reads false until the server's leave or eviction event clears the room state.
 */
using UnityEngine;
using System;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;
using com.branevia.platform;
using Branevia.Integration.Rumble;
using Branevia.Ballistic.Party;

public class NetworkRoomController : MonoBehaviour, INetworkComponent
{
    #region Constants
	/// <summary>
	/// Join events whose plugin handles include this name are ignored, so joining a party room does
	/// not change the tracked game room.
	/// </summary>
	private const string PARTY_PLUGIN_NAME = "PartyController";
    /// <summary>
    /// Key in the plugin message parameters that holds the game details object used to build
    /// RoomInfo.
    /// </summary>
    protected const string GAME_DETAILS = "gd";
    #endregion
	
    #region Private members
    private NetworkManager _networkManager;
    private NetworkGameServerController _serverController;
    private ElectroServer _esPeer;
    private int m_roomId;
    private int m_zoneId;
    private string m_roomName;
    /// <summary>
    /// Set when a leave request goes out, so IsConnectedToRoom reads false at once even though the
    /// ids stay set until the server confirms the leave.
    /// </summary>
    private bool m_disconnectingFromRoom = false;
    private RoomInfo _currentRoomInfo;
	/// <summary>
	/// Written by LogNewZoneAndRoom with zone, room, name and game server host.
	/// </summary>
	public static string LastRoom;
    #endregion
    
    #region Events
	#pragma warning disable 67
    public event OnEnterRoom                onEnterRoom;
    public event OnNetworkError             onNetworkError;
    public event OnLeaveRoom                onLeaveRoom;
    #pragma warning restore
    #endregion
    
    #region Public properties
    private NetworkStats        _networkStats       { get { return _networkManager.networkStats; } }
    public int      RoomId   { get { return m_roomId; } }
    public int      ZoneId   { get { return m_zoneId; } }
    public string   RoomName { get { return m_roomName; } }
    /// <summary>
    /// True only when both ids are non-negative and no leave is pending. Assigning false resets the
    /// ids to -1, clears name and room info and drops the pending flag; assigning true does
    /// nothing.
    /// </summary>
    public bool     IsConnectedToRoom {
        get {
            return ((m_zoneId >= 0) && (m_roomId >= 0) && (m_disconnectingFromRoom == false));
        }
        private set {
            if(value == false) {
                m_roomId = -1;
                m_zoneId = -1;
                m_roomName = null;
                m_disconnectingFromRoom = false;
                _currentRoomInfo = null;
            }
        }
    }
    public RoomInfo CurrentRoomInfo { get { return _currentRoomInfo; } }
    #endregion
	
    #region SERVER -> CLIENT
	public enum JoinRoomError {
		OverCapacity = 0,
		InvalidPassword = 1,
		Other = 2,
	}
	
    /// <summary>
    /// Success depends only on whether RoomInfo was built. On success the game mode is set from the
    /// room info and a client-initialize event is raised through the game controller before
    /// onEnterRoom listeners run.
    /// </summary>
    private void ConnectedToRoom() 
	{
		EnterRoomEvent enterRoomEvent = new EnterRoomEvent() 
		{
		    Successful = (_currentRoomInfo != null),
            RoomInfo = _currentRoomInfo
		};
        m_disconnectingFromRoom = false;
        if(enterRoomEvent.Successful == true) {
            ElectroServerConstants.SetGameMode(_currentRoomInfo.RoomGameMode);
            GameClientInitializeEvent evt = new GameClientInitializeEvent();
            NetworkManager.networkManager.gameController.RaiseNetworkEvent(evt);
        }

        if (onEnterRoom != null) 
		{
			onEnterRoom(enterRoomEvent);
		}
	}
	
	/// <summary>
	/// If the client still counts as connected, a leave is sent for the current ids first, so
	/// IsConnectedToRoom already reads false when listeners get the failure.
	/// </summary>
	private void JoinRoomFailed(JoinRoomError p_error) 
	{
		EnterRoomEvent enterRoomEvent = new EnterRoomEvent() 
		{
            Error = p_error,
            RoomInfo = _currentRoomInfo
		};

        if(IsConnectedToRoom == true) {
            LeaveRoom(m_zoneId, m_roomId);
        }
        if (onEnterRoom != null) 
		{
            onEnterRoom(enterRoomEvent);
		}
	}
	#endregion
	
	#region CLIENT -> SERVER
	private void LeaveRoom(int p_zoneId, int p_roomId) 
	{
		LeaveRoomRequest request = new LeaveRoomRequest(){
            ZoneId = p_zoneId,
            RoomId = p_roomId
        };
        // Set before sending, so the pending state holds even if Send throws.
        m_disconnectingFromRoom = true;
		try {
			_esPeer.Engine.Send(request);
		}
		catch (Exception ex) {
			// Send failures are logged together with the last TCP and UDP message times from
			// NetworkStats and are not rethrown.
			Debug.LogWarning("NETWORK ERROR: " + ex.Message + "\n" + ex.StackTrace);
			NetworkManager.networkManager.networkStats.LogNetworkError();
		}
	}
	#endregion
	
	#region Private methods
    protected void Awake() 
	{
        _networkManager = NetworkManager.networkManager;
        _serverController = _networkManager.serverController;
    }
	
    /// <summary>
    /// Drops every subscriber when a scene loads, so listeners from the previous scene are not
    /// called; new scenes must subscribe again.
    /// </summary>
    protected void OnLevelWasLoaded(int p_level) 
	{
        onEnterRoom         = null;
        onNetworkError      = null;
        onLeaveRoom         = null;
    }
    #endregion

	#region INetworkComponent
	/// <summary>
	/// Room handlers are attached later, in ConnectedToServer, because the peer is only fetched
	/// there.
	/// </summary>
	public void Enable() 
	{
        _networkManager.serverController.onConnectedToServer            += ConnectedToServer;
        _networkManager.serverController.onDisconnectedFromServer       += DisconnectedFromServer;
	}
    public void SendChatMessageToRoom(string p_message, bool p_teamOnly) 
	{
        // Does nothing without a local game client or a tracked room.
        if((UserProfile.LocalGameClient == null) || (IsConnectedToRoom == false)) {
            return;
        }

        EsCustomMessage customMessage = new EsPublicMessage(p_teamOnly, UserProfile.LocalGameClient, p_message);
        PublicMessageRequest request = customMessage.CreatePublicMessageRequest();
        request.RoomId = m_roomId;
        request.ZoneId = m_zoneId;
		try {
            _esPeer.Engine.Send(request);
        }
        catch(Exception ex) {
            Debug.LogWarning("NETWORK ERROR: " + ex.Message + "\n" + ex.StackTrace);
            NetworkManager.networkManager.networkStats.LogNetworkError();
        }
    }
    public void LeaveRoom(bool p_leaveParty = false)
    {
        if(IsConnectedToRoom == false) {
            return;
        }
		
		LeaveRoom(m_zoneId, m_roomId);
        // The party is left right after the request is sent, without waiting for the server's
        // leave event.
        if(p_leaveParty == true && Singleton<PartyServices>.Instance.HasParty) 
		{
            Singleton<PartyServices>.Instance.Leave();
        }
	}
	#endregion

	#region SERVER <-> CLIENT LISTENERS
    private void ConnectedToServer(ConnectToServerEvent evt) 
	{
        // Clears room state left from an earlier connection before any room events arrive.
        IsConnectedToRoom   = false;
        _esPeer = _serverController.GetESPeer();
        // Without a peer no room handlers are attached, so this connection reports no room events.
        if(_esPeer == null) {
            return;
        }

        _esPeer.Engine.UserEvictedFromRoomEvent += UserEvictedFromRoomEventHandler;
        _esPeer.Engine.JoinRoomEvent +=JoinRoomEventHandler;
        _esPeer.Engine.LeaveRoomEvent += LeaveRoomEventHandler;
        _esPeer.Engine.PluginMessageEvent += PluginMessageEventHandler;
        _esPeer.Engine.GenericErrorResponse += GenericErrorResponseHandler;
    }
    /// <summary>
    /// Clears only the onEnterRoom subscribers along with the room state; onLeaveRoom is not
    /// raised.
    /// </summary>
    public void DisconnectedFromServer(DisconnectedFromServerEvent evt) 
	{
        onEnterRoom            = null;
        IsConnectedToRoom      = false;
    }

    /// <summary>
    /// Events for rooms other than the tracked one are ignored: tracking zone 3 room 7, an event
    /// for zone 3 room 8 does nothing. Otherwise room state is cleared and listeners get a
    /// successful leave carrying the kicked flag.
    /// </summary>
    private void OnLeaveRoom(int p_zoneId, int p_roomId, bool p_kicked = false) 
	{
        if((p_zoneId != m_zoneId) || (p_roomId != m_roomId)) {
            return;
        }
        
        LeaveRoomEventData e = new LeaveRoomEventData();
        e.Successful = true;
        e.KickedFromRoom = p_kicked;
        IsConnectedToRoom = false;

        if (onLeaveRoom != null) 
		{
            onLeaveRoom(e);
        }
    }
    /// <summary>
    /// An eviction is reported as a leave with KickedFromRoom set.
    /// </summary>
    private void UserEvictedFromRoomEventHandler(UserEvictedFromRoomEvent p_evt)
	{
        OnLeaveRoom(p_evt.ZoneId, p_evt.RoomId, true);
    }
    private void JoinRoomEventHandler(JoinRoomEvent p_evt) 
	{
        if(p_evt.PluginHandles.Contains(PARTY_PLUGIN_NAME)) {
            return;
        }
        
        // When a room is already tracked, the newly joined room, taken from the event ids, is left
        // and the current one is kept.
        if(IsConnectedToRoom == true) {
            Debug.LogWarning ("User connected to another room, disconnecting from it.");
            LeaveRoom(p_evt.ZoneId, p_evt.RoomId);
            return;
        }

        // Only ids and name are stored here; onEnterRoom waits for the plugin message that brings
        // the room details.
        m_zoneId = p_evt.ZoneId;
        m_roomId = p_evt.RoomId;
        m_roomName = p_evt.RoomName;
        LogNewZoneAndRoom();
    }
	private void LeaveRoomEventHandler(LeaveRoomEvent p_evt)
	{
        OnLeaveRoom(p_evt.ZoneId, p_evt.RoomId);
    }
    /// <summary>
    /// Acts only on plugin "MMM" when byte "a" is JOINED_ROOM and game details are present; every
    /// other message is silently dropped.
    /// </summary>
    private void PluginMessageEventHandler(PluginMessageEvent p_evt) 
	{
        if(p_evt.PluginName != "MMM") {
            return;
        }

        EsObject p_objs = p_evt.Parameters;
        if(!p_objs.variableExists("a")) {
            return;
        }
        NetworkRoomAction action = (NetworkRoomAction)p_objs.getByte("a");

        if(action != NetworkRoomAction.JOINED_ROOM) {
            return;
        }

        if(!p_objs.variableExists(GAME_DETAILS)) {
            return;
        }
        _currentRoomInfo = new RoomInfo(p_objs.getEsObject(GAME_DETAILS));
        Debug.Log(_currentRoomInfo);
		ConnectedToRoom();
    }
    private void GenericErrorResponseHandler(GenericErrorResponse p_response) 
    {
        // All five room-related error types are reported as OverCapacity whatever the actual type;
        // other errors are ignored.
        ErrorType type = (ErrorType)p_response.ErrorType;
        if((type != ErrorType.FAILED_TO_CREATE_ROOM) && 
            (type != ErrorType.FAILED_TO_JOIN_ROOM) && 
             (type != ErrorType.FAILED_TO_FIND_GAME_ROOM) && 
             (type != ErrorType.FAILED_TO_JOIN_GAME_ROOM) && 
                (type != ErrorType.CAN_NOT_REJOIN_GAME_ROOM)) 
		{
            return;
        }
        JoinRoomFailed(JoinRoomError.OverCapacity);
    }
    
	#endregion
	
	#region Debug
	/// <summary>
	/// Besides logging, resets per-room game state: resupply stations, StateSync.rpss values, the
	/// overridden client id, ghost witness flags and spawns in use. JoinRoomEventHandler calls it
	/// on every accepted join, so this reset happens before the new room's state is used.
	/// </summary>
	public void LogNewZoneAndRoom() 
	{
		Debug.Log("m_zoneId=" + m_zoneId + ";m_roomId=" + m_roomId + ";m_roomName=" + m_roomName);
        string note = m_roomName + "-" + Singleton<PlatformCanvas>.Instance.RAPI.GameServer.GameServerHost;
        NetworkRoomController.LastRoom = "m_zoneId=" + m_zoneId + ";m_roomId=" + m_roomId + ";m_roomName=" + m_roomName + "\n" + note;
        ResupplyStation.Stations.Clear();
        for(int i=0; i<StateSync.rpss.Length; i++) {
            StateSync.rpss[i] = 0f;
        }
        PlayerState.overridenClientID = -1;
        bool[] ghosts = NetworkManager.networkManager.gameController.ghostWitnesses;
        for(int i=0; i<ghosts.Length; i++) {
            ghosts[i] = false;
        }
        NetworkManager.networkManager.gameController.spawnsInUse.Clear();
	}
	#endregion
}
