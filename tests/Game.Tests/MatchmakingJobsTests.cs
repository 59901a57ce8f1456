using System.Collections.Generic;
using System.Threading;
using Branevia.Ballistic.Party;
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Matchmaking and joining a game: quick play and the custom game queue with their routes, the tier
/// (level bracket) choice, the game request (ping check, tournament, the party's start), the room join and the
/// game start handshake. The menu is the one the program reaches after login (MenuSession), the game server stand-in
/// answering; the game start runs through the program's scenes (BootSession).
/// </summary>
public class MatchmakingJobsTests
{
	#region Quick play, custom game queue
	[Fact]
	public void PlayNowSendsAReturningPlayerToTheTierPickerWhileATournamentRuns()
	{
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(MatchmakingScene.ReturningPlayer(0)))
		{
			LevelSelectionModal l_tiers = Tiers(l_session);

			using (ErrorLog l_errors = new ErrorLog())
			{
				MatchmakingScene.Play();
				l_errors.AssertNone();
			}

			Assert.True(l_tiers.IsVisible);
			Assert.False(Lobby(l_session).IsVisible);
			Assert.Equal(0, GameRequests(l_session.Server).Count);
		}
	}

	[Fact]
	public void PlayNowGoesToTheOnlyBracketsLobbyToTheTierPickerForTwoBracketsAndToTheIntroOfARunningEvent()
	{
		// No tournament for the player and heroes in one bracket (the second): that bracket's lobby.
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(p_server => { MatchmakingScene.ReturningPlayer(0, 7)(p_server); MatchmakingScene.NoTournament(p_server); }))
		{
			LevelSelectionModal l_tiers = Tiers(l_session);
			InviteFriendsModal l_lobby = Lobby(l_session);

			MatchmakingScene.Play();

			Assert.True(l_lobby.IsVisible);
			Assert.False(l_tiers.IsVisible);
			Assert.Equal(1, PartyServices.Instance.Bracket);
		}

		// Heroes in two brackets: the tier picker.
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(p_server => { MatchmakingScene.ReturningPlayer(7)(p_server); MatchmakingScene.NoTournament(p_server); }))
		{
			LevelSelectionModal l_tiers = Tiers(l_session);

			MatchmakingScene.Play();

			Assert.True(l_tiers.IsVisible);
		}

		// A running event: its intro first, the event's tier picker after it; once the intro was seen, the picker at once.
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(p_server => { MatchmakingScene.ReturningPlayer(0)(p_server); MatchmakingScene.EventRunning(p_server); }))
		{
			// The event's screens tell its dates in the player's language, which the boot loads.
			LoadLanguage(l_session);
			LevelSelectionModal l_tiers = Tiers(l_session);
			LevelSelectionModal l_eventTiers = l_session.View<LevelSelectionModal>(BallisticModal.ModalPath.EventLevelSelection);
			OnBoardingEventView l_intro = l_session.View<OnBoardingEventView>(OnBoardingUI.ViewPath.EventView);

			MatchmakingScene.Play();
			Assert.True(l_intro.IsVisible);
			Assert.False(l_eventTiers.IsVisible);
			Player.Click(l_intro, "m_btnBack");
			Host.Step();
			Assert.False(l_intro.IsVisible);
			Assert.True(l_eventTiers.IsVisible);

			Player.Click(l_eventTiers, "cancel");
			Host.Step();
			MatchmakingScene.Play();
			Assert.False(l_intro.IsVisible);
			Assert.True(l_eventTiers.IsVisible);
			Assert.False(l_tiers.IsVisible);
			Assert.Equal(0, GameRequests(l_session.Server).Count);
		}
	}

	[Fact]
	public void TheCustomGameQueuesUpToFiveMapAndModePairsAndItsStartHandsThemToMatchmaking()
	{
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(MatchmakingScene.ReturningPlayer(0)))
		{
			CustomMapView l_maps = l_session.View<CustomMapView>(BallisticUI.ViewPath.CustomMapView);
			CustomGameMenuView l_menu = l_session.View<CustomGameMenuView>(BallisticUI.ViewPath.CustomGameMenu);
			LevelSelectionModal l_tiers = Tiers(l_session);
			using (ErrorLog l_errors = new ErrorLog())
			{
				// The home screen's custom game button: the maps and modes, the queue and the menu.
				Player.Click(l_session.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "custom_game_button");
				Host.Step();
				Assert.True(l_maps.IsVisible);
				Assert.True(l_menu.IsVisible);
				Assert.True(l_session.View<CustomMapQueueView>(BallisticUI.ViewPath.CustomMapQueueView).IsVisible);

				// Corporate park has team deathmatch only: free for all is off there.
				Mode(l_maps, GameModeType.TeamDeathMatch);
				Assert.False(l_maps.transform.Find("modes/" + GameModeType.FreeForAll).GetComponent<UIButtonMultiTarget>().isEnabled);
				Player.Click(l_maps.NextButton.transform);
				Assert.Equal(NGUILocalization.Localize("map_name_sunnsquare_mall"), l_maps.MapNameLabel.text);
				Mode(l_maps, GameModeType.FreeForAll);
				Mode(l_maps, GameModeType.TeamDeathMatch);
				Player.Click(l_maps.NextButton.transform);
				Mode(l_maps, GameModeType.Conquest);
				Mode(l_maps, GameModeType.KingOfTheHill);
				// A sixth pair does not fit.
				Mode(l_maps, GameModeType.Conquest);
				Assert.Equal(new[] { Slot("corporate_park", "teamdeathmatch"), Slot("sunnsquare_mall", "freeforall"), Slot("sunnsquare_mall", "teamdeathmatch"), Slot("museum", "conquest"), Slot("museum", "kingofthehill") }, MatchmakingScene.QueueShown(l_session));
				Assert.True(l_menu.StartMatchButton.isEnabled);

				// Closing the first slot moves the others up.
				Player.Click(l_session.View<CustomMapQueueView>(BallisticUI.ViewPath.CustomMapQueueView), "slot_0/close");
				Assert.Equal(Slot("sunnsquare_mall", "freeforall"), MatchmakingScene.QueueShown(l_session)[0]);
				Assert.Equal(4, MatchmakingScene.QueueShown(l_session).Count);

				// Start: the queue replaces matchmaking's and is routed as Play's (a tournament runs: the tier picker); the
				// game asked for is the queue's first.
				Player.Click(l_menu.StartMatchButton.transform);
				Host.Step();
				Assert.True(l_tiers.IsVisible);
				Assert.Equal(0, GameRequests(l_session.Server).Count);
				// No player's act asks for the queue's game: a tier picked opens the lobby, whose start asks for the lobby's
				// map and mode instead. Matchmaking's own call for the picked tier stands in for it.
				QCApplication.Instance.Matchmaking.ProcessNextQueuedGame(0);
				Assert.True(Host.StepUntil(() => GameRequests(l_session.Server).Count == 1, 600), "no game request");
				Assert.Equal((byte)GameMap.SUNNSQUARE_MALL, GameRequests(l_session.Server)[0].getByte("c"));
				Assert.Equal((byte)GameModeType.FreeForAll, GameRequests(l_session.Server)[0].getByte("b"));
				l_errors.AssertNone();
			}
		}
	}

	/// <summary>A custom game queue slot's text: the map's name, and the mode's in capitals.</summary>
	private static string Slot(string p_map, string p_mode)
	{
		return NGUILocalization.Localize("map_name_" + p_map) + "\n" + NGUILocalization.Localize("mode_" + p_mode + "_name").ToUpper();
	}

	/// <summary>Clicks the custom game screen's button of that mode.</summary>
	private static void Mode(CustomMapView p_view, GameModeType p_mode)
	{
		Player.Click(p_view, "modes/" + p_mode);
	}
	#endregion

	#region Tier choice
	[Fact]
	public void PickingATierOpensTheLobbyForThatBracketAndItsGameIsAskedInThatBracket()
	{
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(MatchmakingScene.ReturningPlayer(7)))
		{
			LoadLanguage(l_session);
			LevelSelectionModal l_tiers = Tiers(l_session);
			InviteFriendsModal l_lobby = Lobby(l_session);
			MatchmakingScene.Play();

			// Each bracket shows its levels and the player's heroes in it.
			BracketListComponent l_first = l_tiers.transform.Find("bracket_0").GetComponent<BracketListComponent>();
			BracketListComponent l_second = l_tiers.transform.Find("bracket_1").GetComponent<BracketListComponent>();
			Assert.Equal("Level 1 - 5", MenuSession.Field<UILabel>(l_first, "m_lblTitle").text);
			Assert.Equal("Level 6 - 10", MenuSession.Field<UILabel>(l_second, "m_lblTitle").text);
			Assert.Equal(new[] { "1_vanguard" }, l_first.ListOfHeroes.ConvertAll(p_row => p_row.name));
			Assert.Equal(new[] { "7_tank" }, l_second.ListOfHeroes.ConvertAll(p_row => p_row.name));

			// The second tier: its lobby; back from the lobby: the tier picker again.
			Player.Click(l_tiers, "bracket_1/m_selectButton");
			Host.Step();
			Assert.False(l_tiers.IsVisible);
			Assert.True(l_lobby.IsVisible);
			Assert.Equal(1, PartyServices.Instance.Bracket);
			Player.Click(l_lobby, "back");
			Host.Step();
			Assert.False(l_lobby.IsVisible);
			Assert.True(l_tiers.IsVisible);

			// The first tier: its lobby, whose start asks for a game (any map and mode) in that bracket.
			Player.Click(l_tiers, "bracket_0/m_selectButton");
			Host.Step();
			Assert.True(l_lobby.IsVisible);
			Assert.Equal(0, PartyServices.Instance.Bracket);
			Player.Click(MatchmakingScene.HostPart(l_lobby), "m_btnStartMatch");
			Assert.True(Host.StepUntil(() => GameRequests(l_session.Server).Count == 1, 600), "no game request");
			EsObject l_request = GameRequests(l_session.Server)[0];
			Assert.Equal(0, l_request.getInteger("d"));
			Assert.Equal((byte)GameMap.ANY, l_request.getByte("c"));
			Assert.Equal((byte)GameModeType.Any, l_request.getByte("b"));
			Assert.False(l_lobby.IsVisible);
		}
	}

	[Fact]
	public void TheLevelUpOfAHeroInATierOpensItsLevelUpPurchase()
	{
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(MatchmakingScene.ReturningPlayer(7)))
		{
			LevelSelectionModal l_tiers = Tiers(l_session);
			UnifiedPurchaseModal l_purchase = l_session.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
			MatchmakingScene.Play();

			BracketClassComponent l_tank = l_tiers.transform.Find("bracket_1").GetComponent<BracketListComponent>().ListOfHeroes[0];
			Player.Click(l_tank, "m_button");
			Host.Step();

			Assert.False(l_tiers.IsVisible);
			Assert.True(l_purchase.IsVisible);
			Transform l_card = l_purchase.transform.Find("left_levelup");
			Assert.Equal("tank", MenuSession.Field<UISprite>(l_card.GetComponent<UnifiedBuyLevelComponent>(), "m_boostSprite").spriteName);
			Assert.Equal(NGUILocalization.Localize("current_level") + ": 7", MenuSession.Field<UILabel>(l_card.GetComponent<UnifiedBuyLevelComponent>(), "m_currentLevel").text);
		}
	}
	#endregion

	#region Game request: ping, tournament, party
	[Fact]
	public void AGameRequestWithThePingOverTheLimitIsNotSentButTakenBackWithTheHighLatencyError()
	{
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(p_server => { MatchmakingScene.ReturningPlayer(0)(p_server); MatchmakingScene.NoTournament(p_server); MatchmakingScene.PingLimit(1)(p_server); }))
		{
			LoadLanguage(l_session);
			ErrorHandlingModal l_error = l_session.View<ErrorHandlingModal>(BallisticModal.ModalPath.PingTooHigh);
			MatchmakingModal l_waiting = l_session.View<MatchmakingModal>(BallisticModal.ModalPath.MatchmakingView);
			InviteFriendsModal l_lobby = Lobby(l_session);
			// The login's clock syncs are over (a sync still running would be the one the request waits for).
			NetworkClock l_clock = NetworkManager.networkManager.serverController.Clock;
			Assert.True(Host.StepUntil(() => l_clock.LockedInServerTime, 600));

			using (ErrorLog l_errors = new ErrorLog())
			{
				MatchmakingScene.Play();
				MatchmakingScene.Start(l_lobby);
				Assert.True(l_waiting.IsVisible);

				// NetworkClock measures the ping on the wall clock (DateTime.UtcNow), from a time request to its answer,
				// which the client reads at its next dispatch (one per fixed step): frames 5 ms apart, with at most one
				// fixed step each, give pings of 5 ms or more whatever the machine's speed, over the limit of 1 ms.
				Assert.True(Host.StepUntil(() =>
				{
					Thread.Sleep(5);
					return l_error.IsVisible;
				}, 300, Time.fixedDeltaTime * 0.75f), "no high latency error");

				Assert.True(l_clock.Ping >= 5f);
				Assert.Equal(string.Format("Your ping of {0} ms is above the limit of {1} ms. Pick a region closer to you.", (int)l_clock.Ping, 1), MenuSession.Field<UILabel>(l_error, "m_description").text);
				Assert.False(l_waiting.IsVisible);
				Assert.Equal(0, GameRequests(l_session.Server).Count);
				Assert.Equal(1, Requests(l_session.Server, "BNC", 2).Count);

				// Continue in the same region, Play again: matchmaking takes the request (and checks the ping again).
				Player.Click(l_error, "m_continueButton");
				Assert.True(Host.StepUntil(() => !RegionController.IsChangingRegion, 30));
				MatchmakingScene.Play();
				MatchmakingScene.Start(l_lobby);
				Assert.True(l_waiting.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void JoiningATournamentAsksForItsGameAndOneTheServerNoLongerRunsComesBackToTheLobby()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		{
			NetworkRoomController l_rooms = NetworkManager.networkManager.roomController;

			JoinTournament();
			Assert.True(Host.StepUntil(() => l_rooms.CurrentRoomInfo != null, 600), "no tournament room");
			EsObject l_request = Requests(l_session.Server, "BNC", 1)[0];
			Assert.Equal(1, l_request.getInteger("e"));
			Assert.Equal(0, GameRequests(l_session.Server).Count);
			// The event's game: its first mode and map.
			Assert.Equal(GameMap.SUNNSQUARE_MALL, l_rooms.CurrentRoomInfo.map.Map);
			Assert.Equal(GameModeType.TeamDeathMatch, l_rooms.CurrentRoomInfo.RoomGameMode);
		}

		using (MenuSession l_session = MenuSession.LogIn())
		{
			InviteFriendsModal l_lobby = Lobby(l_session);
			MatchmakingModal l_waiting = l_session.View<MatchmakingModal>(BallisticModal.ModalPath.MatchmakingView);
			MatchmakingScene.TournamentDropped(l_session.Server);

			JoinTournament();
			Assert.True(l_waiting.IsVisible);
			Assert.True(Host.StepUntil(() => l_lobby.IsVisible, 600), "the lobby did not come back");
			Assert.False(l_waiting.IsVisible);
			Assert.Equal(1, Requests(l_session.Server, "BNC", 1).Count);
			Assert.False(NetworkManager.networkManager.roomController.IsConnectedToRoom);
		}
	}

	/// <summary>
	/// The player opens the tournament with the home screen's button (once the client's clock, which its schedule is read
	/// on, is locked to the server's) and presses its join button.
	/// </summary>
	private static void JoinTournament()
	{
		Assert.True(BootSession.StepForRealTime(() => NetworkManager.networkManager.clock.LockedInServerTime, 5000), "no clock");
		Player.Click(BallisticScreenController.Root.transform.Find(BallisticUI.ViewPath.MainMenu), "tournament_button");
		Host.Step();
		Player.Click(BallisticScreenController.Root.transform.Find(BallisticModal.ModalPath.Tournament), "m_button");
	}

	[Fact]
	public void APartyStartFromTheLobbyPutsItsMembersIntoMatchmakingAndIntoOneGameOfThePickedMapAndMode()
	{
		using (MatchmakingScene.OwnInventory())
		using (SocialSession l_social = SocialSession.LogIn(p_server => { MatchmakingScene.ReturningPlayer(0)(p_server); MatchmakingScene.NoTournament(p_server); }, "p2"))
		{
			MenuSession l_session = l_social.Menu;
			PartyServices l_party = PartyServices.Instance;
			InviteFriendsModal l_lobby = Lobby(l_session);
			MatchmakingModal l_waiting = l_session.View<MatchmakingModal>(BallisticModal.ModalPath.MatchmakingView);
			OtherPlayer l_friend = new OtherPlayer(l_session.Server, "p2");
			using (ErrorLog l_errors = new ErrorLog())
			{
				MatchmakingScene.Play();
				Assert.True(l_lobby.IsVisible);

				// Any map and mode at first; the owner picks the first map with the map arrow, then its mode with the mode
				// arrow. Each one's icon loads.
				MapModeSelectionComponent l_picker = MatchmakingScene.HostPicker(l_lobby);
				Assert.True(Host.StepUntil(() => IconShown(l_picker, "m_iconMap") && IconShown(l_picker, "m_iconMode"), 30), "no icon of any map or mode");
				Player.Click(l_picker, "OnMapRight");
				Player.Click(l_picker, "OnModeRight");
				Assert.Equal(NGUILocalization.Localize("map_name_corporate_park").ToUpper(), MenuSession.Field<UILabel>(l_picker, "m_lblMap").text);
				Assert.Equal(NGUILocalization.Localize("mode_teamdeathmatch_name").ToUpper(), MenuSession.Field<UILabel>(l_picker, "m_lblMode").text);
				Assert.True(Host.StepUntil(() => IconShown(l_picker, "m_iconMap") && IconShown(l_picker, "m_iconMode"), 30), "no map or mode icon");

				// A friend invited from its row of the lobby (the party is made for it) accepts and gets ready.
				Transform l_row = l_lobby.transform.Find("m_friendListComponent/m_grid/Bravo");
				Assert.True(l_row != null, "no row of the friend");
				Player.Click(l_row, "m_goInviteButton/m_btnInvite");
				Assert.True(Host.StepUntil(() => l_party.HasParty && l_party.MemberData.Members.ContainsKey(l_friend.Name), 60), "no invitation");
				EsObject l_accept = new EsObject();
				l_accept.setByte("a", (byte)PartyRequestType.ACCEPT);
				l_accept.setString("p", l_party.CurrentParty.PartyGukey);
				l_friend.Send("PTY", l_accept);
				Assert.True(Host.StepUntil(() => l_friend.PartyRoomId >= 0 && l_party.MemberData.Members[l_friend.Name] == MemberState.NotReady, 60), "no accept");
				EsObject l_ready = new EsObject();
				l_ready.setByte("a", (byte)PartyRequestType.READY);
				l_friend.Send("PTC", l_ready, l_friend.PartyRoomId);
				Assert.True(Host.StepUntil(() => l_party.MemberData.Members[l_friend.Name] == MemberState.Ready, 60), "no ready");

				// Start: the server puts every member into matchmaking (this client did not ask for a game itself): the
				// lobby gives way to the waiting modal; then both join one game of the party's map and mode.
				Player.Click(MatchmakingScene.HostPart(l_lobby), "m_btnStartMatch");
				Assert.True(Host.StepUntil(() => l_waiting.IsVisible, 30), "no matchmaking");
				Assert.False(l_lobby.IsVisible);
				Assert.Single(l_friend.Of("BNC", 4));
				NetworkRoomController l_rooms = NetworkManager.networkManager.roomController;
				Assert.True(Host.StepUntil(() => l_rooms.CurrentRoomInfo != null, 60), "no room");
				Assert.Equal(l_friend.RoomId, l_rooms.RoomId);
				Assert.Equal(GameMap.CORPORATE_PARK, l_rooms.CurrentRoomInfo.map.Map);
				Assert.Equal(GameModeType.TeamDeathMatch, l_rooms.CurrentRoomInfo.RoomGameMode);
				Assert.Equal(0, GameRequests(l_session.Server).Count);
				// Into matchmaking, the player is no longer ready in the party.
				Assert.Single(Requests(l_session.Server, "PTC", (byte)PartyRequestType.NOT_READY));
				l_errors.AssertNone();
			}
		}
	}
	#endregion

	#region Room join and game start
	[Fact]
	public void AfterTheRoomJoinTheGameStartsOnTheRoomsMapAndTheChatJoinsTheGamesRoom()
	{
		using (BootSession l_session = new BootSession())
		{
			jabber.server.ChatServers.Register(l_session.LaunchData.Chat.ChatResource, new StandIn.Chat.ChatServer(l_session.LaunchData.Chat.ChatPassword));
			try
			{
				Assert.True(l_session.BootToHome());
				Assert.True(Host.StepUntil(() => XmppController.Instance.IsOnline, 400), "the chat did not sign in");

				// A new player's first game, once its nickname is given: team deathmatch on Sunnsquare Mall.
				MatchmakingScene.PlayFirstMatch("Rookie_1");
				Assert.True(Host.StepUntil(() => Application.loadedLevelName == "sunnsquare_mall", 3000), "the map did not load");

				// The room's details from the room plugin: the game's mode picks its plugin, which the client told it is
				// there and, with the room's client list in, that it is ready; the game start loaded the room's map.
				RoomInfo l_room = NetworkManager.networkManager.roomController.CurrentRoomInfo;
				Assert.Equal("game-" + NetworkManager.networkManager.roomController.RoomId, l_room.RoomName);
				Assert.Equal(GameModeType.TeamDeathMatch, l_room.RoomGameMode);
				Assert.Equal(GameMap.SUNNSQUARE_MALL, l_room.map.Map);
				Assert.Equal("T", ElectroServerConstants.GameControllerPluginName);
				Assert.Single(Requests(l_session.Server, "T", (byte)NetworkGameAction.INITIALIZE_GAME_CLIENT));
				Assert.True(Requests(l_session.Server, "T", 22)[0].getBoolean("r"));
				Assert.Equal(GameModeType.TeamDeathMatch, GameController.gameModeType);

				// The chat joined the game's room.
				Assert.True(XmppConferenceManager.Instance.IsConnectedToInGameChat());
				Assert.Equal("game1-" + NetworkManager.networkManager.roomController.RoomId, XmppConferenceManager.Instance.GetCurrentChatRoomByType(XmppConferenceManager.ConferenceType.InGameChat).JID.User);
			}
			finally
			{
				jabber.server.ChatServers.Unregister(l_session.LaunchData.Chat.ChatResource);
			}
		}
	}

	[Fact]
	public void EachGameModesRoomIsPlayedThroughItsOwnGamePlugin()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			NetworkRoomController l_rooms = l_session.Network.roomController;
			foreach (object[] l_game in new[]
			{
				new object[] { GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch, "T" },
				new object[] { GameMap.MUSEUM, GameModeType.Conquest, "C" },
				new object[] { GameMap.MUSEUM, GameModeType.KingOfTheHill, "P" },
				new object[] { GameMap.WONDERDOME, GameModeType.Arena, "A" },
				new object[] { GameMap.SUNNSQUARE_MALL, GameModeType.FreeForAll, "F" }
			})
			{
				l_session.Network.serverController.RequestGame((GameMap)l_game[0], (GameModeType)l_game[1], 0);
				Assert.True(l_session.Await(() => l_rooms.CurrentRoomInfo != null && l_rooms.CurrentRoomInfo.RoomGameMode == (GameModeType)l_game[1]), "no room of " + l_game[1]);
				Assert.Equal((string)l_game[2], ElectroServerConstants.GameControllerPluginName);
				Assert.True(l_session.Await(() => Requests(l_session.Server, (string)l_game[2], (byte)NetworkGameAction.INITIALIZE_GAME_CLIENT).Count == 1), "no initialisation on " + l_game[2]);
			}
			// A mode without a game plugin has no game.
			Assert.Throws<System.NotImplementedException>(() => ElectroServerConstants.SetGameMode(GameModeType.TugOfWar));
		}
	}

	[Fact]
	public void ARoomTheServerCannotMakeIsAFailedJoinAndTheLobbysStartAsksAgain()
	{
		using (MatchmakingScene.OwnInventory())
		using (MenuSession l_session = MenuSession.LogIn(p_server => { MatchmakingScene.ReturningPlayer(0)(p_server); MatchmakingScene.NoTournament(p_server); }))
		{
			NetworkRoomController l_rooms = NetworkManager.networkManager.roomController;
			List<EnterRoomEvent> l_entries = new List<EnterRoomEvent>();
			l_rooms.onEnterRoom += l_entries.Add;
			InviteFriendsModal l_lobby = Lobby(l_session);
			MapModeSelectionComponent l_picker = MatchmakingScene.HostPicker(l_lobby);
			// Since the player's login the server no longer plays team deathmatch on Corporate park: it cannot make
			// the room the lobby asks for.
			MatchmakingScene.ModeDropped(l_session.Server, GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);

			MatchmakingScene.Play();
			Player.Click(l_picker, "OnMapRight");
			Player.Click(l_picker, "OnModeRight");
			MatchmakingScene.Start(l_lobby);
			Assert.True(Host.StepUntil(() => l_entries.Count == 1, 600), "no room entry");
			Assert.Equal(1, GameRequests(l_session.Server).Count);
			Assert.False(l_entries[0].Successful);
			Assert.Equal(NetworkRoomController.JoinRoomError.OverCapacity, l_entries[0].Error);
			Assert.False(l_rooms.IsConnectedToRoom);

			// After the failed entry matchmaking takes the next request: Play and the lobby's start again.
			MatchmakingScene.Play();
			MatchmakingScene.Start(l_lobby);
			Assert.True(Host.StepUntil(() => GameRequests(l_session.Server).Count == 2, 600), "no second request");
		}
	}
	#endregion

	#region Helpers
	/// <summary>The menu's tier picker.</summary>
	private static LevelSelectionModal Tiers(MenuSession p_session)
	{
		return p_session.View<LevelSelectionModal>(BallisticModal.ModalPath.LevelSelection);
	}

	/// <summary>Whether the picker's icon shows its picture (it hides while the picture loads).</summary>
	private static bool IconShown(MapModeSelectionComponent p_picker, string p_icon)
	{
		UITexture l_texture = p_picker.transform.Find(p_icon + "/m_icon").GetComponent<UITexture>();
		return l_texture.gameObject.activeSelf && l_texture.mainTexture != null;
	}

	/// <summary>The menu's party lobby.</summary>
	private static InviteFriendsModal Lobby(MenuSession p_session)
	{
		return p_session.View<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends);
	}

	/// <summary>Loads the player's language as the boot does (the menu session starts without one).</summary>
	private static void LoadLanguage(MenuSession p_session)
	{
		NGUILocalization.instance.currentLanguage = p_session.LaunchData.Localization.CurrentLocale;
		Assert.True(Host.StepUntil(() => NGUILocalization.instance.IsLanguageLoadedFromWWW(NGUILocalization.instance.currentLanguage), 30));
	}

	/// <summary>The game requests (node controller "BNC", action 0) the server received, oldest first.</summary>
	private static List<EsObject> GameRequests(EsGameServer p_server)
	{
		return Requests(p_server, "BNC", 0);
	}

	private static List<EsObject> Requests(EsGameServer p_server, string p_plugin, byte p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		foreach (PluginRequest l_request in new List<PluginRequest>(p_server.PluginRequests))
		{
			if (l_request.PluginName == p_plugin && l_request.Parameters.getByte("a") == p_action)
			{
				l_found.Add(l_request.Parameters);
			}
		}
		return l_found;
	}
	#endregion
}
