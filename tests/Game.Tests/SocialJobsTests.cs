using System;
using System.Collections.Generic;
using System.Linq;
using Branevia.Ballistic.Party;
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;
using Branevia.Ballistic.Social.Friendship;
using Branevia.Ballistic.Social.Friendship.Event;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.notification.model;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Electrotank.Electroserver5.Api;
using jabber.protocol.client;
using UnityEngine;
using Xunit;

/// <summary>
/// Social: the friends screen with the friends' chat presence, friend requests made and answered,
/// private chat, notifications and news, the party lobby, party invitations and party chat. Each runs from the menu
/// (SocialSession: MenuSession's login with a chat server stand-in and players of the platform's seed data signed in
/// to it) against the platform web service, chat and game server stand-ins. The player is p1 (Alpha): friend of p2
/// (Bravo), asked by p3 (Charlie), asking p4 (Delta), linked on a social network to p5 (Echo).
/// </summary>
public class SocialJobsTests
{
	/// <summary>The PlayerPrefs key of the player's notifications.</summary>
	private const string NOTIFICATIONS = "notifications" + PlatformLaunch.PlayerGukey;

	#region Friends list and presence

	[Fact]
	public void TheFriendsScreenListsThePlatformsFriendsWithTheirChatPresence()
	{
		using (SocialSession l_session = SocialSession.LogIn("p2"))
		using (ErrorLog l_errors = new ErrorLog())
		{
			FriendsScreenView l_view = l_session.Menu.View<FriendsScreenView>(BallisticUI.ViewPath.FriendsView);

			ShowNotifications(l_session, "friends");

			Transform l_bravo = Row(l_view, "m_friendPanel", "Bravo");
			Assert.True(l_bravo.gameObject.activeSelf);
			Assert.Equal(NGUILocalization.Localize("online"), Label(l_bravo, "m_status"));
			Assert.Equal(NGUILocalization.Localize("league_name_1"), Label(l_bravo, "m_league"));
			Assert.True(l_bravo.collider.enabled);
			// The friend's picture from the platform shows on the row.
			Assert.True(Host.StepUntil(() => Row(l_view, "m_friendPanel", "Bravo").Find("m_icon/picture").GetComponent<UITexture>().mainTexture != null, 30), "no picture");
			// The social network friend linked to a player is suggested.
			Assert.NotNull(Row(l_view, "m_suggestedFriendPanel", "Echo"));

			// The friend signs out: the row shows it, dimmed and no longer clickable.
			l_session.Player("p2").Close();
			Assert.True(Host.StepUntil(() => Label(Row(l_view, "m_friendPanel", "Bravo"), "m_status") == NGUILocalization.Localize("offline"), 30));
			Assert.False(Row(l_view, "m_friendPanel", "Bravo").collider.enabled);
			l_errors.AssertNone();
		}
	}

	#endregion

	#region Add friend and answer requests

	[Fact]
	public void AcceptingAFriendRequestInTheNewsMakesThePlayersFriends()
	{
		using (SocialSession l_session = SocialSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			Transform l_request = NewsRow(l_session, "Charlie");

			Player.Click(l_request, "accept");

			Assert.True(Host.StepUntil(() => Gukeys(RelationshipManager.RelatioshipType.rumbleFriend).Contains("p3"), 30));
			Assert.Empty(Gukeys(RelationshipManager.RelatioshipType.pending));
			Assert.Empty(NotificationController.Instance.GetNotificationOfType<FriendRequestNotification>());
			Assert.True(XmppController.Instance.GetFriends().ContainsKey("p3"));
			Assert.Contains("p1", FriendsOf("p3"));
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AddingAPlayerByScreenNameSendsThePlayerARequest()
	{
		using (SocialSession l_session = SocialSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			// Charlie's own request is declined first: the two have no open request then.
			Player.Click(NewsRow(l_session, "Charlie"), "decline");
			Assert.True(Host.StepUntil(() => Gukeys(RelationshipManager.RelatioshipType.pending).Count == 0, 30));
			Assert.Empty(NotificationController.Instance.GetNotificationOfType<FriendRequestNotification>());
			Assert.DoesNotContain("p1", FriendsOf("p3"));
			AddFriendModal l_modal = OpenAddFriend(l_session);

			Type(l_modal, "Charlie");
			Player.Click(l_modal, "m_goSearchPlayer/m_btnSendRequest");

			Assert.True(Host.StepUntil(() => Child(l_modal, "m_goPlayerInvited").activeSelf, 30));
			Assert.False(Child(l_modal, "m_goSearchPlayer").activeSelf);
			Assert.Equal(1, l_session.Menu.PlatformRequestCount(PlatformManager.Action.RumPlayerGukeySearch));
			Assert.True(Host.StepUntil(() => Proposed().Contains("p3"), 30));
			Assert.Contains("p1", PendingInvitesOf("p3"));

			// Another: the search again; cancelled, the modal closes.
			Player.Click(l_modal, "m_goPlayerInvited/add_another");
			Assert.True(Child(l_modal, "m_goSearchPlayer").activeSelf);
			Assert.False(Child(l_modal, "m_goPlayerInvited").activeSelf);
			Player.Click(l_modal, "m_goSearchPlayer/cancel");
			Assert.False(l_modal.IsVisible);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void ANameNoPlayerHasOrAFriendsNameSendsNoRequest()
	{
		using (SocialSession l_session = SocialSession.LogIn())
		{
			AddFriendModal l_modal = OpenAddFriend(l_session);

			Type(l_modal, "Nobody");
			Player.Click(l_modal, "m_goSearchPlayer/m_btnSendRequest");
			Assert.True(Host.StepUntil(() => Label(l_modal.transform, "m_lblError") == NGUILocalization.Localize("_poupup_add_friends_alias_not_found"), 30));
			Assert.True(Child(l_modal, "m_goSearchPlayer").activeSelf);

			// A game friend, and a friend on the social network: both are friends already.
			foreach (string l_friend in new[] { "Bravo", "Echo" })
			{
				Label(l_modal.transform, "m_lblError", string.Empty);
				Type(l_modal, l_friend);
				Player.Click(l_modal, "m_goSearchPlayer/m_btnSendRequest");
				Assert.True(Host.StepUntil(() => Label(l_modal.transform, "m_lblError") == NGUILocalization.Localize("_poupup_add_friends_already_a_friend"), 30));
			}

			Host.Step(10);
			Assert.Equal(new[] { "p4" }, Proposed());
			Assert.False(Child(l_modal, "m_goPlayerInvited").activeSelf);
			Assert.Empty(PendingInvitesOf("p2").Concat(PendingInvitesOf("p5")));
		}
	}

	#endregion

	#region Private chat with friends

	[Fact]
	public void AFriendsMessageOpensAnUnreadTabAndTheAnswerGoesBack()
	{
		using (SocialSession l_session = SocialSession.LogIn("p2"))
		using (ErrorLog l_errors = new ErrorLog())
		{
			List<Message> l_received = Inbox(l_session.Player("p2"));
			ChatScreenView l_chat = l_session.Menu.View<ChatScreenView>(BallisticUI.ViewPath.ChatView);
			Transform l_counter = l_chat.transform.Find("m_counter");
			Assert.False(l_counter.gameObject.activeSelf);

			SendTo(l_session, "p2", "hi");
			Assert.True(Host.StepUntil(() => l_counter.gameObject.activeSelf, 30));
			Assert.Equal("1", Label(l_counter, "m_label"));

			// The chat tab, then the friend's tab there.
			ShowNotifications(l_session, "chat");
			Player.Click(ChatTab(l_chat, "p2").transform);
			Player.Submit(MenuSession.Field<UIInput>(l_chat, "m_generalInput"), "hello");
			l_session.Player("p2").Poll();

			Assert.False(l_counter.gameObject.activeSelf);
			Assert.Equal("Bravo", Label(l_chat.transform, "m_lblPlayerName"));
			string l_text = Label(l_chat.transform, "m_generalText");
			Assert.True(l_text.IndexOf("hi") >= 0 && l_text.IndexOf("hello") > l_text.IndexOf("hi"), l_text);
			Assert.Equal("hello", Assert.Single(l_received).Body);
			Assert.Equal(0, XmppController.Instance.GetUnreadMessageCount("p2"));
			Assert.Empty(NotificationController.Instance.GetNotificationOfType<XmppChatMessageNotification>());
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AMessageFromAFriendWhoseTabIsNotOpenMarksThatTabUnread()
	{
		using (SocialSession l_session = SocialSession.LogIn("p2", "p5"))
		{
			ChatScreenView l_chat = l_session.Menu.View<ChatScreenView>(BallisticUI.ViewPath.ChatView);
			// The friend's row on the friends screen opens its chat tab.
			ShowNotifications(l_session, "friends");
			Player.Click(Row(l_session.Menu.View<FriendsScreenView>(BallisticUI.ViewPath.FriendsView), "m_friendPanel", "Bravo"));
			ShowNotifications(l_session, "chat");
			Assert.Equal("Bravo", Label(l_chat.transform, "m_lblPlayerName"));

			SendTo(l_session, "p5", "over here");
			Assert.True(Host.StepUntil(() => ChatTab(l_chat, "p5") != null, 30));
			Host.Step(30);

			Assert.Equal(1f, ChatTab(l_chat, "p5").transform.Find("m_unread").GetComponent<UISprite>().alpha);
			Assert.Equal(1, XmppController.Instance.GetUnreadMessageCount("p5"));
			Assert.DoesNotContain("over here", Label(l_chat.transform, "m_generalText"));

			Player.Click(ChatTab(l_chat, "p5").transform);
			Host.Step(30);

			Assert.Equal("Echo", Label(l_chat.transform, "m_lblPlayerName"));
			Assert.Contains("over here", Label(l_chat.transform, "m_generalText"));
			Assert.Equal(0f, ChatTab(l_chat, "p5").transform.Find("m_unread").GetComponent<UISprite>().alpha);
			Assert.Equal(0, XmppController.Instance.GetUnreadMessageCount("p5"));
		}
	}

	#endregion

	#region Notifications and news

	[Fact]
	public void TheNewsCountsWhatCameInUntilSeenAndTakesAHeroWithUnspentSkillPointsToItsSkills()
	{
		using (SocialSession l_session = SocialSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			NewsScreenView l_news = l_session.Menu.View<NewsScreenView>(BallisticUI.ViewPath.NewsView);
			Transform l_counter = l_news.transform.Find("m_counter");

			// Charlie's friend request, and the first hero, whose loadout has no skill point spent.
			Transform l_skills = NewsTableRow(l_news, "vanguard");
			Assert.NotNull(NewsTableRow(l_news, "Charlie"));
			// A notice of the server.
			l_session.Menu.Server.SendServerMessage(PlatformLaunch.PlayerGukey, "Servers restart at noon");
			Assert.True(Host.StepUntil(() => NewsTableRow(l_news, "Servers restart at noon") != null, 30));
			Assert.Equal("Servers restart at noon", Label(NewsTableRow(l_news, "Servers restart at noon"), "m_label"));
			Assert.True(l_counter.gameObject.activeSelf);
			Assert.Equal("3", Label(l_counter, "m_label"));

			ShowNotifications(l_session, "news");
			Assert.False(l_counter.gameObject.activeSelf);
			// The same notice again keeps its one row.
			Transform l_notice = NewsTableRow(l_news, "Servers restart at noon");
			l_session.Menu.Server.SendServerMessage(PlatformLaunch.PlayerGukey, "Servers restart at noon");
			Host.Step(10);
			Assert.Single(l_news.transform.Find("m_table").Cast<Transform>(), p_row => p_row.name.EndsWith("_Servers restart at noon"));
			Assert.Same(l_notice, NewsTableRow(l_news, "Servers restart at noon"));

			Player.Click(l_skills, "skills");

			// The hero's skills screen comes in, with its weapons' icons, and the notifications go out.
			Assert.Equal(HeroClass.Vanguard, QCApplication.Instance.UI.HeroOverview.GetCurrentHeroClass());
			LoadoutScreenView l_loadout = l_session.Menu.View<LoadoutScreenView>(BallisticUI.ViewPath.LoadoutsView);
			Assert.True(l_loadout.IsVisible);
			Assert.False(QCApplication.Instance.UI.Notifications.IsVisible);
			Assert.True(Host.StepUntil(() => l_loadout.transform.Find("m_primaryIcon/m_icon").GetComponent<UITexture>().mainTexture != null, 30), "no weapon icon");
			// Its primary slot brings the arsenal in.
			ArsenalScreenView l_arsenal = l_session.Menu.View<ArsenalScreenView>(BallisticUI.ViewPath.ArsenalView);
			Player.Click(l_loadout, "m_primaryIcon");
			Assert.True(Host.StepUntil(() => l_arsenal.IsVisible && !l_loadout.IsVisible, 30));
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void PurchasesAndLevelUpsAreKeptOnTheDeviceForTheNextSessionButRequestsChatsAndNoticesAreNot()
	{
		string l_stored;
		using (SocialSession l_session = SocialSession.LogIn("p2"))
		{
			BuyEliteRifle(l_session);
			// A hero's level up, as the end of a match's rewards tell it.
			NotificationController.Instance.LevelUp(HeroClass.Marksman, 2);
			SendTo(l_session, "p2", "gg");
			l_session.Menu.Server.SendServerMessage(PlatformLaunch.PlayerGukey, "Servers restart at noon");
			Assert.True(Host.StepUntil(() => NotificationController.Instance.GetNotificationOfType<WeaponNotification>().Count == 1
				&& NotificationController.Instance.GetNotificationOfType<XmppChatMessageNotification>().Count == 1
				&& NotificationController.Instance.GetNotificationOfType<ServerMessageNotification>().Count == 1, 30));
			Assert.Single(NotificationController.Instance.GetNotificationOfType<FriendRequestNotification>());

			Host.Quit();
			l_stored = PlayerPrefs.GetString(NOTIFICATIONS);
		}

		using (SocialSession l_session = SocialSession.LogIn(p_server => PlayerPrefs.SetString(NOTIFICATIONS, l_stored)))
		{
			List<Notification> l_loaded = NotificationController.Instance.ListAllNotifications();

			Assert.Equal("ar_elite", Assert.Single(l_loaded.OfType<WeaponNotification>()).ItemId);
			LevelUpNotification l_levelUp = Assert.Single(l_loaded.OfType<LevelUpNotification>());
			Assert.Equal(HeroClass.Marksman, l_levelUp.HeroClass);
			Assert.Equal(2, l_levelUp.Level);
			// Charlie's request is there once, from this session's friend list.
			Assert.Single(l_loaded.OfType<FriendRequestNotification>());
			Assert.Empty(l_loaded.OfType<XmppChatMessageNotification>());
			Assert.Empty(l_loaded.OfType<ServerMessageNotification>());
		}
	}

	/// <summary>
	/// The player buys the elite rifle for credits in the shop: the store button, the weapons tab, the quality filter's
	/// arrow up to Elite (from the lowest), the rifle's card and the purchase's row buying it for credits.
	/// </summary>
	private static void BuyEliteRifle(SocialSession p_session)
	{
		Player.Click(p_session.Menu.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "store_button");
		PurchaseScreens.BuyEliteRifle(p_session.Menu.View<ShopScreenView>(BallisticUI.ViewPath.ShopView));
		UnifiedPurchaseModal l_purchase = p_session.Menu.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
		PurchaseScreens.Click(PurchaseScreens.Rows(l_purchase).Single(p_row => PurchaseScreens.Price(p_row).StartsWith("credits") && PurchaseScreens.Field<UILabel>(p_row, "m_buttonTextLabel").text == "Buy"));
	}

	#endregion

	#region Party lobby

	[Fact]
	public void AnOnlineFriendInvitedFromTheLobbyJoinsThePartyAndItsReadinessAllowsTheStart()
	{
		using (MatchmakingScene.OwnInventory())
		using (SocialSession l_session = SocialSession.LogIn(MatchmakingScene.ReturningPlayer(0), "p2"))
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_friend = new OtherPlayer(l_session.Menu.Server, "p2");
			InviteFriendsModal l_lobby = OpenLobby(l_session);
			PartyListComponent l_members = Layout(l_lobby, "m_host").PartyList;
			UIButtonMultiTarget l_start = MenuSession.Field<UIButtonMultiTarget>(Layout(l_lobby, "m_host").Go.transform, "m_btnStartMatch");
			Transform l_row = FriendRow(l_lobby, "Bravo");
			Assert.True(l_row.Find("m_goInviteButton").gameObject.activeSelf);

			Player.Click(l_row, "m_goInviteButton/m_btnInvite");

			Assert.True(l_row.Find("m_goInviteSent").gameObject.activeSelf);
			Assert.True(Host.StepUntil(() => Invitation(l_friend) != null && MemberRow(l_members, "Bravo") != null, 30), "no invitation");
			Assert.True(PartyServices.Instance.IsOwner);
			Assert.Equal(MemberState.Invited, Member("p2"));
			Assert.Equal(PartyServices.Instance.CurrentParty.PartyGukey, Invitation(l_friend).getString("p"));
			Assert.Equal("2 / 4", Label(l_members.transform, "m_lblPartyCapacity"));
			Assert.Equal(NGUILocalization.Localize("play_with_friends_disband").ToUpper(), Label(l_lobby.transform, "m_lblBackButton"));
			Assert.False(l_start.isEnabled);

			Accept(l_friend, PartyServices.Instance.CurrentParty.PartyGukey);
			Assert.True(Host.StepUntil(() => Member("p2") == MemberState.NotReady, 30), "no accept");
			Assert.False(MemberRow(l_members, "Bravo").Find("m_goReady").gameObject.activeSelf);
			Assert.False(l_start.isEnabled);

			GetReady(l_friend);
			Assert.True(Host.StepUntil(() => l_start.isEnabled, 30), "no ready");
			Assert.True(MemberRow(l_members, "Bravo").Find("m_goReady").gameObject.activeSelf);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void TheOwnerKicksAMemberAndBackDisbandsThePartyAndGoesBackToTheTierPicker()
	{
		using (MatchmakingScene.OwnInventory())
		using (SocialSession l_session = SocialSession.LogIn(MatchmakingScene.ReturningPlayer(0), "p2"))
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_friend = new OtherPlayer(l_session.Menu.Server, "p2");
			InviteFriendsModal l_lobby = OpenLobby(l_session);
			PartyListComponent l_members = Layout(l_lobby, "m_host").PartyList;
			Player.Click(FriendRow(l_lobby, "Bravo"), "m_goInviteButton/m_btnInvite");
			Assert.True(Host.StepUntil(() => Invitation(l_friend) != null, 30), "no invitation");
			Accept(l_friend, PartyServices.Instance.CurrentParty.PartyGukey);
			Assert.True(Host.StepUntil(() => Member("p2") == MemberState.NotReady, 30), "no accept");
			// No kick button on the owner's own row.
			Assert.False(MemberRow(l_members, UserProfile.Instance.ScreenName).Find("m_goRemoveFriend").gameObject.activeSelf);

			Player.Click(MemberRow(l_members, "Bravo"), "m_goRemoveFriend");

			Assert.True(Host.StepUntil(() => MemberRow(l_members, "Bravo") == null, 30), "no kick");
			Assert.Single(l_friend.Of("PTY", (byte)PartyEventType.KICK));
			Assert.Equal("1 / 4", Label(l_members.transform, "m_lblPartyCapacity"));
			// The friend can be invited again.
			Assert.True(FriendRow(l_lobby, "Bravo").Find("m_goInviteButton").gameObject.activeSelf);

			Player.Click(l_lobby, "back");

			Assert.True(Host.StepUntil(() => !l_lobby.IsVisible, 30), "no disband");
			Assert.False(PartyServices.Instance.HasParty);
			Assert.True(QCApplication.Instance.UI.Modal.LevelSelect.IsVisible);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AFriendInvitedToADisbandedPartyCanBeInvitedAgainInTheNextLobby()
	{
		using (MatchmakingScene.OwnInventory())
		using (SocialSession l_session = SocialSession.LogIn(MatchmakingScene.ReturningPlayer(0), "p2"))
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_friend = new OtherPlayer(l_session.Menu.Server, "p2");
			InviteFriendsModal l_lobby = OpenLobby(l_session);
			Player.Click(FriendRow(l_lobby, "Bravo"), "m_goInviteButton/m_btnInvite");
			Assert.True(Host.StepUntil(() => Invitation(l_friend) != null, 30), "no invitation");

			// Back disbands the party with the invitation still open; the lobby opened again lists the friend as invitable.
			Player.Click(l_lobby, "back");
			Assert.True(Host.StepUntil(() => !l_lobby.IsVisible, 30), "no disband");
			Player.Click(l_session.Menu.View<LevelSelectionModal>(BallisticModal.ModalPath.LevelSelection), "bracket_0/m_selectButton");
			Assert.True(Host.StepUntil(() => l_lobby.IsVisible && FriendRow(l_lobby, "Bravo") != null, 30), "no lobby");
			Assert.True(FriendRow(l_lobby, "Bravo").Find("m_goInviteButton").gameObject.activeSelf);
			Assert.False(FriendRow(l_lobby, "Bravo").Find("m_goInviteSent").gameObject.activeSelf);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AGuestSeesThePartysMapAndModeGetsReadyThroughItsRowAndLeavesTheParty()
	{
		using (SocialSession l_session = SocialSession.LogIn("p2"))
		{
			OtherPlayer l_owner = new OtherPlayer(l_session.Menu.Server, "p2");
			InviteFriendsModal l_lobby = l_session.Menu.View<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends);
			AcceptInvitationOf(l_owner, GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch, 0);
			Assert.True(Host.StepUntil(() => PartyServices.Instance.HasParty && l_lobby.IsVisible, 30), "not in the party");
			PartyListComponent l_members = Layout(l_lobby, "m_guest").PartyList;
			Assert.True(Layout(l_lobby, "m_guest").Go.activeSelf);
			Assert.False(Layout(l_lobby, "m_host").Go.activeSelf);
			MapModeSelectionComponent l_picker = Layout(l_lobby, "m_guest").MapMode;
			Assert.True(Host.StepUntil(() => PartyServices.Instance.Map == GameMap.CORPORATE_PARK, 30));
			Assert.Equal(NGUILocalization.Localize("map_name_corporate_park").ToUpper(), Label(l_picker.transform, "m_lblMap"));
			Assert.Equal(NGUILocalization.Localize("mode_teamdeathmatch_name").ToUpper(), Label(l_picker.transform, "m_lblMode"));
			Assert.True(Host.StepUntil(() => MemberRow(l_members, UserProfile.Instance.ScreenName) != null, 30));

			Player.Click(MemberRow(l_members, UserProfile.Instance.ScreenName), "m_btnReady");

			Assert.True(Host.StepUntil(() => Label(l_lobby.transform, "m_lblStatus") == NGUILocalization.Localize("play_with_friends_ready"), 30), "no ready");
			Assert.Equal(PlatformLaunch.PlayerGukey, l_owner.Of("PTC", (byte)PartyEventType.READY).Last().getString("u"));

			Player.Click(Layout(l_lobby, "m_guest").Go.transform, "leave");

			Assert.True(Host.StepUntil(() => !l_lobby.IsVisible, 30), "no leave");
			Assert.False(PartyServices.Instance.HasParty);
			Assert.Equal(PlatformLaunch.PlayerGukey, l_owner.Of("PTC", (byte)PartyEventType.LEAVE).Last().getString("u"));
		}
	}

	[Fact]
	public void AFriendWhoCannotJoinShowsWhyAndOneInAGameIsMessagedInstead()
	{
		using (MatchmakingScene.OwnInventory())
		using (SocialSession l_session = SocialSession.LogIn(MatchmakingScene.ReturningPlayer(0), "p2"))
		{
			InviteFriendsModal l_lobby = OpenLobby(l_session);
			Func<Transform> l_row = () => FriendRow(l_lobby, "Bravo");

			ShowPresence(l_session, "p2", PlayerStatus.Status.Online, 0, true);
			Assert.True(Host.StepUntil(() => Label(l_row(), "m_lblBadStatus") == NGUILocalization.Localize("play_with_friends_has_party"), 30));
			Assert.True(l_row().Find("m_goCannotPlay").gameObject.activeSelf);
			Assert.False(l_row().Find("m_goInviteButton").gameObject.activeSelf);

			// Heroes in the second bracket only, the lobby being the first's.
			ShowPresence(l_session, "p2", PlayerStatus.Status.Online, 1, false);
			Assert.True(Host.StepUntil(() => Label(l_row(), "m_lblBadStatus") == string.Format(NGUILocalization.Localize("play_with_friends_no_bracket"), 1, 5), 30));
			Assert.True(l_row().Find("m_goCannotPlay").gameObject.activeSelf);

			ShowPresence(l_session, "p2", PlayerStatus.Status.Ingame, 0, false);
			Assert.True(Host.StepUntil(() => Label(l_row(), "m_lblBtnInvite") == NGUILocalization.Localize("play_with_friends_message"), 30));
			Player.Click(l_row(), "m_goInviteButton/m_btnInvite");
			Assert.False(l_lobby.IsVisible);
			Assert.True(QCApplication.Instance.UI.Modal.InMatch.IsVisible);
			Assert.False(PartyServices.Instance.HasParty);
		}
	}

	#endregion

	#region Party invitation and party chat

	[Fact]
	public void AnInvitationAcceptedInItsPopupJoinsThePartyAndItsChatRoom()
	{
		using (SocialSession l_session = SocialSession.LogIn("p2"))
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_owner = new OtherPlayer(l_session.Menu.Server, "p2");
			InviteFriendsModal l_lobby = l_session.Menu.View<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends);
			PartyInvitationModal l_popup = l_session.Menu.View<PartyInvitationModal>(BallisticModal.ModalPath.PartyInvitation);
			InvitedBy(l_owner);
			Assert.True(Host.StepUntil(() => l_popup.IsVisible, 30), "no invitation popup");
			Assert.Equal("Bravo", Label(l_popup.transform, "m_label"));

			Player.Click(l_popup, "m_goInvite/accept");

			Assert.True(Child(l_popup, "m_goLoading").activeSelf);
			Assert.True(Host.StepUntil(() => l_lobby.IsVisible, 30), "no lobby");
			Assert.False(l_popup.IsVisible);
			Assert.True(PartyServices.Instance.HasParty);
			Assert.False(PartyServices.Instance.IsOwner);
			string l_party = PartyServices.Instance.CurrentParty.PartyGukey;
			Assert.Equal(l_party, XmppConferenceManager.Instance.GetCurrentPartyChatRoom().JID.User);

			// The party chat: the owner is in the party's chat room too.
			List<Message> l_ownerHears = new List<Message>();
			jabber.connection.Room l_ownerRoom = PartyRoom(l_session, "p2", l_party, l_ownerHears);
			PartyChatView l_chat = l_session.Menu.View<PartyChatView>(BallisticUI.ViewPath.PartyChatView);
			Player.Submit(MenuSession.Field<UIInput>(l_chat, "m_generalInput"), "ready?");
			l_session.Player("p2").Poll();
			l_ownerRoom.PublicMessage((int)EsCustomMessage.Type.Party + "go");
			Assert.True(Host.StepUntil(() => Label(l_chat.transform, "m_generalText").Contains("go"), 30), "no message from the owner");

			Assert.Equal((int)EsCustomMessage.Type.Party + "ready?", Assert.Single(l_ownerHears).Body);
			string l_text = Label(l_chat.transform, "m_generalText");
			Assert.Contains("ready?", l_text);
			Assert.Contains("[Bravo][-] [FFFFFF]go", l_text);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void ADeclinedInvitationLeavesThePlayerOutOfThePartyAndItsChat()
	{
		using (MatchmakingScene.OwnInventory())
		using (SocialSession l_session = SocialSession.LogIn(MatchmakingScene.ReturningPlayer(0), "p2"))
		{
			OtherPlayer l_owner = new OtherPlayer(l_session.Menu.Server, "p2");
			PartyInvitationModal l_popup = l_session.Menu.View<PartyInvitationModal>(BallisticModal.ModalPath.PartyInvitation);
			InvitedBy(l_owner);
			Assert.True(Host.StepUntil(() => l_popup.IsVisible, 30), "no invitation popup");

			Player.Click(l_popup, "m_goInvite/decline");

			Assert.True(Host.StepUntil(() => !l_popup.IsVisible, 30), "no reject");
			Assert.Single(l_owner.Of("PTC", (byte)PartyEventType.REJECT));
			Assert.False(PartyServices.Instance.HasParty);
			Assert.Empty(PartyServices.Instance.Invites);

			// In the lobby, out of any party, the party chat sends nothing and says why.
			OpenLobby(l_session);
			PartyChatView l_chat = l_session.Menu.View<PartyChatView>(BallisticUI.ViewPath.PartyChatView);
			Player.Submit(MenuSession.Field<UIInput>(l_chat, "m_generalInput"), "anyone?");
			Assert.Contains(NGUILocalization.Localize("party_chat_no_party"), Label(l_chat.transform, "m_generalText"));
			Assert.DoesNotContain("anyone?", Label(l_chat.transform, "m_generalText"));
		}
	}

	[Fact]
	public void JoiningAPartyOfABracketThePlayerHasNoHeroInLeavesItAgainAndTellsWhy()
	{
		using (SocialSession l_session = SocialSession.LogIn("p2"))
		{
			OtherPlayer l_owner = new OtherPlayer(l_session.Menu.Server, "p2");
			InviteFriendsModal l_lobby = l_session.Menu.View<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends);

			// The player's only hero is in the first bracket; the party plays in the second.
			AcceptInvitationOf(l_owner, GameMap.ANY, GameModeType.Any, 1);

			Assert.True(Host.StepUntil(() => !PartyServices.Instance.HasParty, 30), "still in the party");
			Assert.Equal(PlatformLaunch.PlayerGukey, l_owner.Of("PTC", (byte)PartyEventType.LEAVE).Last().getString("u"));
			Assert.True(Host.StepUntil(() => QCApplication.Instance.UI.Modal.ErrorHandling.IsVisible, 30), "no error");
			Assert.False(l_lobby.IsVisible);
		}
	}

	#endregion

	#region Helpers

	/// <summary>
	/// The player opens the notifications with the home screen's button (unless they show already), then the tab of the
	/// screen (friends, news, chat).
	/// </summary>
	private static void ShowNotifications(SocialSession p_session, string p_screen)
	{
		if (!QCApplication.Instance.UI.Notifications.IsVisible)
		{
			Player.Click(p_session.Menu.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "notifications_button");
		}
		Player.Click(p_session.Menu.View<NotificationsView>(BallisticUI.ViewPath.NotificationsView), "notifications/tabs/" + p_screen + "_tab");
		Host.Step();
	}

	/// <summary>The player presses Add friend on the friends screen.</summary>
	private static AddFriendModal OpenAddFriend(SocialSession p_session)
	{
		ShowNotifications(p_session, "friends");
		Player.Click(p_session.Menu.View<FriendsScreenView>(BallisticUI.ViewPath.FriendsView), "add_friend");
		AddFriendModal l_modal = p_session.Menu.View<AddFriendModal>(BallisticModal.ModalPath.AddFriend);
		Assert.True(l_modal.IsVisible);
		return l_modal;
	}

	/// <summary>
	/// Play shows a ReturningPlayer the tier picker (a tournament runs), and the player picks the first tier: the lobby
	/// opens for its bracket.
	/// </summary>
	private static InviteFriendsModal OpenLobby(SocialSession p_session)
	{
		InviteFriendsModal l_lobby = p_session.Menu.View<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends);
		LevelSelectionModal l_tiers = p_session.Menu.View<LevelSelectionModal>(BallisticModal.ModalPath.LevelSelection);
		MatchmakingScene.Play();
		Player.Click(l_tiers, "bracket_0/m_selectButton");
		Host.Step();
		Assert.True(l_lobby.IsVisible);
		return l_lobby;
	}

	/// <summary>The lobby's widgets of the party owner (m_host) or of a guest (m_guest).</summary>
	private static InviteFriendsModal.Component Layout(InviteFriendsModal p_lobby, string p_layout)
	{
		return (InviteFriendsModal.Component)typeof(InviteFriendsModal).GetField(p_layout, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(p_lobby);
	}

	/// <summary>The lobby's friend row of that screen name (rows are named after the friend); null when none.</summary>
	private static Transform FriendRow(InviteFriendsModal p_lobby, string p_screenName)
	{
		return p_lobby.transform.Find("m_friendListComponent/m_grid/" + p_screenName);
	}

	/// <summary>The party list's row of the member of that screen name; null when none.</summary>
	private static Transform MemberRow(PartyListComponent p_list, string p_screenName)
	{
		return Numbered(p_list.transform.Find("m_grid"), p_screenName);
	}

	/// <summary>The state of a party member (MemberState.None when not in the party's members).</summary>
	private static MemberState Member(string p_player)
	{
		MemberState l_state;
		return PartyServices.Instance.MemberData.Members.TryGetValue(p_player, out l_state) ? l_state : MemberState.None;
	}

	/// <summary>The last party invitation the other player got (the party manager's invite event).</summary>
	private static EsObject Invitation(OtherPlayer p_player)
	{
		return p_player.Of("PTY", (byte)PartyEventType.INVITE).FindLast(p_message => p_message.getBoolean("e", false));
	}

	/// <summary>A party request of the other player's game (its type under "a").</summary>
	private static EsObject PartyRequest(PartyRequestType p_type)
	{
		EsObject l_request = new EsObject();
		l_request.setByte("a", (byte)p_type);
		return l_request;
	}

	/// <summary>The other player accepts the party's invitation.</summary>
	private static void Accept(OtherPlayer p_player, string p_party)
	{
		EsObject l_accept = PartyRequest(PartyRequestType.ACCEPT);
		l_accept.setString("p", p_party);
		p_player.Send("PTY", l_accept);
	}

	/// <summary>The other player, a party member, gets ready in the party's room.</summary>
	private static void GetReady(OtherPlayer p_player)
	{
		p_player.Send("PTC", PartyRequest(PartyRequestType.READY), p_player.PartyRoomId);
	}

	/// <summary>The other player makes a party and invites the player.</summary>
	private static void InvitedBy(OtherPlayer p_owner)
	{
		p_owner.Send("PTY", PartyRequest(PartyRequestType.CREATE));
		Invite(p_owner);
	}

	/// <summary>The other player, owner of a party, invites the player.</summary>
	private static void Invite(OtherPlayer p_owner)
	{
		EsObject l_invite = PartyRequest(PartyRequestType.INVITE);
		l_invite.setString("u", PlatformLaunch.PlayerGukey);
		p_owner.Send("PTY", l_invite);
	}

	/// <summary>
	/// The other player makes a party of that map, mode and bracket and invites the player, who accepts in the
	/// invitation popup.
	/// </summary>
	private static void AcceptInvitationOf(OtherPlayer p_owner, GameMap p_map, GameModeType p_mode, byte p_bracket)
	{
		PartyInvitationModal l_popup = GameObject.Find(MenuSession.ROOT).transform.Find(BallisticModal.ModalPath.PartyInvitation).GetComponent<PartyInvitationModal>();
		// The player's items synced (its first hero): a guest leaves a party of a bracket it has no hero in.
		Assert.True(Host.StepUntil(() => PlayerItemUtils.HasHeroesAtBracket(0), 60), "no items");
		p_owner.Send("PTY", PartyRequest(PartyRequestType.CREATE));
		EsObject l_info = PartyRequest(PartyRequestType.UPDATE_INFO);
		l_info.setByte("c", (byte)p_map);
		l_info.setByte("b", (byte)p_mode);
		l_info.setByte("d", p_bracket);
		p_owner.Send("PTC", l_info, p_owner.PartyRoomId);
		Invite(p_owner);
		Assert.True(Host.StepUntil(() => l_popup.IsVisible, 30), "no invitation popup");
		Player.Click(l_popup, "m_goInvite/accept");
		Assert.True(Host.StepUntil(() => !l_popup.IsVisible, 30), "no answer to the acceptance");
	}

	/// <summary>A player signed in to the chat shows itself (a status, the bracket it has heroes in, a party or not).</summary>
	private static void ShowPresence(SocialSession p_session, string p_player, PlayerStatus.Status p_status, byte p_bracket, bool p_hasParty)
	{
		p_session.Player(p_player).Presence(PresenceType.available, new XmppCustomPresence(p_status, 1000, 1, 0, "", SocialSession.ScreenName(p_player), new byte[] { p_bracket }, p_hasParty).JSONString());
	}

	/// <summary>A player signed in to the chat joins the party's chat room; the room's messages go to p_heard.</summary>
	private static jabber.connection.Room PartyRoom(SocialSession p_session, string p_player, string p_party, List<Message> p_heard)
	{
		jabber.connection.ConferenceManager l_rooms = new jabber.connection.ConferenceManager();
		l_rooms.Stream = p_session.Player(p_player);
		jabber.connection.Room l_room = l_rooms.GetRoom(new jabber.JID(p_party, "conference." + p_session.ChatAddress, p_player));
		l_room.OnRoomMessage += (p_sender, p_message) => p_heard.Add(p_message);
		l_room.Join();
		return l_room;
	}

	/// <summary>A player signed in to the chat sends the player a private message.</summary>
	private static void SendTo(SocialSession p_session, string p_from, string p_text)
	{
		p_session.Player(p_from).Message(PlatformLaunch.PlayerGukey + "@" + p_session.ChatAddress, p_text);
	}

	/// <summary>The chat screen's tab of a friend (the friend icon in the tab panel); null when none.</summary>
	private static FriendIconTemplate ChatTab(ChatScreenView p_chat, string p_gukey)
	{
		foreach (FriendIconTemplate l_tab in p_chat.transform.Find("m_friendPanel").GetComponentsInChildren<FriendIconTemplate>())
		{
			if ((string)typeof(FriendIconTemplate).GetField("m_gukey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(l_tab) == p_gukey)
			{
				return l_tab;
			}
		}
		return null;
	}

	/// <summary>The messages a player's chat client receives (as it polls).</summary>
	private static List<Message> Inbox(jabber.client.JabberClient p_player)
	{
		List<Message> l_messages = new List<Message>();
		p_player.OnMessage += (p_sender, p_message) => l_messages.Add(p_message);
		return l_messages;
	}

	/// <summary>The player types a screen name in the add friend field.</summary>
	private static void Type(AddFriendModal p_modal, string p_text)
	{
		MenuSession.Field<UIInput>(p_modal, "m_input").text = p_text;
	}

	/// <summary>The friends screen's row of that screen name in the list (friends or suggested); null when none.</summary>
	private static Transform Row(FriendsScreenView p_view, string p_panel, string p_screenName)
	{
		return Numbered(p_view.transform.Find(p_panel), p_screenName);
	}

	/// <summary>
	/// The list's row of that name (a copy of the list's template, named "number_name": a screen name, a hero, a
	/// message); null when none.
	/// </summary>
	private static Transform Numbered(Transform p_list, string p_name)
	{
		foreach (Transform l_row in p_list)
		{
			if (l_row.name.EndsWith("_" + p_name))
			{
				return l_row;
			}
		}
		return null;
	}

	private static string Label(Transform p_owner, string p_field)
	{
		return p_owner.Find(p_field).GetComponent<UILabel>().text;
	}

	private static void Label(Transform p_owner, string p_field, string p_text)
	{
		p_owner.Find(p_field).GetComponent<UILabel>().text = p_text;
	}

	/// <summary>The news screen's row of that name (its hero, the friend asking, the server's message); null when none.</summary>
	private static Transform NewsTableRow(NewsScreenView p_news, string p_name)
	{
		return Numbered(p_news.transform.Find("m_table"), p_name);
	}

	/// <summary>
	/// The player opens the notifications and their news tab; the row there of a friend request from that screen name
	/// (it comes once the invites are in).
	/// </summary>
	private static Transform NewsRow(SocialSession p_session, string p_screenName)
	{
		ShowNotifications(p_session, "news");
		NewsScreenView l_news = p_session.Menu.View<NewsScreenView>(BallisticUI.ViewPath.NewsView);
		Assert.True(Host.StepUntil(() => NewsTableRow(l_news, p_screenName) != null, 30));
		return NewsTableRow(l_news, p_screenName);
	}

	private static GameObject Child(Component p_owner, string p_field)
	{
		return p_owner.transform.Find(p_field).gameObject;
	}

	private static List<string> Gukeys(RelationshipManager.RelatioshipType p_type)
	{
		List<RumAccount> l_accounts = RelationshipManager.Instance.GetFriendList(p_type);
		return l_accounts == null ? new List<string>() : l_accounts.Select(p_account => p_account.Gukey).ToList();
	}

	private static List<string> Proposed()
	{
		return Gukeys(RelationshipManager.RelatioshipType.proposed);
	}

	/// <summary>The friends of p_player, as p_player's game reads them from the platform.</summary>
	private static List<string> FriendsOf(string p_player)
	{
		FriendsV1Provider l_provider = new FriendsV1Provider(p_player, null, "token-" + p_player, "standin");
		FriendListReceivedEventArgs l_friends = null;
		l_provider.FriendsListReceived += (p_sender, p_args) => l_friends = p_args;
		l_provider.RequestFriendsList();
		Assert.True(Host.StepUntil(() => l_friends != null, 30));
		return l_friends.RumbleFriends.Select(p_friend => p_friend.ToPlayer.Gukey).ToList();
	}

	/// <summary>The players who asked p_player to be friends, as p_player's game reads them from the platform.</summary>
	private static List<string> PendingInvitesOf(string p_player)
	{
		FriendsV1Provider l_provider = new FriendsV1Provider(p_player, null, "token-" + p_player, "standin");
		InviteListReceivedEventArgs l_invites = null;
		l_provider.InviteListReceived += (p_sender, p_args) => l_invites = p_args;
		l_provider.RequestFriendsList();
		Assert.True(Host.StepUntil(() => l_invites != null, 30));
		return l_invites.PendingInvites.Select(p_invite => p_invite.FromPlayer.Gukey).ToList();
	}

	#endregion
}
