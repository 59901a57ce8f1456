// The tests of the social jobs in a match: teams, chat, vote kick, leaving the match.
using System.Collections.Generic;
using System.Linq;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;
using com.branevia.platform;
using jabber;
using jabber.connection;
using jabber.client;
using jabber.server;
using StandIn.Chat;

/// <summary>
/// Jobs of a match in progress, through the match UI: the briefing's team change, the match chat, the
/// vote kick and leaving the match (quit, idle kick).
/// </summary>
public class InMatchSocialJobsTests
{
	#region Briefing and team change
	[Fact]
	public void TheBriefingShowsTheMapAndTeamsAndItsTeamChangeMovesThePlayerToTheOtherTeam()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			// The match menu's briefing tab, over the spawn screen.
			BriefingView l_briefing = Briefing();
			Assert.True(l_briefing.IsVisible);
			Assert.Equal("CORPORATE PARK", l_briefing.MapNameLabel.text);
			Assert.Equal("TEAM DEATHMATCH", l_briefing.GameModeLabel.text);
			Assert.True(l_briefing.ChangeToRedButton.activeSelf);
			Assert.False(l_briefing.ChangeToBluButton.activeSelf);
			Assert.Equal(new[] { "p1" }, Names(l_briefing, "m_leftGrid"));

			// Its button to the red team asks for it; the server moves the player.
			Player.Click(l_briefing.ChangeToRedButton.transform);
			Assert.True(Host.StepUntil(() => UserProfile.LocalGameClient.team == Team.SMOKE, 30));
			EsObject l_request = Assert.Single(GameRequests(l_match, NetworkGameAction.JOIN_TEAM));
			Assert.False(l_request.getBoolean("t"));
			Assert.False(l_briefing.ChangeToRedButton.activeSelf);
			Assert.True(l_briefing.ChangeToBluButton.activeSelf);
			Assert.Empty(Names(l_briefing, "m_leftGrid"));
			Assert.Equal(new[] { "p1" }, Names(l_briefing, "m_rightGrid"));

			// The soldier tab takes the briefing away again.
			Player.Click(l_briefing.transform.parent.Find(BallisticUI.ViewPath.MenuBriefingView + "/soldier"));
			Assert.False(l_briefing.IsVisible);
			Assert.True(QCApplication.Instance.UI.Spawn.IsVisible);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void ATeamChangeThatWouldUnbalanceTheTeamsIsRefused()
	{
		using (InMatch l_match = InMatch.Play())
		{
			BriefingView l_briefing = Briefing();
			l_match.Join("enemy");
			Host.Step();
			Assert.Equal(new[] { "enemy" }, Names(l_briefing, "m_rightGrid"));

			// Two against none: the server keeps the player where it is and tells it alone.
			Player.Click(l_briefing.ChangeToRedButton.transform);
			Assert.True(Host.StepUntil(() => GameRequests(l_match, NetworkGameAction.JOIN_TEAM).Count == 1, 30));
			Host.Step(5);
			Assert.Equal(Team.MFA, UserProfile.LocalGameClient.team);
			Assert.True(l_briefing.ChangeToRedButton.activeSelf);
			Assert.Equal(new[] { "p1" }, Names(l_briefing, "m_leftGrid"));
			Assert.Equal(new[] { "enemy" }, Names(l_briefing, "m_rightGrid"));
		}
	}
	#endregion

	#region In-match chat
	[Fact]
	public void OnTheSpawnScreenTheChatKeysOpenTheMatchChatWhoseLinesGoThroughTheGameRoomWithoutTheChatServer()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			ChatView l_chat = SpawnScreenChat();
			UIInput l_all = InMatch.Field<UIInput>(l_chat, "m_generalInput");
			UIInput l_team = InMatch.Field<UIInput>(l_chat, "m_secondaryInput");
			Assert.True(QCApplication.Instance.UI.Spawn.IsVisible);
			Assert.True(l_chat.IsVisible);
			Assert.False(XmppConferenceManager.Instance.IsConnectedToInGameChat());

			// The all-players key opens the input, the player types and sends with Return: the line goes to the game
			// room, which sends it to every player, this one too.
			Player.Press(KeyCode.Y);
			Assert.True(l_all.selected);
			l_all.text = "  hello all ";
			Player.Press(KeyCode.Return);
			Assert.False(l_all.selected);
			Assert.True(Host.StepUntil(() => InMatch.Field<UILabel>(l_chat, "m_generalText").text.Contains("hello all"), 30));
			Assert.EndsWith("[p1][-] [FFFFFF]hello all[-]", InMatch.Field<UILabel>(l_chat, "m_generalText").text);

			// The team key sends to the team only.
			Player.Press(KeyCode.T);
			Assert.True(l_team.selected);
			l_team.text = "hello team";
			Player.Press(KeyCode.Return);
			Assert.True(Host.StepUntil(() => InMatch.Field<UILabel>(l_chat, "m_secondaryText").text.Contains("hello team"), 30));
			Assert.EndsWith("[p1][-] [FFFFFF]hello team[-]", InMatch.Field<UILabel>(l_chat, "m_secondaryText").text);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void WithTheChatServerTheHudChatSpeaksInTheGamesChatRoom()
	{
		using (BootSession l_session = new BootSession())
		{
			ChatServers.Register(l_session.LaunchData.Chat.ChatResource, new ChatServer(l_session.LaunchData.Chat.ChatPassword));
			try
			{
				// Signed in to the chat, a new player plays its first match: it enters the game's room and its chat room, and
				// the map loads, its intro over the spawn screen.
				Assert.True(l_session.BootToHome());
				Assert.True(Host.StepUntil(() => XmppController.Instance.IsOnline, 400));
				MatchmakingScene.PlayFirstMatch("Rookie_1");
				Assert.True(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
					&& GameController.gameController.gameMode.state == GameModeState.Ready, 3000));
				Assert.True(XmppConferenceManager.Instance.IsConnectedToInGameChat());
				using (ErrorLog l_errors = new ErrorLog())
				{
					HudChatView l_chat = InMatch.View<HudChatView>(BallisticUI.ViewPath.HudChat);
					UIInput l_input = InMatch.Field<UIInput>(l_chat, "m_inputField");

					// The enemy plays and is in the game's chat room.
					OtherPlayer l_enemy = new OtherPlayer(l_session.Server, "enemy");
					l_enemy.RequestGame(GameMap.SUNNSQUARE_MALL, GameModeType.TeamDeathMatch);
					Assert.True(Host.StepUntil(() => NetworkManager.networkManager.gameController.GetClientByGukey("enemy") != null, 30));
					JabberClient l_enemyChat = new JabberClient();
					l_enemyChat.User = "enemy";
					l_enemyChat.Server = l_session.LaunchData.Chat.ChatResource;
					l_enemyChat.Password = l_session.LaunchData.Chat.ChatPassword;
					l_enemyChat.Connect();
					ConferenceManager l_rooms = new ConferenceManager();
					l_rooms.Stream = l_enemyChat;
					Room l_chatRoom = l_rooms.GetRoom(new JID(XmppConferenceManager.Instance.GetCurrentInGameChatRoom().JID.User, "conference." + l_session.LaunchData.Chat.ChatResource, "enemy"));
					List<string> l_heard = new List<string>();
					l_chatRoom.OnRoomMessage += (p_sender, p_message) => l_heard.Add(p_message.From.Resource + ": " + p_message.Body);
					l_chatRoom.Join();

					// The all-players key, a line, Return: the chat room gets it (its type first), the HUD shows it at once.
					Player.Press(KeyCode.Y);
					Host.Step(5);
					Assert.True(l_input.selected);
					l_input.text = "hello";
					Player.Press(KeyCode.Return);
					l_enemyChat.Poll();
					Assert.Equal(new[] { "p1: 2hello" }, l_heard);
					Assert.Equal(new[] { "Rookie_1 > General" }, Senders(l_chat));
					Assert.EndsWith(" hello", ChatLines(l_chat)[0]);

					// The enemy's line comes in from the chat room, with the enemy's name and team colour.
					l_chatRoom.PublicMessage("2hi there");
					Assert.True(Host.StepUntil(() => ChatLines(l_chat).Count == 2, 30));
					Assert.EndsWith(" hi there", ChatLines(l_chat)[1]);
					Assert.Equal(new[] { "Rookie_1 > General", "enemy > General" }, Senders(l_chat));
					l_enemyChat.Close();
					l_errors.AssertNone();
				}
			}
			finally
			{
				ChatServers.Unregister(l_session.LaunchData.Chat.ChatResource);
				LeaveMatch();
			}
		}
	}

	[Fact]
	public void MatchChatLinesAreTrimmedAndFilteredBlankOnesStayAndTheGameRoomRefusesAFlood()
	{
		using (InMatch l_match = InMatch.Play())
		{
			l_match.Server.ChatFloodMessages = 2;
			ChatView l_chat = SpawnScreenChat();
			UILabel l_lines = InMatch.Field<UILabel>(l_chat, "m_generalText");

			// A word of the profanity list is masked, a line of blanks is not sent.
			Say(l_chat, "what an ass");
			Say(l_chat, "   ");
			Host.Step(5);
			Assert.Equal(1, Count(l_lines.text, "[p1]"));
			Assert.Contains("what an ***", l_lines.text);

			// Three lines within the flood time of a server that takes two: the third is refused, and the chat tells the player.
			Say(l_chat, "two");
			Say(l_chat, "three");
			Host.Step(5);
			Assert.Equal(2, Count(l_lines.text, "[p1]"));
			string l_last = l_lines.text.Substring(l_lines.text.LastIndexOf('\n') + 1);
			Assert.StartsWith("[FF0000]", l_last);
			Assert.EndsWith("[FFFFFF]You are sending messages too fast.[-]", l_last);
			Assert.DoesNotContain("three", l_lines.text);
		}
	}
	#endregion

	#region Vote kick
	[Fact]
	public void APlayerKickedFromTheVoteKickScreenAndSecondedByAnotherLeavesTheGameAndTheHudSaysSo()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_second = l_match.Join("second");
			l_match.Join("third");
			l_match.Join("cheater");
			VoteKickHUDView l_hud = VoteKickHud();
			VoteKickView l_screen = VoteKickScreen();
			Host.Step(3);
			VoteKickPlayerEntry l_cheater = Row(l_screen, "cheater");
			Assert.True(l_cheater.KickButtonGroup.activeSelf);
			// The screen keeps each row from frame to frame.
			VoteKickPlayerEntry l_secondRow = Row(l_screen, "second");
			Host.Step(3);
			Assert.Same(l_secondRow, Row(l_screen, "second"));
			Assert.Equal(3, UserProfile.Instance.UserData.VoteKick.RemainingVoteStarts);

			// The kick button of the cheater's row starts the vote: a vote start is spent, the HUD shows the vote.
			Player.Click(l_cheater.KickButton.transform);
			Assert.True(Host.StepUntil(() => NetworkManager.networkManager.gameController.LastVoteKick != null, 30));
			EsObject l_request = Assert.Single(GameRequests(l_match, NetworkGameAction.VOTE_KICK));
			Assert.Equal("cheater", l_request.getString("p"));
			Assert.True(l_request.getBoolean("v"));
			Assert.Equal(2, UserProfile.Instance.UserData.VoteKick.RemainingVoteStarts);
			Host.Step(3);
			Assert.True(l_hud.VotingGroup.activeSelf);
			Assert.True(l_hud.HasVotedGroup.activeSelf);
			Assert.Equal("p1", l_hud.VoteCallerNickname[0].text);
			Assert.Equal("cheater", l_hud.VoteTargetNickname[0].text);
			Assert.Equal("2 votes required", l_hud.VotesRequired.text);
			Assert.Equal("1 / 0", l_hud.YesNoCount.text);

			// Another player seconds it: two of the three voters, the cheater is out, and the HUD tells everyone.
			l_second.SendToGame(new com.branevia.ballistic.network.request.VoteKickRequest("cheater", true, false).ToEsObject());
			Assert.True(Host.StepUntil(() => NetworkManager.networkManager.gameController.GetClientByGukey("cheater") == null, 30));
			Host.Step(30);
			Assert.Equal("Server > cheater was kicked.", ServerNotice());
			Assert.True(l_hud.SuccessGroup.activeSelf);
			Assert.False(l_hud.VotingGroup.activeSelf);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AnotherPlayersVoteIsAnsweredWithTheVoteKeysOnlyByThosePlayersWhoMayVoteAndFailsOnEnoughNoes()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The player spawns: the spawn screen, which would keep the keys, goes.
			LocalSoldier.SpawnOnServer(l_match);
			OtherPlayer l_second = l_match.Join("second");
			l_match.Join("third");
			OtherPlayer l_fourth = l_match.Join("fourth");
			VoteKickHUDView l_hud = VoteKickHud();

			// The second player calls a vote on the third: the HUD asks this player, who answers no with its key.
			l_second.SendToGame(new com.branevia.ballistic.network.request.VoteKickRequest("third", true, false).ToEsObject());
			Assert.True(Host.StepUntil(() => NetworkManager.networkManager.gameController.LastVoteKick != null, 30));
			Host.Step(3);
			Assert.True(l_hud.CanVoteGroup.activeSelf);
			Assert.Equal("Press 0 to vote no", l_hud.PressForNo.text);
			int l_before = GameRequests(l_match, NetworkGameAction.VOTE_KICK).Count;
			Player.Press(KeyCode.Alpha0);
			Assert.True(Host.StepUntil(() => l_hud.HasVotedGroup.activeSelf, 30));
			Assert.False(l_hud.CanVoteGroup.activeSelf);
			List<EsObject> l_mine = GameRequests(l_match, NetworkGameAction.VOTE_KICK).Skip(l_before).ToList();
			Assert.NotEmpty(l_mine);
			Assert.All(l_mine, p_vote => Assert.Equal("third", p_vote.getString("p")));
			Assert.All(l_mine, p_vote => Assert.False(p_vote.getBoolean("v")));
			Assert.Equal(3, UserProfile.Instance.UserData.VoteKick.RemainingVoteStarts);

			// A second no of the three voters: the vote fails, the third stays.
			l_fourth.SendToGame(new com.branevia.ballistic.network.request.VoteKickRequest("third", false, false).ToEsObject());
			Assert.True(Host.StepUntil(() => ServerNotice() == "Server > third stays.", 30));
			Host.Step(30);
			Assert.True(l_hud.FailGroup.activeSelf);
			Assert.NotNull(NetworkManager.networkManager.gameController.GetClientByGukey("third"));

			// A vote on this player: the HUD shows it without asking, and the yes key sends nothing.
			l_second.SendToGame(new com.branevia.ballistic.network.request.VoteKickRequest("p1", true, false).ToEsObject());
			Assert.True(Host.StepUntil(() => NetworkManager.networkManager.gameController.LastVoteKick.TargetNickname == "p1", 30));
			Host.Step(30);
			int l_votes = GameRequests(l_match, NetworkGameAction.VOTE_KICK).Count;
			Assert.True(l_hud.VotingGroup.activeSelf);
			Assert.False(l_hud.CanVoteGroup.activeSelf || l_hud.HasVotedGroup.activeSelf);
			Player.Press(KeyCode.Alpha9);
			Host.Step(3);
			Assert.Equal(l_votes, GameRequests(l_match, NetworkGameAction.VOTE_KICK).Count);
		}
	}

	[Fact]
	public void TheVoteKickScreensSidebarAnswersARunningVote()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_second = l_match.Join("second");
			l_match.Join("third");
			l_match.Join("fourth");
			VoteKickView l_screen = VoteKickScreen();
			l_second.SendToGame(new com.branevia.ballistic.network.request.VoteKickRequest("third", true, false).ToEsObject());
			Assert.True(Host.StepUntil(() => l_screen.VotingGroup.activeSelf, 30));
			Assert.True(l_screen.SidebarVoteButtons.activeSelf);
			Assert.Equal("second calls a vote", l_screen.PlayerStartedVoteLong.text);
			Assert.Equal("to kick third", l_screen.PlayerBeingVotedLong.text);

			Player.Click(l_screen.SidebarVoteButtons.transform, "yes");
			Assert.True(Host.StepUntil(() => l_screen.SuccessGroup.activeSelf, 30));
			Assert.True(GameRequests(l_match, NetworkGameAction.VOTE_KICK).Last().getBoolean("v"));
			Assert.Null(NetworkManager.networkManager.gameController.GetClientByGukey("third"));
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void APlayerWhoChangesTeamKeepsOneRowOnTheVoteKickScreenOfItsNewTeam()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_second = l_match.Join("second");
			OtherPlayer l_third = l_match.Join("third");
			VoteKickView l_screen = VoteKickScreen();
			Host.Step(3);

			// The one of them on the team of two moves to the other team while the screen shows.
			GameClient l_mover = NetworkManager.networkManager.gameController.GetClientByGukey("third");
			OtherPlayer l_player = l_third;
			if (l_mover.team != UserProfile.LocalGameClient.team)
			{
				l_mover = NetworkManager.networkManager.gameController.GetClientByGukey("second");
				l_player = l_second;
			}
			Team l_newTeam = l_mover.team == Team.MFA ? Team.SMOKE : Team.MFA;
			l_player.SendToGame(new UserJoinTeamEvent { team = l_newTeam }.ToEsObject());
			Assert.True(Host.StepUntil(() => l_mover.team == l_newTeam, 30));
			Host.Step(5);

			Assert.Equal(l_newTeam, Row(l_screen, l_mover.nickname).Team);
			l_errors.AssertNone();
		}
	}
	#endregion

	#region Leaving the match
	[Fact]
	public void QuittingTheMatchLeavesTheGameRoomAndGoesBackToTheMenuWithTheProfileReloaded()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_other = l_match.Join("other");
			int l_profiles = l_match.Boot.ProfileRequests();
			Assert.True(QCApplication.Instance.AFK != null);
			// Two seconds of play at 30 frames a second; the match menu's quit button brings the quit dialog in.
			Host.Step(60);
			Player.Click(MatchMenu(), "quit");
			QuitGameModal l_quit = InMatch.View<QuitGameModal>(BallisticModal.ModalPath.QuitGameModal);
			Assert.True(l_quit.IsVisible);

			// Its Quit button; a second click while the first is under way changes nothing: the match's performance (its
			// frame rates and the graphics quality) goes to the game plugin once.
			Player.Click(l_quit, "quit");
			Player.Click(l_quit, "quit");
			Assert.True(QCApplication.Instance.AFK == null);
			EsObject l_performance = Assert.Single(l_match.ReceivedOf((NetworkGameAction)24)).getEsObject("m");
			Assert.Equal(30f, l_performance.getFloat("b"), 2);
			Assert.Equal(30f, l_performance.getFloat("c"), 2);
			Assert.Equal(30f, l_performance.getFloat("d"), 2);
			Assert.Equal(OptionController.CurrentQualityLevel.ToString(), l_performance.getString("f"));
			Assert.True(Host.StepUntil(() => !NetworkManager.networkManager.roomController.IsConnectedToRoom, 30));
			Assert.True(Host.StepUntil(() => l_other.Of(l_other.GamePlugin, (byte)NetworkGameAction.USER_LIST_CHANGED).Count(p_change => !p_change.getBoolean("ue")) == 1, 30));

			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600));
			Assert.Equal(l_profiles + 1, l_match.Boot.ProfileRequests());
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void APlayerVotedOutOfTheGameIsTakenBackToTheMenu()
	{
		using (InMatch l_match = InMatch.Play())
		{
			OtherPlayer l_second = l_match.Join("second");
			OtherPlayer l_third = l_match.Join("third");
			l_match.Join("fourth");
			l_second.SendToGame(new com.branevia.ballistic.network.request.VoteKickRequest("p1", true, false).ToEsObject());
			l_third.SendToGame(new com.branevia.ballistic.network.request.VoteKickRequest("p1", true, false).ToEsObject());

			Assert.True(Host.StepUntil(() => !NetworkManager.networkManager.roomController.IsConnectedToRoom, 30));
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600));
		}
	}

	[Fact]
	public void AKeyPressKeepsThePlayerInTheGameTheIdleTimeLaterTheAfkCheckTakesItOutAndSaysWhy()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			ErrorHandlingModal l_popup = InMatch.View<ErrorHandlingModal>(BallisticModal.ModalPath.InactiveUser);
			// The general settings' AFK time is 120 s: at 100 s the player presses a key.
			Host.Step(100, 1f);
			Host.PressKey(KeyCode.W);
			Host.Step(1, 1f);
			Host.ReleaseKey(KeyCode.W);
			float l_lastKey = Time.time;
			Host.Step(100, 1f);
			Assert.True(NetworkManager.networkManager.roomController.IsConnectedToRoom);
			Assert.False(l_popup.IsVisible);

			Assert.True(Host.StepUntil(() => l_popup.IsVisible, 30, 1f));
			Assert.False(NetworkManager.networkManager.roomController.IsConnectedToRoom);
			Assert.InRange(Time.time - l_lastKey, 119f, 121f);
			Host.Step();
			Assert.Equal("Inactive", InMatch.Field<UILabel>(l_popup, "m_title").text);
			Assert.Equal("You were removed from the match for being inactive.", InMatch.Field<UILabel>(l_popup, "m_description").text);

			// Its continue button (telling the popup once) takes the player to the menu.
			Assert.Single(l_popup.transform.Find("m_continueButton").GetComponents<UIButtonMessage>());
			Player.Click(l_popup, "m_continueButton");
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600));
			l_errors.AssertNone();
		}
	}
	#endregion

	#region Helpers
	/// <summary>The match chat of the spawn screen (which the match begins on).</summary>
	private static ChatView SpawnScreenChat()
	{
		return InMatch.View<ChatView>(BallisticUI.ViewPath.IngameChat);
	}

	/// <summary>The player opens the all-players chat with its key, types the line and sends it with Return.</summary>
	private static void Say(ChatView p_chat, string p_line)
	{
		Player.Press(KeyCode.Y);
		InMatch.Field<UIInput>(p_chat, "m_generalInput").text = p_line;
		Player.Press(KeyCode.Return);
	}

	private static int Count(string p_text, string p_part)
	{
		return (p_text.Length - p_text.Replace(p_part, string.Empty).Length) / p_part.Length;
	}

	/// <summary>The match menu, which the spawn screen (the match begins on it) brings in with it.</summary>
	private static MenuBriefingView MatchMenu()
	{
		MenuBriefingView l_menu = InMatch.View<MenuBriefingView>(BallisticUI.ViewPath.MenuBriefingView);
		Assert.True(l_menu.IsVisible, "no match menu");
		return l_menu;
	}

	/// <summary>The briefing, brought in by the match menu's tab.</summary>
	private static BriefingView Briefing()
	{
		Player.Click(MatchMenu(), "briefing");
		return InMatch.View<BriefingView>(BallisticUI.ViewPath.BriefingView);
	}

	/// <summary>The vote kick screen, brought in by the match menu's tab.</summary>
	private static VoteKickView VoteKickScreen()
	{
		Player.Click(MatchMenu(), "vote_kick");
		VoteKickView l_screen = InMatch.View<VoteKickView>(BallisticUI.ViewPath.VoteKick);
		Assert.True(l_screen.IsVisible, "no vote kick screen");
		return l_screen;
	}

	/// <summary>The HUD's vote kick panel.</summary>
	private static VoteKickHUDView VoteKickHud()
	{
		return InMatch.View<VoteKickHUDView>(BallisticUI.ViewPath.VoteKickHUD);
	}

	/// <summary>The vote kick screen's row of that player.</summary>
	private static VoteKickPlayerEntry Row(VoteKickView p_screen, string p_nickname)
	{
		return p_screen.PlayerTemplate.transform.parent.GetComponentsInChildren<VoteKickPlayerEntry>().Single(p_row => p_row.Nickname == p_nickname);
	}

	/// <summary>What the HUD's server notice says.</summary>
	private static string ServerNotice()
	{
		return InMatch.Field<UILabel>(InMatch.View<ServerMessageHUDView>(BallisticUI.ViewPath.ServerMessageHUDView), "m_label").text;
	}

	/// <summary>The messages of the chat lines the HUD chat shows, oldest first.</summary>
	private static List<string> ChatLines(HudChatView p_chat)
	{
		return Lines(p_chat).Select(p_line => InMatch.Field<UILabel>(p_line, "m_message").text).ToList();
	}

	/// <summary>The sender labels of the HUD chat's lines, oldest first: the one of the sender's team colour.</summary>
	private static List<string> Senders(HudChatView p_chat)
	{
		return Lines(p_chat).Select(p_line =>
		{
			UILabel l_blue = InMatch.Field<UILabel>(p_line, "m_blueTeamPlayerNameBackground");
			return l_blue.gameObject.activeSelf ? l_blue.text : InMatch.Field<UILabel>(p_line, "m_redTeamPlayerNameBackground").text;
		}).ToList();
	}

	private static List<ChatLineComponent> Lines(HudChatView p_chat)
	{
		UITable l_output = InMatch.Field<UITable>(p_chat, "m_outputPanel");
		return l_output.GetComponentsInChildren<ChatLineComponent>().OrderByDescending(p_line => int.Parse(p_line.name)).ToList();
	}

	/// <summary>The names on the shown rows of a grid of the briefing's team table.</summary>
	private static string[] Names(BriefingView p_briefing, string p_grid)
	{
		List<string> l_names = new List<string>();
		foreach (ScoreTableCell l_row in p_briefing.TeamScoreTable.transform.Find(p_grid).GetComponentsInChildren<ScoreTableCell>())
		{
			l_names.Add(l_row.PlayerNameLabel.text);
		}
		return l_names.ToArray();
	}

	/// <summary>The game plugin requests with that action the server got.</summary>
	private static List<EsObject> GameRequests(InMatch p_match, NetworkGameAction p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		foreach (PluginRequest l_request in new List<PluginRequest>(p_match.Server.PluginRequests))
		{
			if (l_request.PluginName == ElectroServerConstants.GameControllerPluginName && l_request.Parameters.getByte("a") == (byte)p_action)
			{
				l_found.Add(l_request.Parameters);
			}
		}
		return l_found;
	}

	/// <summary>What a match leaves for the process (as InMatch.Dispose takes it back).</summary>
	private static void LeaveMatch()
	{
		LocalCharacter.Instance = null;
		UserProfile.LocalGameClient = null;
		GameController.localGameClient = null;
		GameController.gameModeType = GameModeType.TeamDeathMatch;
	}
	#endregion
}
