using System.Collections.Generic;
using com.branevia.platform;
using com.branevia.platform.rapi;
using jabber.client;
using jabber.protocol.client;
using jabber.server;
using StandIn.Chat;
using UnityEngine;
using Xunit;

/// <summary>
/// XMPP chat and presence: XmppController as the menu starts it (the friends screen initializes it once the
/// player has logged in; its Update connects after the delay and drives XmppManager.Dispatch) against the chat
/// server stand-in (MenuSession, SocialSession). The other player is a plain jabber client signed in to the same
/// server. Private and party messages are tried through the screens in SocialJobsTests.
/// </summary>
public class XmppChatTests
{
	/// <summary>Up to 10 s of connect delay, at 30 frames a second.</summary>
	private const int CONNECT_FRAMES = 400;

	/// <summary>A retry comes 30 to 60 s after a failed connect.</summary>
	private const int RETRY_FRAMES = 1900;

	[Fact]
	public void ARefusedSignInReportsOfflineAndTheControllerRetriesUntilItSignsIn()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		{
			string l_resource = l_session.LaunchData.Chat.ChatResource;
			try
			{
				List<PlayerStatus.Status> l_states = new List<PlayerStatus.Status>();
				XmppController.Instance.onStateChanged += l_states.Add;

				// No server, then one that refuses the password: the controller reports offline and tries again later.
				ChatServers.Register(l_resource, new ChatServer("another-password"));
				Assert.True(Host.StepUntil(() => l_states.Count > 0, CONNECT_FRAMES + RETRY_FRAMES), "no offline report");
				Assert.Equal(PlayerStatus.Status.Offline, l_states[0]);
				Assert.False(XmppController.Instance.IsOnline);

				ChatServers.Register(l_resource, new ChatServer(l_session.LaunchData.Chat.ChatPassword));
				Assert.True(Host.StepUntil(() => XmppController.Instance.IsOnline, RETRY_FRAMES), "no sign-in on retry");
			}
			finally
			{
				ChatServers.Unregister(l_resource);
			}
		}
	}

	[Fact]
	public void PresenceReachesTheFriendBothWays()
	{
		using (SocialSession l_session = SocialSession.LogIn("p2"))
		{
			JabberClient l_friendClient = l_session.Player("p2");
			List<Presence> l_presences = new List<Presence>();
			l_friendClient.OnPresence += (p_sender, p_presence) => l_presences.Add(p_presence);
			RumAccount l_friend = RumAccount.GetAccount("p2");
			Assert.Equal(PlayerStatus.Status.Online, l_friend.CurrentStatus);
			Assert.Equal("Bravo", l_friend.ScreenName);

			// The player's status reaches the friend, with the player's screen name.
			XmppController.Instance.SetStatus(PlayerStatus.Status.Ingame);
			l_friendClient.Poll();
			XmppCustomPresence l_mine = XmppCustomPresence.GetCustomPresence(l_presences.FindLast(p_presence => p_presence.From.User == PlatformLaunch.PlayerGukey).Status);
			Assert.Equal(PlayerStatus.Status.Ingame, l_mine.Status);
			Assert.Equal(UserProfile.Instance.ScreenName, l_mine.ScreenName);

			// The friend's status, party and bracket reach the player.
			l_friendClient.Presence(PresenceType.available, new XmppCustomPresence(PlayerStatus.Status.Afk, 1200, 2, 1, "", "Bravo", new byte[] { 1 }, true).JSONString());
			Assert.True(Host.StepUntil(() => l_friend.CurrentStatus == PlayerStatus.Status.Afk, 30));
			Assert.True(l_friend.HasParty);
			Assert.Equal(new byte[] { 1 }, l_friend.Bracket);
		}
	}
}
