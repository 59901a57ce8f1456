using System.Collections.Generic;
using Branevia.Integration.Rumble;
using Branevia.Integration.Rumble.Data;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Electrotank.Electroserver5.Api;
using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol.client;
using jabber.server;
using StandIn.Chat;
using UnityEngine;
using Xunit;

/// <summary>
/// K5, XMPP chat and presence: XmppController as the program joins it (Initialize, then its Update
/// connecting after the delay and driving XmppManager.Dispatch) against the chat server stand-in.
/// The other player is a plain jabber client signed in to the same server.
/// </summary>
public class XmppChatTests
{
	private const string FRIEND = "friend-gukey";
	private const string FRIEND_NAME = "Friend";
	private const string MY_NAME = "Me";
	/// <summary>
	/// Up to 10 s of connect delay, at 30 frames a second.
	/// </summary>
	private const int CONNECT_FRAMES = 400;
	/// <summary>
	/// A retry comes 30 to 60 s after a failed connect.
	/// </summary>
	private const int RETRY_FRAMES = 1900;

	private XmppController m_controller;
	private JabberClient m_friend;
	private List<Presence> m_friendPresences = new List<Presence>();
	private List<Message> m_friendMessages = new List<Message>();

	#region Job

	[Fact]
	public void PrivateMessageGoesOutAndComesInThroughTheController()
	{
		SignInWithFriendOnline();
		RumAccount friend = RumAccount.GetAccount(FRIEND);
		XmppMessage received = null;
		m_controller.onMessageReceived += p_message => received = p_message;

		m_controller.SendPrivateMessage(friend, "hello");
		m_friend.Poll();
		m_friend.Message(MyUser() + "@" + Launch().Chat.ChatResource, "hi back");
		Host.StepUntil(() => received != null && !received.IsMine, 30);

		Assert.Equal("hello", Assert.Single(m_friendMessages).Body);
		Assert.Equal(MyUser(), m_friendMessages[0].From.User);
		Assert.Equal("hi back", received.Message.DisplayMessage());
		Assert.Same(friend, received.Sender);
		Assert.Equal(2, m_controller.GetMessages(FRIEND).Count);
		Assert.Equal(1, m_controller.GetUnreadMessageCount(FRIEND));
	}

	#endregion

	#region Rules and branches

	[Fact]
	public void NoServerAndRefusedSignInReportOfflineAndTheControllerRetries()
	{
		Reset();
		List<PlayerStatus.Status> states = new List<PlayerStatus.Status>();
		m_controller = PlaceManagers();
		m_controller.onStateChanged += p_status => states.Add(p_status);
		m_controller.Initialize();

		Assert.True(Host.StepUntil(() => states.Count == 1, CONNECT_FRAMES));
		ChatServers.Register(Launch().Chat.ChatResource, new ChatServer("another-password"));
		Assert.True(Host.StepUntil(() => states.Count == 2, RETRY_FRAMES));
		ChatServers.Register(Launch().Chat.ChatResource, new ChatServer(Launch().Chat.ChatPassword));
		Assert.True(Host.StepUntil(() => m_controller.IsOnline, RETRY_FRAMES));

		Assert.Equal(new[] { PlayerStatus.Status.Offline, PlayerStatus.Status.Offline }, states.GetRange(0, 2));
	}

	[Fact]
	public void PresenceReachesTheFriendBothWays()
	{
		SignInWithFriendOnline();
		RumAccount friend = RumAccount.GetAccount(FRIEND);

		XmppCustomPresence mine = LastPresenceOf(MyUser());
		Assert.Equal(PlayerStatus.Status.Online, mine.Status);
		Assert.Equal(MY_NAME, mine.ScreenName);
		Assert.Equal(FRIEND_NAME, friend.ScreenName);

		m_controller.SetStatus(PlayerStatus.Status.Ingame);
		m_friend.Poll();
		m_friend.Presence(PresenceType.available, new XmppCustomPresence(PlayerStatus.Status.Afk, 1200, 2, 1, "", FRIEND_NAME, new byte[] { 1 }, true).JSONString());
		Host.StepUntil(() => friend.CurrentStatus == PlayerStatus.Status.Afk, 30);

		Assert.Equal(PlayerStatus.Status.Ingame, LastPresenceOf(MyUser()).Status);
		Assert.Equal(PlayerStatus.Status.Afk, friend.CurrentStatus);
		Assert.True(friend.HasParty);
		Assert.Equal(new byte[] { 1 }, friend.Bracket);

		m_friend.Close();
		Host.StepUntil(() => friend.CurrentStatus == PlayerStatus.Status.Offline, 30);

		Assert.Equal(PlayerStatus.Status.Offline, friend.CurrentStatus);
	}

	[Fact]
	public void PartyRoomMessageReachesTheOtherMemberAndIsNotEchoedBack()
	{
		SignInWithFriendOnline();
		List<EsCustomMessage> chat = new List<EsCustomMessage>();
		XmppConferenceManager.Instance.onChatMessage += p_message => chat.Add(p_message);
		XmppConferenceManager.Instance.JoinPartyRoomChat("party-1");
		ConferenceManager friendRooms = new ConferenceManager();
		friendRooms.Stream = m_friend;
		Room friendRoom = friendRooms.GetRoom(new JID("party-1", "conference." + Launch().Chat.ChatResource, FRIEND));
		List<Message> friendRoomMessages = new List<Message>();
		friendRoom.OnRoomMessage += (p_sender, p_message) => friendRoomMessages.Add(p_message);
		friendRoom.Join();

		XmppConferenceManager.Instance.SendPartyChatMessage("ready?");
		Host.Step(5);
		m_friend.Poll();
		friendRoom.PublicMessage((int)EsCustomMessage.Type.Party + "go");
		Host.StepUntil(() => chat.Count == 2, 30);
		Host.Step(5);

		Assert.Equal((int)EsCustomMessage.Type.Party + "ready?", Assert.Single(friendRoomMessages).Body);
		Assert.Equal(MyUser(), friendRoomMessages[0].From.Resource);
		Assert.Equal(2, chat.Count);
		Assert.Equal("ready?", chat[0].GetMessage());
		Assert.Equal("go", chat[1].GetMessage());
		Assert.Equal(EsCustomMessage.Type.Party, chat[1].MessageType);
		Assert.Equal(FRIEND_NAME, ((EsPublicMessage)chat[1]).Sender.nickname);
	}

	#endregion

	#region Setup

	/// <summary>
	/// A fresh engine and chat server; the launch data comes from the run's one launch (the canvas is
	/// a process-wide singleton).
	/// </summary>
	private void Reset()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		ChatServers.Unregister(Launch().Chat.ChatResource);
		UserProfile.Instance.ParseUserData(UserData(MY_NAME));
	}

	/// <summary>
	/// The managers of the loading scene that the chat needs, on one object as there.
	/// </summary>
	private XmppController PlaceManagers()
	{
		Host.Place<NetworkManager>("NetworkManager");
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<RelationshipManager>();
		XmppController controller = managers.AddComponent<XmppController>();
		managers.AddComponent<XmppConferenceManager>();
		controller.ClearMessages();
		return controller;
	}

	/// <summary>
	/// The friend signs in and shows himself, then the player's controller connects and goes
	/// online.
	/// </summary>
	private void SignInWithFriendOnline()
	{
		Reset();
		ChatServers.Register(Launch().Chat.ChatResource, new ChatServer(Launch().Chat.ChatPassword));
		m_friend = new JabberClient();
		m_friend.User = FRIEND;
		m_friend.Server = Launch().Chat.ChatResource;
		m_friend.Password = Launch().Chat.ChatPassword;
		m_friend.OnPresence += (p_sender, p_presence) => m_friendPresences.Add(p_presence);
		m_friend.OnMessage += (p_sender, p_message) => m_friendMessages.Add(p_message);
		m_friend.Connect();
		m_friend.Presence(PresenceType.available, new XmppCustomPresence(PlayerStatus.Status.Online, 1000, 1, 0, "", FRIEND_NAME, new byte[] { 0 }, false).JSONString());

		m_controller = PlaceManagers();
		m_controller.Initialize();
		Assert.True(Host.StepUntil(() => m_controller.IsOnline && RumAccount.GetAccount(FRIEND).CurrentStatus == PlayerStatus.Status.Online, CONNECT_FRAMES));
		m_friend.Poll();
	}

	private static RAPI Launch()
	{
		return PlatformCanvas.Instance.RAPI;
	}

	private static string MyUser()
	{
		return Launch().Chat.ChatUsername;
	}

	private XmppCustomPresence LastPresenceOf(string p_user)
	{
		return XmppCustomPresence.GetCustomPresence(m_friendPresences.FindLast(p_presence => p_presence.From.User == p_user).Status);
	}

	/// <summary>
	/// The player's profile as the login sends it (the keys EsObjectToUserMapper reads).
	/// </summary>
	private static EsObject UserData(string p_nickname)
	{
		EsObject league = new EsObject();
		league.setInteger("a", 3);
		league.setInteger("b", 2);
		EsObject preferences = new EsObject();
		preferences.setString("a", "");
		EsObject voteKick = new EsObject();
		voteKick.setLongArray("s", new long[0]);
		voteKick.setLongArray("k", new long[0]);
		voteKick.setInteger("v", 0);
		EsObject user = new EsObject();
		user.setInteger("a", 1500);
		user.setDoubleArray("b", new double[0]);
		user.setString("e", "my-game-id");
		user.setString("f", p_nickname);
		user.setInteger("g", 0);
		user.setEsObject("k", league);
		user.setEsObject("l", preferences);
		user.setEsObject("r", voteKick);
		return user;
	}

	#endregion
}
