using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Branevia.Ballistic.Social.Friendship;
using Branevia.Ballistic.Social.Friendship.Event;
using Branevia.Ballistic.Social.Friendship.V2;
using com.branevia.platform.rapi;
using com.branevia.platform.telemetry;
using com.branevia.platform.telemetry.events;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform web ("rapi") calls, from the friendship providers (queued by PlatformManager) and
/// TelemetryController, to the platform web service stand-in and back into the game's models.
/// </summary>
public class PlatformCallTests
{
	[Fact]
	public void FriendListComesFromThePlatformSortedIntoFriendsInvitesAndSocialFriends()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		// The V1 provider answers one friends-list request with two events: a friend list and an
		// invite list.
		FriendsV1Provider provider = new FriendsV1Provider(PlatformLaunch.PlayerGukey, null, PlatformLaunch.AccessToken, "standin");
		FriendListReceivedEventArgs friends = null;
		InviteListReceivedEventArgs invites = null;
		provider.FriendsListReceived += (p_sender, p_args) => friends = p_args;
		provider.InviteListReceived += (p_sender, p_args) => invites = p_args;

		provider.RequestFriendsList();

		// Only the invite event is awaited; the friend list must have arrived by then for the
		// dereference below to work.
		Assert.True(Host.StepUntil(() => invites != null, 30));
		Assert.True(friends.Success);
		// p3 and p4 are not friends yet, so they appear only as invites.
		Assert.Equal(new[] { "p2" }, friends.RumbleFriends.Select(f => f.ToPlayer.Gukey));
		Assert.Equal("Bravo", friends.RumbleFriends[0].ToPlayer.ScreenName);
		// Social friends are listed by real name: Echo has the platform account p5, Foxtrot has
		// none.
		Assert.Equal(new[] { "Echo", "Foxtrot" }, friends.SocialFriends.Select(f => f.RealName));
		Assert.Equal("p5", friends.SocialFriends[0].RumbleAccount.Gukey);
		Assert.Null(friends.SocialFriends[1].RumbleAccount);
		Assert.True(invites.Success);
		Assert.Equal(new[] { "p3" }, invites.PendingInvites.Select(f => f.FromPlayer.Gukey));
		Assert.Equal(new[] { "p4" }, invites.SentInvites.Select(f => f.ToPlayer.Gukey));
	}

	[Fact]
	public void InvitesAndAnswersChangeThePlatformsFriendships()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		FriendsV2Provider provider = new FriendsV2Provider(PlatformLaunch.PlayerGukey, null, PlatformLaunch.AccessToken, "standin");
		PlayerInvitedEventArgs invited = null;
		RepliedToInviteEventArgs replied = null;
		FriendListReceivedEventArgs friends = null;
		InviteListReceivedEventArgs invites = null;
		provider.PlayerInvited += (p_sender, p_args) => invited = p_args;
		provider.RepliedToInvite += (p_sender, p_args) => replied = p_args;
		provider.FriendsListReceived += (p_sender, p_args) => friends = p_args;
		provider.InviteListReceived += (p_sender, p_args) => invites = p_args;

		// Both calls go out before any step; their events are awaited together.
		provider.InvitePlayer("p5");
		provider.ReplyToFriendship("p3", true);
		Assert.True(Host.StepUntil(() => invited != null && replied != null, 30));
		provider.RequestFriendsList();
		provider.RequestInviteList();
		Assert.True(Host.StepUntil(() => friends != null && invites != null, 30));

		Assert.True(invited.Success);
		Assert.Equal("p5", invited.TargetRumPlayerGukey);
		Assert.True(invited.Timestamp > 0);
		Assert.True(replied.Success);
		Assert.True(replied.Accepted);
		// After accepting, p3 joins p2; sorting makes the check independent of list order.
		Assert.Equal(new[] { "p2", "p3" }, friends.RumbleFriends.Select(f => f.ToPlayer.Gukey).OrderBy(g => g));
		// Answering p3's invite leaves no pending invites.
		Assert.Empty(invites.PendingInvites);
		// The new invite to p5 is listed beside the seed's invite to p4.
		Assert.Equal(new[] { "p4", "p5" }, invites.SentInvites.Select(f => f.ToPlayer.Gukey).OrderBy(g => g));
	}

	[Fact]
	public void TelemetryEventIsNotedByTheTelemetryService()
	{
		Host.Reset();
		PlatformLaunch.Launch();

		TelemetryController.SendTelemetryEvent(new TelemetryFunnelEvent { RumPlayer_Gukey = PlatformLaunch.PlayerGukey, Funnel_Step = "Game_Load_40_Game_Loaded" });
		// One step is enough for the service to note the event.
		Host.Step();

		// Single also checks that exactly one event was noted.
		Dictionary<string, string> noted = PlatformLaunch.Server.NotedEvents.Single();
		Assert.Equal("Funnel", noted["event"]);
		// The payload is base64 of ASCII JSON whose keys and values are lowercased: Funnel_Step
		// "Game_Load_40_Game_Loaded" becomes "funnel_step":"game_load_40_game_loaded".
		string data = Encoding.ASCII.GetString(Convert.FromBase64String(noted["data"]));
		Assert.Contains("\"funnel_step\":\"game_load_40_game_loaded\"", data);
		Assert.Contains("\"rumplayer_gukey\":\"p1\"", data);
	}

	[Fact]
	public void CallsAboutUnknownPlayersFail()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		FriendsV1Provider firstApi = new FriendsV1Provider(PlatformLaunch.PlayerGukey, null, PlatformLaunch.AccessToken, "standin");
		FriendsV2Provider secondApi = new FriendsV2Provider(PlatformLaunch.PlayerGukey, null, PlatformLaunch.AccessToken, "standin");
		PlayerInvitedEventArgs firstInvite = null;
		PlayerInvitedEventArgs secondInvite = null;
		RepliedToInviteEventArgs reply = null;
		firstApi.PlayerInvited += (p_sender, p_args) => firstInvite = p_args;
		secondApi.PlayerInvited += (p_sender, p_args) => secondInvite = p_args;
		secondApi.RepliedToInvite += (p_sender, p_args) => reply = p_args;
		// The account is fetched before the calls; its screen name stays null after they fail.
		RumAccount account = RumAccount.GetAccount("nobody");

		firstApi.InvitePlayer("nobody");
		secondApi.InvitePlayer("nobody");
		secondApi.ReplyToFriendship("nobody", true);

		// Failures still raise every event, each with Success false, so all three can be awaited.
		Assert.True(Host.StepUntil(() => firstInvite != null && secondInvite != null && reply != null, 30));
		Assert.False(firstInvite.Success);
		Assert.False(secondInvite.Success);
		Assert.False(reply.Success);
		Assert.Null(account.ScreenName);
	}

	[Fact]
	public void CallToAPlatformThatIsDownFails()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		// The launch data still names the stopped service, so the call reaches nothing and fails.
		PlatformLaunch.Server.Stop();
		FriendsV1Provider provider = new FriendsV1Provider(PlatformLaunch.PlayerGukey, null, PlatformLaunch.AccessToken, "standin");
		FriendListReceivedEventArgs friends = null;
		provider.FriendsListReceived += (p_sender, p_args) => friends = p_args;

		provider.RequestFriendsList();

		Assert.True(Host.StepUntil(() => friends != null, 30));
		// A call to an unreachable service is still answered through the event, with Success
		// false.
		Assert.False(friends.Success);
	}
}
