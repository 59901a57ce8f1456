/*
 * Wraps an ElectroServer peer in a Unity component: it connects over binary TCP, logs in, runs
 * queued engine callbacks from FixedUpdate, and passes connection, error, disconnect and chat
 * outcomes on as C# events. Connect opens a first connection through ESConnect. When already
 * connected, it starts a server swap instead: it stores the target, raises onChangeServerRequested
 * and sends a release request to plugin "Z". When that plugin replies, ConnectToNewServer
 * disconnects with the swap flag set, waits one second and connects to the stored target.
 * m_changingServer is shared by all these steps; while it is set, Disconnect keeps m_isConnected
 * true and DisconnectedFromServer raises nothing. Subclasses extend the flow through the virtual
 * hooks.
 */
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;

using System.Collections;
using UnityEngine;
using EsServer=Electrotank.Electroserver5.Core.Server;

using com.branevia.platform;
using com.branevia.platform.telemetry;
using com.branevia.platform.telemetry.events;

/// <summary>
/// Base class for servers.
/// </summary>
public partial class NetworkBaseServer : MonoBehaviour, INetworkComponent
{
	/// <summary>
	/// ClearListeners drops every subscriber to these events on each level load and on quit, so
	/// objects must subscribe again after a level loads.
	/// </summary>
	public event OnConnectionFailed onConnectionFailed;
	public event OnConnectedToServer onConnectedToServer;
	public event OnNetworkError onNetworkError;
	public event OnDisconnectedFromServer onDisconnectedFromServer;
    public event System.Action<EsCustomMessage> onChatMessage;
    public event System.Action onChatMessageRejected;
    public event System.Action<int> onChatFlooding;
    
    public event System.Action onChangeServerRequested;
    public event System.Action<bool> onChangeServerCompleted;

	#region Protected Variables
	
    /// <summary>
    /// Disconnect sets this to null, and FixedUpdate skips dispatch while it is null.
    /// </summary>
    protected ElectroServer m_esPeer;

	protected NetworkManager m_networkManager;
	
	//
	// Server swap info.
	//
	protected bool m_changingServer  	= false;
    /// <summary>
    /// These hold the target of a pending swap. HandleConnectionManagerEvent ignores release
    /// messages while the address is empty or the port is zero or less.
    /// </summary>
    protected string m_newServerAddress	= string.Empty;
    protected int m_newServerPort = 0;
		
	#endregion

	public bool IsChangingServer { get { return this.m_changingServer; } }
	
    /// <summary>
    /// OnLogin sets this to true before it checks the result; a failed login resets it at once
    /// through ConnectionFailed.
    /// </summary>
    protected bool m_isConnected;
    public bool isConnected { get { return this.m_isConnected; } }

    protected EsServer m_currentServer;	
    /// <summary>
    /// ESConnect writes these before the attempt, so they name the requested server even when the
    /// connection fails.
    /// </summary>
    public int CurrentServerPort { get; private set; }
    public string CurrentServerAddress { get; private set; }
	
	/// <summary>
	/// This stays null until a subclass calls InitializeClock.
	/// </summary>
	private NetworkClock m_clock;
	public NetworkClock Clock { get { return this.m_clock; } }
	
	protected virtual void Awake()
	{
		m_networkManager = NetworkManager.networkManager;
		m_isConnected = false;
	}
	
	protected void InitializeClock(bool p_updateGameClientOnSync)
	{
		// The clock is added as a component on this GameObject, so each call to InitializeClock
		// adds another clock.
		m_clock = this.gameObject.AddComponent<NetworkClock>();
		m_clock.Initialize(this, p_updateGameClientOnSync);
	}
	
	protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
		if (m_esPeer == null)
			return;

		// AddEsEngineListeners sets queueing to External, so engine responses reach their handlers
		// only through this call, on the main thread.
		m_esPeer.Engine.Dispatch();
    }

    protected virtual void OnLevelWasLoaded(int p_level)
    {
        // On level load every subscriber is dropped, so handlers from the previous level are not
        // kept.
        ClearListeners();
    }

    private void ClearListeners()
    {
        this.onConnectionFailed = null;
        this.onConnectedToServer = null;
        this.onNetworkError = null;
        this.onDisconnectedFromServer = null;
        
        this.onChatMessage = null;
        this.onChatMessageRejected = null;
        this.onChatFlooding = null;
        
        this.onChangeServerRequested = null;
        this.onChangeServerCompleted = null;
    }

    //
    // Disconnect from the server when the application quits.
    //
    protected void OnApplicationQuit()
    {
        ClearListeners();
        Disconnect(false);
    }

    public virtual void Enable()
	{
		
	}

    protected virtual void OnBeforeDisconnect()
    {
    }
    protected virtual void OnAfterDisconnect()
    {
    }

	/// <summary>
	/// Example: with p_willChangeServers true, m_isConnected stays true and DisconnectedFromServer
	/// is called, but it returns early because m_changingServer is set. With false, m_isConnected
	/// is cleared and subscribers receive onDisconnectedFromServer.
	/// </summary>
	public void Disconnect(bool p_willChangeServers)
    {
        // The state is captured on entry, so the final event reflects whether a connection existed
        // before the teardown.
        bool l_wasConnected = m_isConnected;
        
		m_changingServer = p_willChangeServers;
		
        if (m_esPeer != null)
        {
			if(!m_changingServer)
			{
                m_isConnected = false;
            }
			
			OnBeforeDisconnect();
            
            // Errors from Close are swallowed, so the finally block always removes the server and
            // empties the engine's server list.
            try
            {
            	m_esPeer.Engine.Close();
            }
			catch
			{
				
			}
			finally
			{
	            if (m_currentServer != null)
	            {
					m_esPeer.Engine.RemoveServer(m_currentServer);
					m_currentServer = null;
	            }
	            
				m_esPeer.Engine.Servers.Clear();
			}
        }
		
		// This is cleared even when no peer existed, so after any disconnect GetESPeer throws and
		// dispatch stops.
		m_esPeer = null;

		OnAfterDisconnect();

        if (l_wasConnected)
        {
            DisconnectedFromServer(new DisconnectedFromServerEvent());
        }
    }
    
    public ElectroServer GetESPeer()
    {
        if (m_esPeer == null)
            throw new System.Exception("[NetworkServerController] GetESPeer(): ESPeer is null!");
        return m_esPeer;
    }

    #region BASIC_CONNECTION
    protected virtual bool CanConnect() { return true; }
    
    protected virtual void AddEsEngineListeners()
    {
		// External queueing holds engine events until Dispatch runs in FixedUpdate.
		m_esPeer.Engine.Queueing = EsEngine.QueueDispatchType.External;		
		
		m_esPeer.Engine.ConnectionAttemptResponse      += OnConnectionAttempt;
        m_esPeer.Engine.ConnectionResponse 	           += OnConnection;
        m_esPeer.Engine.LoginResponse 			       += OnLogin;			
		m_esPeer.Engine.ConnectionClosedEvent 	       += ConnectionClosed;		
		
		m_esPeer.Engine.PluginMessageEvent             += PluginMessage;
        
        m_esPeer.Engine.GenericErrorResponse           += OnGenericError;
        
        m_esPeer.Engine.PrivateMessageEvent	           += OnPrivateMessageReceived;
        m_esPeer.Engine.PublicMessageEvent 	           += OnPublicMessageReceived;
    }
	
    protected virtual EsServer CreateServerInformation(string p_ipAddress, int p_port)
    {
        // The server is named by the "address:port" string.
        EsServer l_ret = new EsServer(p_ipAddress + ":" + p_port);
		l_ret.AddAvailableConnection(new AvailableConnection(p_ipAddress, p_port, AvailableConnection.TransportType.BinaryTCP)); // we are using TCP for server-client connectivity
        return l_ret;
    }
    
    /// <summary>
    /// A true result only means a first connection or a swap was started; its outcome comes later
    /// through the events. While connected, a swap is refused if one is already running, if the
    /// address is empty, if the port is zero or less, or if the address equals the current one. The
    /// port is not compared, so the same address on a different port is refused.
    /// </summary>
    public bool Connect(string p_ipAddress, int p_port)
    {
		if(!m_isConnected)
		{
			ESConnect(p_ipAddress, p_port);
			return true;
		}
		
        if (m_changingServer || string.IsNullOrEmpty(p_ipAddress) || p_port <= 0)
        {
            Debug.LogWarning("NetworkBaseServer::ChangeServer(p_ipAddress=" + p_ipAddress + ", p_port=" + p_port + ") => Currently changing servers or target IP/Port is invalid.");
            return false; // already changing servers
        }
        
        if (p_ipAddress.Equals(CurrentServerAddress))
        {
            Debug.LogWarning("NetworkBaseServer::ChangeServer(p_ipAddress=" + p_ipAddress + ", p_port=" + p_port + ") => Already connected to the target server.");
            return false; // already connected to this server
        }

		// Listeners hear of the swap before the release request goes out. The reconnect itself
		// waits for the reply from plugin "Z".
		ServerSwitchRequested();
       	m_changingServer = true;
       	m_newServerAddress = p_ipAddress;
		m_newServerPort = p_port;
        RequestConnectionRelease();
		return true;
    }
    
    private void ServerSwitchRequested()
    {
        if(this.onChangeServerRequested != null)
        {
            onChangeServerRequested();
        }
    }
    
    private void ServerSwitchCompleted(bool p_success)
    {
        // ConnectedToServer calls this on every connect, so this check stops a completion from
        // being reported when no swap is running.
        if(!m_changingServer)
        {
            return;
        }
        
        m_changingServer = false;
        
        if(onChangeServerCompleted != null)
        {
            onChangeServerCompleted(p_success);
        }
    }
	
	private void RequestConnectionRelease()
	{
        PluginRequest l_request = new PluginRequest();
        l_request.PluginName = "Z";
        l_request.Parameters = ConnectionManagerMapper.LogoutRequestToEsObject(new ConnectionManagerRequest(true));
        m_esPeer.Engine.Send(l_request);
    }
    
    private void ESConnect(string p_ipAddress, int p_port)
    {
        // During a swap m_isConnected stays true, so the m_changingServer test is what lets
        // ConnectToNewServer reconnect.
        if(m_isConnected && !m_changingServer)
        {
            return;
        }
        
		if(!CanConnect())
		{
			ConnectionFailed(new ConnectionFailedEvent());
			return;
		}

        CurrentServerAddress = p_ipAddress;
        CurrentServerPort = p_port;

        try
        {			
            m_esPeer = new ElectroServer();			
        	
            AddEsEngineListeners();
            
            m_currentServer = CreateServerInformation(p_ipAddress, p_port);
            m_esPeer.Engine.AddServer(m_currentServer);
            
			//
			// At this point, Unity will look for a policy file.
			float l_policyStart = Time.realtimeSinceStartup;
			// This blocks for up to 30000 ms while Unity fetches the socket policy. On failure,
			// the partly built peer is torn down.
			if(!Security.PrefetchSocketPolicy(p_ipAddress, p_port, 30000))
			{
				Debug.LogError("Failed to prefetch a policy file. Took " + (Time.realtimeSinceStartup - l_policyStart).ToString("0.00") + " seconds.");
				ConnectionFailed(new ConnectionFailedEvent("Failed to prefetch a policy file"));
				Disconnect(false);
				return;
			}
			
			TelemetryController.SendFunnelEvent(TelemetryFunnelEvent.FunnelStep.Game_Load_80_Policy_File_Received);
			
            m_esPeer.Engine.Connect(); // attempt to make connection
        }
        catch (System.Exception err)
        {
            Debug.LogError("[NetworkServerController] Connect(): An exception occurred while connecting to server[" + p_ipAddress + ":" + p_port + "].\n" + err.StackTrace);
            ConnectionFailed(new ConnectionFailedEvent(err.StackTrace));
            Disconnect(false);
        }
    }
    
    protected void RequestBasicLogin()
    {		
        try
        {
            m_esPeer.Engine.Send(UserProfile.Instance.CreateESLoginRequest());
        }
        catch (System.Exception err)
        {
            NetworkError(new NetworkErrorEvent(err.StackTrace));
            Disconnect(false);
        }
    }
	
	private void HandleConnectionManagerEvent(ConnectionManagerEvent p_evt)
	{
		// Release messages that arrive outside a swap, or with no stored target, are ignored.
		if(!m_changingServer || string.IsNullOrEmpty(m_newServerAddress) || m_newServerPort <= 0)
		{
			return;
		}
        
		StartCoroutine(ConnectToNewServer());
	}

	private IEnumerator ConnectToNewServer()
    {
		//
    	// The server only sends the connection release. It's our duty to disconnect from the server.
    	// We wait for a while to make sure we don't try to reconnect before the server has had time to release the connection.
		Disconnect(true);
    	yield return new WaitForSeconds(1.0f);
		
		//
		// Connect to the new server.
		ESConnect(m_newServerAddress, m_newServerPort);
		
		// ESConnect only starts the connection, so these are cleared before the outcome arrives
		// through later callbacks.
		m_newServerAddress = string.Empty;
		m_newServerPort = 0;
	}
    
    protected virtual void PluginMessage(PluginMessageEvent p_evt)
    {
		switch(p_evt.PluginName)
		{
			case "Z":
			HandleConnectionManagerEvent(ConnectionManagerMapper.EsObjectToConnectionManagerEvent(p_evt.Parameters));
			break;
		}
    }

    protected virtual void OnConnectionSuccess(ConnectionAttemptResponse response)
    {
		
	}
    #endregion
    
    #region ELECTROSERVER_CALLBACKS
    /// <summary>
    /// The finally block acts only on unsuccessful responses. If a subclass's OnConnectionSuccess
    /// throws, the exception is logged and counted as a network error, not treated as a failed
    /// connection.
    /// </summary>
    protected void OnConnectionAttempt(ConnectionAttemptResponse response)
    {       
        try
        {
            if (response.Successful == true)
            {
                OnConnectionSuccess(response);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.StackTrace);
			NetworkManager.networkManager.networkStats.LogNetworkError();
        }
        finally
        {
            if (response.Successful == false)
            {
                Debug.LogError("[NetworkServerController] OnConnectionAttempt(): Connection[" + response.ConnectionId + "] attempt failed. ElectroServerError: " + response.Error);
                ConnectionFailed(new ConnectionFailedEvent());
                Disconnect(false);
            }
        }
    }

    /// <summary>
    /// A successful transport connection goes straight on to login, and OnLogin decides whether the
    /// session can be used.
    /// </summary>
    protected void OnConnection(ConnectionResponse response)
    {
        if (response.Successful == true)
        {
			TelemetryController.SendFunnelEvent(TelemetryFunnelEvent.FunnelStep.Game_Load_90_Server_Connected);
			RequestBasicLogin();
        }
        else // Connection Failed
        {
            ConnectionFailed(new ConnectionFailedEvent());
            Disconnect(false);
        }
    }

    protected virtual void OnLogin(LoginResponse response)
    {
        // On a failed login, ConnectionFailed clears this flag again before Disconnect runs.
        // Disconnect then sees no connection and raises no disconnect event.
        m_isConnected = true;
		
		if(!response.Successful)	// Login Failed
		{
			ConnectionFailed(new ConnectionFailedEvent());
            Disconnect(false);
			return;
		}
		
		// Successfull Login (Public)...
	}

	protected virtual void ConnectionClosed(ConnectionClosedEvent evt)
	{
		// Only the closing of connection 0 tears down the peer; other connection ids are ignored.
		if (evt.ConnectionId != 0)
        {
			return;
        }
        Disconnect(false);
	}

	protected void OnGenericError(GenericErrorResponse response)
    {
		// Only chat-rejected and chat-flood errors are passed on, and the flood count is always 0.
		// Other generic errors are dropped.
		switch(response.ErrorType.Value)
		{
            case Electrotank.Electroserver5.Api.ErrorType.ChatMessageRejected:
                ChatMessageRejected();
                break;
            case Electrotank.Electroserver5.Api.ErrorType.ChatFloodDetected:
				ChatFloodDetected(0);
                break;
		}
	}
	#endregion

    #region CHAT
    protected void ChatMessageRejected()
    {	
        if (this.onChatMessageRejected != null)
        {
            this.onChatMessageRejected();
        }
    }
    
    protected void ChatFloodDetected(int p_failures)
    {
        if (this.onChatFlooding != null)
        {
            this.onChatFlooding(p_failures);
        }
    }
    
    protected void OnPrivateMessageReceived(PrivateMessageEvent p_privateMessage)
    {
        // make sure it isn't a server message (we can fake it by providing and empty username)
        if (string.IsNullOrEmpty(p_privateMessage.Message))
        {
            return;
        }

        EsCustomMessage l_message = null;

        // Only messages with an empty user name become an EsServerMessage. For any other sender
        // l_message stays null, and OnChatMessage discards it.
        if (string.IsNullOrEmpty(p_privateMessage.UserName))
        {
            l_message = new EsServerMessage(p_privateMessage.Message);
        }
        
        OnChatMessage(l_message);
    }

    private void OnChatMessage(EsCustomMessage p_Message)
    {
        // Null messages, messages that fail IsValid, and messages with no subscribers are dropped.
        if (p_Message == null || this.onChatMessage == null || p_Message.IsValid() == false) return; // let's not nuke our users with invalid messages.
        
        this.onChatMessage(p_Message);
    }
    #endregion
    
    #region CALLBACK_CLIENT
    /// <summary>
    /// Both flags are reset before notifying, so a failure during a swap ends the swap without
    /// raising onChangeServerCompleted.
    /// </summary>
    public virtual void ConnectionFailed(ConnectionFailedEvent connectionFailedEvent)
    {
		m_changingServer = false;
		m_isConnected = false;
		
        if (this.onConnectionFailed == null) return;
		this.onConnectionFailed(connectionFailedEvent);
    }

    public virtual void ConnectedToServer(ConnectToServerEvent connectToServerEvent)
    {
        if (this.onConnectedToServer != null)
        {
            this.onConnectedToServer(connectToServerEvent);
        }
        
        // This runs after onConnectedToServer and ends a pending swap with the connection's
        // success flag.
        ServerSwitchCompleted(connectToServerEvent.Successful);
    }

	protected virtual void NetworkError(NetworkErrorEvent networkErrorEvent)
    {
        if (this.onNetworkError == null) return;
        this.onNetworkError(networkErrorEvent);
    }

	protected virtual void DisconnectedFromServer(DisconnectedFromServerEvent disconnectedFromServerEvent)
    {
        // The drop during a swap stays hidden and m_isConnected is left unchanged.
        if (m_changingServer)
			return;
		
		m_isConnected = false;
		
        if (this.onDisconnectedFromServer == null) return;
        this.onDisconnectedFromServer(disconnectedFromServerEvent);
    }
    #endregion
}
