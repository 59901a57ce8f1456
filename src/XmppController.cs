/*
 * Owns the XMPP connection through an XmppManager and turns its events into player status, friend
 * presence and private-message history for the rest of the game. Initialize creates the manager
 * once chat is enabled. Update then waits a random delay, connects, restarts an attempt that runs
 * too long, and once connected calls the manager's Dispatch. Roster end, own presence and
 * disconnect set m_myStatus and raise onStateChanged, which XmppConferenceManager uses to join or
 * drop rooms. Outgoing presence is rebuilt from the user profile and is sent only when it differs
 * from the last one stored.
 */
using System;
using System.Collections.Generic;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Branevia.Integration.Rumble;
using jabber.connection;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class XmppController : MonoBehaviour
{
	
	public event Action<PlayerStatus.Status> onStateChanged;
	public event Action<RumAccount> onFriendStateChanged;
	public event Action<XmppMessage> onMessageReceived;
	
	/// <summary>
	/// Set by every Awake, so the most recent instance to wake is the one returned.
	/// </summary>
	static XmppController m_instance;
	public static XmppController Instance
	{
		get { return m_instance; }
	}
	
	XmppManager m_xmppManager;
	List<RumAccount> m_friends;
	/// <summary>
	/// Friends keyed by account key, created lazily by GetFriends or AddFriend.
	/// </summary>
	Dictionary<string, RumAccount> m_presenceFriends;
	XmppCustomPresence m_myPresence;
	public XmppCustomPresence MyPresence
	{
		get {
			return m_myPresence;
		}
	}
	/// <summary>
	/// Set from XMPP events and by Initialize, not by SetStatus, which only sends a presence.
	/// </summary>
	PlayerStatus.Status m_myStatus;
	public PlayerStatus.Status MyStatus
	{
		get {
			return m_myStatus;
		}
	}
	public bool IsOnline
	{
		get
		{
			return PlayerStatus.IsOnline (m_myStatus);
		}
	}
	public bool IsNotOffline
	{
		get
		{
			return PlayerStatus.IsNotOffline (m_myStatus);
		}
	}
	string m_currentStatusMessage;

	/// <summary>
	/// Static, so private-message history outlives any one controller. Keyed by account key.
	/// </summary>
	static Dictionary<string, List<XmppMessage>> m_messages;
	/// <summary>
	/// Seconds until the next connect attempt. Random.Range with ints gives 1 to 9 at first and 30
	/// to 59 after each attempt.
	/// </summary>
	float m_connectDelay;
	
	/// <summary>
	/// Seconds an attempt may stay in Connecting before ResetConnect restores it to
	/// m_connectingTimeoutInterval.
	/// </summary>
	float m_connectingTimeout;
	float m_connectingTimeoutInterval = 60f;
	 
	Room m_currentGameChatRoom;
	bool m_initialized;
	
	//Singleton
	public void Awake()
	{
		m_instance = this;
		m_myPresence = new XmppCustomPresence();
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Runs at most once. A call made while chat is disabled returns before m_initialized is set,
	/// so a later call can still initialize.
	/// </summary>
	public void Initialize()
	{
		if (!PlatformCanvas.Instance.RAPI.Chat.ChatEnabled)
		{
			return;
		}

		if (m_xmppManager != null)
		{
			return;
		}

		if (m_initialized)
		{
			return;
		}


		m_initialized = true;
		m_xmppManager = new XmppManager();
		m_xmppManager.onXmppEvent += OnXmppEvent;
		m_connectDelay = UnityEngine.Random.Range(1, 10);
		m_connectingTimeout = m_connectingTimeoutInterval;
		m_myStatus = PlayerStatus.Status.Offline;
		
		// The list comes back through onRelationshipUpdate, which OnFriendListReceived hears only
		// after ReattachListeners.
		RelationshipManager.Instance.RequestFriendList();

        m_currentStatusMessage = string.Empty;
	}

    /// <summary>
    /// Clears every outside subscriber of the three events. ReattachListeners does not restore
    /// them; it only subscribes this controller to other components.
    /// </summary>
    public void ResetListeners()
    {
        onStateChanged = null;
        onFriendStateChanged = null;
        onMessageReceived = null;
    }

    public void ReattachListeners()
    {
        RelationshipManager.Instance.onRelationshipUpdate += OnFriendListReceived;
        NetworkManager.networkManager.roomController.onEnterRoom += UserEnterRoom;
        NetworkManager.networkManager.roomController.onLeaveRoom += UserLeaveRoom;

        PlatformManager.Instance.onNicknameChanged += OnNicknameChanged;
        PlatformManager.Instance.onPlayerItemSync += OnPlayerItemSync;
    }

	public Dictionary<string, RumAccount> GetFriends()
	{
		if (m_presenceFriends == null)
		{
			m_presenceFriends = new Dictionary<string, RumAccount>();
		}

		return m_presenceFriends;
	}

	/// <summary>
	/// An empty key or the player's own key gives the profile screen name. A known friend gives
	/// theirs, and anything else gives an empty string.
	/// </summary>
	public string GetScreenNameByGukey(string p_gukey)
	{
		Dictionary<string, RumAccount> friends = XmppController.Instance.GetFriends();
		string displayName = string.Empty;
		if (string.IsNullOrEmpty(p_gukey) || p_gukey.Equals(UserProfile.Instance.Gukey))
		{
			// Me.
			displayName = UserProfile.Instance.ScreenName;
		}
		else if (friends.ContainsKey(p_gukey))
		{
			// A friend.
			displayName = friends[p_gukey].ScreenName;
		}
		return displayName;
	}

	/// <summary>
	/// Returns null rather than an empty map when there are no friends. A friend counts when their
	/// status is neither Offline nor the enum default and they have at least one bracket.
	/// </summary>
	public Dictionary<string, RumAccount> GetOnlineFriends()
	{
		Dictionary<string, RumAccount> friends = GetFriends();
		if (friends == null || friends.Count <= 0)
		{
			return null;
		}
		Dictionary<string, RumAccount> onlineFriends = new Dictionary<string, RumAccount>();
		foreach (KeyValuePair<string, RumAccount> kv in friends)
		{
			RumAccount rumAccount = kv.Value;
			if (PlayerStatus.Status.Offline != rumAccount.CurrentStatus
			    && default(PlayerStatus.Status) != rumAccount.CurrentStatus
			    && rumAccount.Bracket != null
			    && rumAccount.Bracket.Length > 0)
			{
				onlineFriends.Add(kv.Key, rumAccount);
			}
		}
		return onlineFriends;
	}

	/// <summary>
	/// Subscriptions made to the relationship and platform managers in ReattachListeners stay in
	/// place.
	/// </summary>
	void OnDisable()
	{
		onStateChanged = null;
		onFriendStateChanged = null;
		onMessageReceived = null;
		if (null != NetworkManager.networkManager && null != NetworkManager.networkManager.roomController)
		{
			NetworkManager.networkManager.roomController.onEnterRoom -= UserEnterRoom;
			NetworkManager.networkManager.roomController.onLeaveRoom -= UserLeaveRoom;
		}
	}
	
	void OnStateChanged()
	{
		if (onStateChanged != null)
		{
			onStateChanged(m_myStatus);
		}
	}

	/// <summary>
	/// Friend changes are forwarded only while the local player is not offline.
	/// </summary>
	void OnFriendStateChanged(RumAccount friend)
	{
		if (IsNotOffline && onFriendStateChanged != null)
		{
			onFriendStateChanged(friend);
		}
	}

	private void OnXmppEvent(XmppEvent p_evt)
	{
		switch (p_evt.EventType)
		{
			case XmppEvent.Type.RosterEnd:
					m_myStatus = PlayerStatus.Status.Online;
					OnStateChanged();
				break;
			case XmppEvent.Type.Presence:
                // Presence events must carry the account key, an available flag and a presence
                // payload. Anything else is ignored.
                if (p_evt.Length < 3
                || !(p_evt[0] is string)
                || !(p_evt[1] is bool)
                || !(p_evt[2] is string))
                {
                    return;
                }


				string gkey = p_evt[0] as string;

				// An unavailable presence marks the account Offline whether or not it is a friend,
				// but raises the event only for friends.
				if ((bool)p_evt[1] == false)
				{
					// This friend has just gone offline.
					RumAccount gameClient = RumAccount.GetAccount(gkey);
					gameClient.UpdateStatus(PlayerStatus.Status.Offline);

					// If he was in our friend list, we need to update him.
					if (m_presenceFriends != null && m_presenceFriends.ContainsKey(gkey))
					{
						OnFriendStateChanged(gameClient);
					}
				}
				else
				{
					// Show.
					XmppCustomPresence customPresence = XmppCustomPresence.GetCustomPresence(p_evt[2].ToString());

					if (customPresence != null)
					{
						if (gkey.Equals(UserProfile.Instance.RumPlayerId))
						{
							//It's me.
							m_myStatus = customPresence.Status;
							OnStateChanged();
						}
						else
						{
							RumAccount gameClient = RumAccount.GetAccount(gkey);
							gameClient.UpdateStatus(customPresence);
							//If he was in our friend list, we need to update him.
							if(m_presenceFriends != null && m_presenceFriends.ContainsKey(gkey))
							{
								OnFriendStateChanged(gameClient);
							}
						}
					}
					else
					{
						// When the player's own payload does not parse, an Online presence is sent
						// instead, and m_myStatus stays as it was.
						if (gkey.Equals(UserProfile.Instance.RumPlayerId))
						{
							//It's me.
							SetStatus (PlayerStatus.Status.Online);
						}
					}
				}
				break;
			case XmppEvent.Type.Message:
				TreatCustomEvent(p_evt);
				break;
			case XmppEvent.Type.Disconnect:
				// Raising Offline here makes XmppConferenceManager drop its in-game room.
				m_myStatus = PlayerStatus.Status.Offline;
				OnStateChanged();
				break;
		}
	}

	/// <summary>
	/// Index 0 holds the sender key and index 1 the body. A body that parses as a custom message is
	/// stored as it is, and other text is wrapped as a plain chat message. Nothing is stored when
	/// no account is returned.
	/// </summary>
	void TreatCustomEvent(XmppEvent p_evt)
	{
		RumAccount gameClient = RumAccount.GetAccount(p_evt[0] as string);
		XmppCustomMessage customMessage = XmppCustomMessage.GetCustomEventObject(p_evt[1].ToString());
		
		if (gameClient != null)
		{
			if (customMessage != null)
			{
				// Figure out the message type.
				RegisterChatMessage(gameClient, customMessage, false);
			}
			else
			{
				// Figure out the message type.
				RegisterChatMessage(gameClient, new XmppCustomMessage(new XmppCustomChatMessage(p_evt[1].ToString())), false);
			}
			
		}
	}

	public bool SendCustomMessage(RumAccount p_rumAccount, XmppCustomMessage p_customMsg)
	{
		return SendMessage(p_rumAccount, p_customMsg.JSONString());
	}

    /// <summary>
    /// The text is added to history, as the player's own read message, only when SendMessage
    /// succeeds.
    /// </summary>
    public bool SendPrivateMessage(RumAccount p_rumAccount, string p_message)
	{
		if (SendMessage(p_rumAccount, p_message))
		{
			XmppCustomMessage customMessage = new XmppCustomMessage(new XmppCustomChatMessage(p_message));
			RegisterChatMessage(p_rumAccount, customMessage, true);	
		}
		return true;
	}

    /// <summary>
    /// Copies the current presence and changes only the party flag. Rating, league and name are
    /// read fresh from the profile.
    /// </summary>
    public bool SetPartyStatus(bool p_partyStatus)
	{
		XmppCustomPresence customPresence = new XmppCustomPresence(
			m_myPresence.Status,
			UserProfile.Instance.UserData.Rating,
			UserProfile.Instance.UserData.LeagueInformation.League,
			UserProfile.Instance.UserData.LeagueInformation.SubLeague,
            m_currentStatusMessage,
			UserProfile.Instance.ScreenName,
			m_myPresence.Bracket,
			p_partyStatus);

		return SetPresence(customPresence);
	}

	/// <summary>
	/// Resends the current status, bracket and party flag with fresh profile data, so rating or
	/// name changes reach friends.
	/// </summary>
	public bool UpdateMyPresence()
	{
		XmppCustomPresence customPresence = new XmppCustomPresence(
			m_myPresence.Status,
			UserProfile.Instance.UserData.Rating,
			UserProfile.Instance.UserData.LeagueInformation.League,
			UserProfile.Instance.UserData.LeagueInformation.SubLeague,
            m_currentStatusMessage,
			UserProfile.Instance.ScreenName,
			m_myPresence.Bracket,
			m_myPresence.HasParty);

		return SetPresence(customPresence);
	}

	public bool SetStatus(PlayerStatus.Status p_status)
	{
		XmppCustomPresence customPresence = new XmppCustomPresence(
			p_status,
			UserProfile.Instance.UserData.Rating,
			UserProfile.Instance.UserData.LeagueInformation.League,
			UserProfile.Instance.UserData.LeagueInformation.SubLeague,
			m_currentStatusMessage,
			UserProfile.Instance.ScreenName,
			m_myPresence.Bracket,
			m_myPresence.HasParty);

		return SetPresence(customPresence);
	}

	/// <summary>
	/// Uses m_myStatus, the status last reported by XMPP, rather than the status in m_myPresence.
	/// </summary>
	void UpdatePresence()
	{
		SetStatus(m_myStatus);
	}

	/// <summary>
	/// Returns true without sending when the presence equals the stored one. Otherwise it stores
	/// the presence even when there is no manager and returns false, so a repeat of the same call
	/// then returns true without sending.
	/// </summary>
	private bool SetPresence(XmppCustomPresence presence)
	{
		if (presence == null)
		{
			return false;
		}
		if (presence.Equals(m_myPresence))
		{
			return true;
		}
		m_myPresence = presence;
		if (m_xmppManager != null)
		{
			return m_xmppManager.SetStatus(m_myPresence);
		}
		return false;
	}
	
	/// <summary>
	/// Adds only accounts not yet known. Accounts missing from a newer list stay in
	/// m_presenceFriends.
	/// </summary>
	void OnFriendListReceived(List<RumAccount> p_friends)
	{
		m_friends = p_friends;
		if (m_friends != null)
		{
			foreach(RumAccount friend in m_friends)
			{
				if (m_presenceFriends == null || !m_presenceFriends.ContainsKey(friend.Gukey))
				{
					AddFriend(friend);
				}
			}
		}
	}
	
	void AddFriend(string p_accountGukey)
	{
		if (m_presenceFriends == null)
		{
			m_presenceFriends = new Dictionary<string, RumAccount>();
		}
		if (p_accountGukey == null || m_presenceFriends.ContainsKey(p_accountGukey))
		{
			return;
		}
		// Looks up the account by key before storing it. Both overloads notify listeners only when
		// chat is enabled.
		RumAccount friend = RumAccount.GetAccount(p_accountGukey);
		m_presenceFriends.Add(p_accountGukey, friend);

        if (PlatformCanvas.Instance.RAPI.Chat.ChatEnabled)
		{
			OnFriendStateChanged(friend);
		}
	}

	void AddFriend(RumAccount p_account)
	{
		if (m_presenceFriends == null)
		{
			m_presenceFriends = new Dictionary<string, RumAccount>();
		}
		if (p_account == null || m_presenceFriends.ContainsKey(p_account.Gukey))
		{
			return;
		}
		m_presenceFriends.Add(p_account.Gukey, p_account);
        if (PlatformCanvas.Instance.RAPI.Chat.ChatEnabled)
		{
			OnFriendStateChanged(p_account);
		}
	}

	private bool SendMessage(RumAccount p_rumAccount, string p_message)
	{
		// Refuses to send to an account whose last known status is offline, and returns false.
		if (!PlayerStatus.IsNotOffline(p_rumAccount.CurrentStatus))
		{
			return false;
		}
		return m_xmppManager.SendMessage(p_rumAccount.Gukey, p_message);
	}

	public void ClearMessages()
	{
		if (m_messages == null)
		{
			return;
		}

		// Each list is emptied before the map is cleared, so a caller still holding a list from
		// GetMessages sees it empty.
		foreach(List<XmppMessage> msgList in m_messages.Values)
		{
			msgList.Clear();
		}
		
		m_messages.Clear();
	}

	public void ClearMessages(string p_friendRumbleId)
	{
		if (m_messages == null || !m_messages.ContainsKey(p_friendRumbleId))
		{
			return;
		}
		
		m_messages[p_friendRumbleId].Clear();
		m_messages.Remove(p_friendRumbleId);
	}

    public List<XmppMessage> GetMessages(string p_friendRumbleId)
	{
		if (m_messages == null || !m_messages.ContainsKey(p_friendRumbleId))
		{
			return null;
		}
		
		return m_messages[p_friendRumbleId];
	}
	
	public int GetUnreadMessageCount()
	{
		if (m_messages == null || m_messages.Count == 0)
		{
			return 0;
		}
		
		int unreadCount = 0;
		
		foreach(string friendRumbleId in m_messages.Keys)
		{
			unreadCount += GetUnreadMessageCount(friendRumbleId);
		}
		
		return unreadCount;
	}
	
	/// <summary>
	/// Counts messages for one account that are not marked read. An unknown account gives 0.
	/// </summary>
	public int GetUnreadMessageCount(string p_friendRumbleId)
	{
		if (m_messages == null || !m_messages.ContainsKey(p_friendRumbleId))
		{
			return 0;
		}
		
		int unreadCount = 0;
		
		foreach(XmppMessage msg in m_messages[p_friendRumbleId])
		{
			if (msg.Read)
			{
				continue;
			}
			
			++unreadCount;
		}
		
		return unreadCount;
	}
	
	public Dictionary<string, List<XmppMessage>> GetMessages()
	{
		return m_messages;
	}

	/// <summary>
	/// Creates the account's list on its first message. Own messages are marked read before
	/// onMessageReceived fires, so they never add to the unread count.
	/// </summary>
	private void RegisterChatMessage(RumAccount p_account, XmppCustomMessage p_message, bool p_mine)
	{
		if(m_messages == null)
		{
			m_messages = new Dictionary<string, List<XmppMessage>>();
		}
		
        if (!m_messages.ContainsKey(p_account.Gukey))
		{
            m_messages.Add(p_account.Gukey, new List<XmppMessage>());
		}
		XmppMessage message = new XmppMessage(p_account, p_message, p_mine);
        m_messages[p_account.Gukey].Add(message);
		
		if (p_mine)
		{
			message.MarkRead();
		}
		
		if (onMessageReceived != null)
		{
			onMessageReceived(message);
		}
	}

	/// <summary>
	/// Disconnecting ends the attempt, and the timeout is refilled for the next one. Because
	/// m_connectDelay was reset when Connect ran, the retry waits 30 to 59 seconds.
	/// </summary>
	private void ResetConnect()
	{
		m_xmppManager.Disconnect();
		m_connectingTimeout = m_connectingTimeoutInterval;
		Debug.Log("[XmppController] Timed out connecting! Resetting connection.");
	}
	
	private void Connect()
	{
		if (m_xmppManager.Connected)
		{
			return;
		}

        string srv = PlatformCanvas.Instance.RAPI.Chat.ChatResource;
        string username = PlatformCanvas.Instance.RAPI.Chat.ChatUsername;
        string password = PlatformCanvas.Instance.RAPI.Chat.ChatPassword;


        // Platform chat credentials are used only when all three are non-empty. Otherwise the
        // player id is passed with a null password and server.
        if (!string.IsNullOrEmpty(srv) && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
        {
            m_xmppManager.Connect(username, password, srv);
        }
        else
        {
            m_xmppManager.Connect(UserProfile.Instance.RumPlayerId, null, null);
        }
	}
	
	/// <summary>
	/// Example: with a delay of 4, about four seconds pass, the delay is reset to, say, 45, and
	/// Connect runs. If the attempt is still connecting after 60 seconds, ResetConnect disconnects
	/// and the next try starts about 45 seconds later.
	/// </summary>
	void Update()
	{
		if (m_xmppManager == null)
		{
		 	return;
		}
		
		if (!m_xmppManager.Connected)
		{
			if (!m_xmppManager.Connecting)
			{
				if (m_connectDelay > 0.0f)
				{
					m_connectDelay -= Time.deltaTime;	
				}
				else
				{
					m_connectDelay = UnityEngine.Random.Range(30, 60);
					Connect();
				}
			}
			else
			{
				if (m_connectingTimeout > 0.0f)
				{
					m_connectingTimeout -= Time.deltaTime;
				}
				else
				{
					ResetConnect();
				}
			}
		}
		else
		{
			m_xmppManager.Dispatch();
		}
	}

	void OnDestroy()
	{
		if (m_xmppManager == null)
		{
			return;
		}

		m_xmppManager.Disconnect();
	}

	void OnNicknameChanged(bool p_result)
	{
		if (p_result)
		{
			UpdatePresence();
		}
	}

	/// <summary>
	/// Collects the index of each bracket where the player owns at least one hero. For example,
	/// heroes only in brackets 0 and 2 give [0, 2]. Only the first LevelBracketSettings found is
	/// read.
	/// </summary>
	void OnPlayerItemSync()
	{
		List<byte> ownedBrackets = new List<byte>();
		LevelBracketSettings levelBracketSettings = com.branevia.platform.SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
		int bracketCount = levelBracketSettings.GetBracketCount();
		for (int bracket = 0; bracket < bracketCount; ++bracket)
		{
			List<com.branevia.ballistic.model.item.player.PlayerHero> playerHeroes = PlayerItemUtils.GetHeroesForBracket(bracket);
			if (playerHeroes == null || playerHeroes.Count == 0)
			{
				continue;
			}
			
			ownedBrackets.Add((byte)bracket);
		}
		
		m_myPresence.SetBracket(ownedBrackets.ToArray());
		UpdateMyPresence();
	}

	/// <summary>
	/// Sends an Ingame presence and asks the conference manager, if one exists, to join the game
	/// room chat.
	/// </summary>
	private void UserEnterRoom(EnterRoomEvent enterRoomEvent)
	{
		SetStatus(PlayerStatus.Status.Ingame);

		if (XmppConferenceManager.Instance != null)
		{
			XmppConferenceManager.Instance.JoinGameRoomChat();
		}

	}

	private void UserLeaveRoom(LeaveRoomEventData leaveRoomEvent)
	{
		SetStatus(PlayerStatus.Status.Online);
	}

	/// <summary>
	/// Returns null when there is no manager or it is not connected. JoinGameRoomChat treats null
	/// as a failed request and logs an error.
	/// </summary>
	public Room JoinGameRoomConference()
	{
		if (m_xmppManager == null)
		{
            return null;
		}
		
		if (!m_xmppManager.Connected)
		{
			return null;
		}
        return m_xmppManager.JoinGameRoomChat();
	}

	public Room JoinPartyRoomConference(string p_partyRoomName)
	{
		if (m_xmppManager == null)
		{
			return null;
		}

		if (!m_xmppManager.Connected)
		{
			return null;
		}

		return m_xmppManager.JoinPartyRoomChat(p_partyRoomName);
	}
}
