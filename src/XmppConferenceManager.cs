/*
 * Tracks the chat rooms the client has joined, at most one per ConferenceType, and turns their
 * incoming XMPP messages into EsCustomMessage events. Room handlers only enqueue messages. Update
 * later drains both queues through Dispatch and DispatchMessage, and only while onChatMessage has
 * a subscriber. Outgoing text is prefixed with the numeric message type, and on receipt the first
 * character is parsed back as that type. Status changes from XmppController rejoin or drop the
 * in-game room, and m_previousPlayerStatus makes this react only to moves into or out of Offline.
 */
using System;
using System.Collections.Generic;
using com.branevia.platform;
using jabber;
using jabber.connection;
using jabber.protocol.client;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class XmppConferenceManager : MonoBehaviour
{
	public enum ConferenceType
	{
		None,
		InGameChat,
		PlayWithFriends
	}

	/// <summary>
	/// Set by the first Awake to run. A later copy destroys only its own component, not its
	/// GameObject.
	/// </summary>
	public static XmppConferenceManager Instance;

	//Singleton
	public XmppController Controller;
	/// <summary>
	/// Starts as Offline, so the first Online status after startup counts as a reconnection and
	/// joins the game room.
	/// </summary>
	PlayerStatus.Status m_previousPlayerStatus = PlayerStatus.Status.Offline;
	/// <summary>
	/// Joining a type that is already held overwrites the entry without leaving the earlier room.
	/// </summary>
	Dictionary<ConferenceType, Room> m_currentConferences;
	/// <summary>
	/// m_messages is filled by the in-game room handler and m_partyMessages by the party room
	/// handler. Update empties both.
	/// </summary>
	Queue<Message> m_messages;
	Queue<Message> m_partyMessages;

	public event Action<EsCustomMessage> onChatMessage;
	public event Action onJabberReconnection;
	public event Action onJabberDisconnection;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			if (Controller == null)
			{
				// Falls back to an XmppController on the same GameObject when none was assigned.
				Controller = gameObject.GetComponent<XmppController>();
			}
			m_currentConferences = new Dictionary<ConferenceType, Room>();
			m_messages = new Queue<Message>();
			m_partyMessages = new Queue<Message>();
		}
		else
		{
			if (Instance != this)
			{
				Destroy(this);
			}
		}
	}

	void Start()
	{
		// Subscribes through the controller singleton rather than the Controller field, so
		// XmppController.Instance must be set by this point.
		XmppController.Instance.onStateChanged += OnStateChanged;
	}

	/// <summary>
	/// Other statuses, such as Ingame, only update m_previousPlayerStatus. So Online after Ingame
	/// does not rejoin, while Offline after Ingame does tear down.
	/// </summary>
	void OnStateChanged(PlayerStatus.Status p_status)
	{
		if (p_status == PlayerStatus.Status.Offline)
		{
			ManageLogoff();
		}
		else if (p_status == PlayerStatus.Status.Online)
		{
			ManageLogin();
		}

		m_previousPlayerStatus = p_status;
	}

	/// <summary>
	/// Acts only when leaving a non-Offline state. The in-game room is dropped without calling
	/// Leave, and the party room entry stays. onJabberDisconnection fires only if an in-game room
	/// was held.
	/// </summary>
	public void ManageLogoff()
	{
		if (m_previousPlayerStatus != PlayerStatus.Status.Offline)
		{
			Debug.Log("Jabber just disconnected");
			if (m_currentConferences.ContainsKey(ConferenceType.InGameChat))
			{
				m_currentConferences[ConferenceType.InGameChat].OnRoomMessage -= OnGameRoomChatMessage;
				m_currentConferences.Remove(ConferenceType.InGameChat);
			
				if (onJabberDisconnection != null)
				{
					onJabberDisconnection();
				}
			}
				
		}
	}

	public void ManageLogin()
	{
		// Example: going from Offline to Online joins the game room and raises
		// onJabberReconnection, even when the join logged an error and returned early.
		if (m_previousPlayerStatus == PlayerStatus.Status.Offline)
		{
			Debug.Log("Jabber just reconnected");
			JoinGameRoomChat();
			
			if (onJabberReconnection != null)
			{
				onJabberReconnection();
			}
		}
	}


	public bool IsConnectedToInGameChat()
	{
		return IsConnectedToGameRoomType(ConferenceType.InGameChat);
	}

	public bool IsConnectedToPartyGameChat()
	{
		return IsConnectedToGameRoomType(ConferenceType.PlayWithFriends);
	}

	public bool IsConnectedToGameRoomType(ConferenceType p_type)
	{
		return m_currentConferences.ContainsKey(p_type);
	}

	public Room GetCurrentChatRoomByType(ConferenceType p_type)
	{
		if (m_currentConferences.ContainsKey(p_type))
		{
			return m_currentConferences[p_type];
		}

		return null;
	}

	public Room GetCurrentInGameChatRoom()
	{
		return GetCurrentChatRoomByType(ConferenceType.InGameChat);
	}

	public Room GetCurrentPartyChatRoom()
	{
		return GetCurrentChatRoomByType(ConferenceType.PlayWithFriends);
	}

	/// <summary>
	/// Compares the user part of the held room's JID with p_user. Returns false when no room of
	/// that type is held.
	/// </summary>
	public bool IsUserAlreadyConnectedToRoomType(ConferenceType p_type, string p_user)
	{
		Room room = GetCurrentChatRoomByType(p_type);
		if (room != null && room.JID.User.Equals(p_user))
		{
			return true;
		}

		return false;
	}


	// Room management
	public void JoinGameRoomChat()
	{
		// Returns null when the controller has no XMPP manager or is not connected.
		Room room = Controller.JoinGameRoomConference();
		if (room == null)
		{
			Debug.LogError("[JoinGameRoomChat] Couldn't request room!");
			return;
		}

		room.OnRoomMessage += OnGameRoomChatMessage;
		room.Join();
		// A room already held for this type is replaced, not left, and its handler stays attached.
		if (m_currentConferences.ContainsKey(ConferenceType.InGameChat))
		{
			m_currentConferences[ConferenceType.InGameChat] = room;
		}
		else
		{
			m_currentConferences.Add(ConferenceType.InGameChat, room);
		}
	}

	public void JoinPartyRoomChat(string p_partyRoomName)
	{
		Room room = Controller.JoinPartyRoomConference(p_partyRoomName);
		if (room == null)
		{
			Debug.LogError("[JoinPartyRoomChat] Couldn't request room!");
			return;
		}

		room.OnRoomMessage += OnPartyRoomChatMessage;

		room.Join();
		if (m_currentConferences.ContainsKey(ConferenceType.PlayWithFriends))
		{
			m_currentConferences[ConferenceType.PlayWithFriends] = room;
		}
		else
		{
			m_currentConferences.Add(ConferenceType.PlayWithFriends, room);
		}
	}

	public void LeavePartyRoomChat(string p_reason)
	{
		LeaveRoomByType(ConferenceType.PlayWithFriends, p_reason);
		// Messages that were queued but not yet dispatched are discarded along with the room.
		m_partyMessages.Clear();
	}

	public void LeaveGameRoomChat(string p_reason)
	{
		LeaveRoomByType(ConferenceType.InGameChat, p_reason);
		m_messages.Clear();
	}

	/// <summary>
	/// Removes the entry before calling Leave, so IsConnectedToGameRoomType reports false at once.
	/// Returns the room that was left, or null if none was held.
	/// </summary>
	public Room LeaveRoomByType(ConferenceType p_type, string p_reason)
	{
		if (IsConnectedToGameRoomType(p_type))
		{
			Room room = m_currentConferences[p_type];
			m_currentConferences.Remove(p_type);
			room.Leave(p_reason);
			room.OnRoomMessage -= OnGameRoomChatMessage;
			return room;
		}
		return null;
	}

	public void OnPartyRoomChatMessage(object p_sender, Message p_msg)
	{
		// A message that arrives while nothing listens to onChatMessage is dropped, not kept for
		// later.
		if (onChatMessage == null)
		{
			return;
		}
		if (m_partyMessages == null)
		{
			m_partyMessages = new Queue<Message>();
		}
		m_partyMessages.Enqueue(p_msg);
	}

	public void OnGameRoomChatMessage(object p_sender, Message p_msg)
	{
		Debug.Log("XmppConferenceManager.OnGameRoomChatMessage " + p_msg);
		if (onChatMessage == null)
		{
			return;
		}
		if (m_messages == null)
		{
			m_messages = new Queue<Message>();
		}
		m_messages.Enqueue(p_msg);
	}

	/// <summary>
	/// Wraps the three parts in an EsPublicMessage without any parsing.
	/// </summary>
	public EsPublicMessage ConvertJabberToEsCustomMessage(EsCustomMessage.Type p_type, GameClient p_sender, string p_message)
	{
		EsPublicMessage esCustomMessage = new EsPublicMessage(p_type, p_sender, p_message);
		return esCustomMessage;
	}

	void DispatchMessage(Message p_msg)
	{
		EsCustomMessage.Type type = EsCustomMessage.Type.Public;

		string message = p_msg.Body;
		int chatType;
		// Example: body "2hello" sets type 2 and leaves "hello". A body whose first character is
		// not a digit stays Public and is used whole.
		if (Int32.TryParse(message[0].ToString(), out chatType))
		{
			type = (EsCustomMessage.Type)chatType;
			message = message.Substring(1);
		}

		GameClient sender = new GameClient();
		// The sender's account key is the resource part of the From JID.
		string gukey = p_msg.From.Resource;
		// For party messages, the nickname comes first from the friend list and is then replaced
		// by the account lookup. The event is raised only from that lookup's callback.
		if (type == EsCustomMessage.Type.Party)
		{
			// In a party the client can send the message using the xmpp client he is connected to.
			sender.nickname = XmppController.Instance.GetScreenNameByGukey(gukey);
			sender.playerGukey = gukey;

			com.branevia.platform.rapi.RumAccount.GetAccount(gukey, delegate(com.branevia.platform.rapi.RumAccount p_rumAccount)
			{
				sender.nickname = p_rumAccount.ScreenName;
				onChatMessage(ConvertJabberToEsCustomMessage(type, sender, message));
			});
		}
		else
		{
			// -- Turns an xmpp message into an EsCustomMessage.
			if (NetworkManager.networkManager.gameController.GetClientByGukey(gukey) != null)
			{
				sender = NetworkManager.networkManager.gameController.GetClientByGukey(gukey);
			}

			onChatMessage(ConvertJabberToEsCustomMessage(type, sender, message));
		}
	}

	void LoopbackMessage(EsCustomMessage.Type p_type, GameClient p_sender, string p_msg)
	{
		// Raises onChatMessage directly with the unprefixed text, bypassing the queues.
		onChatMessage(ConvertJabberToEsCustomMessage(p_type, p_sender, p_msg));
	}

	void Update()
	{
		if (onChatMessage == null)
		{
			//When the listener rises again, event handling will take place.
			return;
		}

		if (m_messages.Count > 0 || m_partyMessages.Count > 0)
		{
			Dispatch();
		}
	}

	void Dispatch()
	{
		// The in-game queue is drained before the party queue. An exception logs and stops
		// draining that queue for this frame. The failing message is already dequeued and is not
		// retried.
		while (m_messages.Count > 0)
		{
			try
			{
				DispatchMessage(m_messages.Dequeue());
			}
			catch (Exception e)
			{
				Debug.LogError(DateTime.Now + "XmppConferenceManager::Failed to dispatch event." + "\n" + e.Message + "\n" + e.StackTrace);
				break;
			}
		}

		while (m_partyMessages.Count > 0)
		{
			try
			{
				DispatchMessage(m_partyMessages.Dequeue());
			}
			catch (Exception e)
			{
				Debug.LogError(DateTime.Now + "XmppConferenceManager::Failed to dispatch event." + "\n" + e.Message + "\n" + e.StackTrace);
				break;
			}
		}
	}

	/// <summary>
	/// Example: a team-only message with ServerMessageMode off is sent as the TeamOnly value's
	/// digits followed by the text. With ServerMessageMode on, Server replaces either choice.
	/// </summary>
	public void SendInGameChatMessage(string p_message, bool p_teamOnly)
	{
		EsCustomMessage.Type messageType = EsCustomMessage.Type.Public;
		if (p_teamOnly)
		{
			messageType = EsCustomMessage.Type.TeamOnly;
		}

		messageType = GetMessageType(messageType);

		string messageTypeString = ((int)messageType).ToString();
		string message = messageTypeString + p_message;

		//Send the message
		
		m_currentConferences[ConferenceType.InGameChat].PublicMessage(message);

		// Uses the cached client when no live local client is set.
		GameClient localClient = UserProfile.LocalGameClient;

		if (localClient == null)
		{
			localClient = UserProfile.CachedLocalGameClient;
		}

		// -- Also Dispatch it siblingwise.
		LoopbackMessage(messageType, localClient, p_message);
	}

	public void SendPartyChatMessage(string p_message)
	{
		// Party messages always use the Party type, whatever ServerMessageMode is.
		EsCustomMessage.Type messageType = EsCustomMessage.Type.Party;

		//Send the message
		m_currentConferences[ConferenceType.PlayWithFriends].PublicMessage(((int)messageType).ToString() + p_message);

		GameClient localClient = UserProfile.LocalGameClient;

		if (localClient == null)
		{
			localClient = UserProfile.CachedLocalGameClient;
		}

		// -- Also Dispatch it siblingwise.
		LoopbackMessage(messageType, localClient, p_message);
	}

	public EsCustomMessage.Type GetMessageType(EsCustomMessage.Type t)
	{
		if (!NetworkManager.networkManager.gameController.ServerMessageMode)
		{
			return t;
		}
		return EsCustomMessage.Type.Server;
	}
}
