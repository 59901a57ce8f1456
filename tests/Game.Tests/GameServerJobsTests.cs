/*
 * Xunit tests that drive the client's controllers against an in-process EsGameServer, with
 * OtherPlayer acting as a second player's client. Each test subscribes lambdas to controller
 * events, triggers a request, then calls Host.StepUntil with a step limit until a handler has set
 * a local. It then asserts on the client's state and on what the server recorded, such as
 * PluginRequests, ReleasedPlayers or GameRooms. Sessions end in a using block or a finally. The
 * party test resets the process-wide PartyServices both before and after, so no party or listener
 * carries into another test.
 */
using System.Collections.Generic;
using Branevia.Ballistic.Party;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs that run against the game server stand-in's plugins: the connection manager's release
/// and reconnect, a generic error; request game, wait, cancel; a hit and a kill between two players' clients
/// and the match end; a party made between two clients.
/// </summary>
public class GameServerJobsTests
{
	#region Session: connection manager, generic errors
	[Fact]
	public void ConnectingElsewhereWhileConnectedReleasesTheProfileAndLogsInThere()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			EsGameServer l_other = new EsGameServer();
			// Connect below is given l_other.Host and l_other.Port, not these literals, so
			// whatever Start settles on is what the client uses.
			l_other.Start("127.0.0.2", 0);
			try
			{
				NetworkGameServerController l_client = l_session.Network.serverController;
				bool? l_completed = null;
				int l_disconnects = 0;
				l_client.onChangeServerCompleted += p_success => l_completed = p_success;
				l_client.onDisconnectedFromServer += p_evt => l_disconnects++;

				// Connecting while already connected starts a change of server: Connect returns
				// true and IsChangingServer is already set before any step runs.
				Assert.True(l_client.Connect(l_other.Host, l_other.Port));
				Assert.True(l_client.IsChangingServer);

				Assert.True(Host.StepUntil(() => l_completed.HasValue, 300), "the switch did not complete");
				Assert.True(l_completed.Value);
				// The first server must have released exactly this player's profile, once; the
				// zero disconnect count shows the switch never surfaced as a dropped connection.
				Assert.Equal(new string[] { PlatformLaunch.PlayerGukey }, l_session.Server.ReleasedPlayers);
				Assert.Equal(l_other.Host, l_client.CurrentServerAddress);
				Assert.True(l_client.isConnected);
				Assert.Equal(0, l_disconnects);
				Assert.Contains(l_other.PluginRequests, p_request => p_request.PluginName == "LoginPlugin");
			}
			finally
			{
				// Stopped in finally so a failed assert does not leave the second server running
				// into later tests.
				l_other.Stop();
			}
		}
	}

	[Fact]
	public void RoomChatReachesThePlayersAndAFloodIsRefused()
	{
		// With ChatFloodMessages at 3, the fourth of four messages is refused: three reach
		// onChatMessage and one flood is reported.
		using (GameServerSession l_session = GameServerSession.LogIn(p_server => p_server.ChatFloodMessages = 3))
		{
			NetworkManager l_network = l_session.Network;
			Assert.True(JoinGame(l_network, GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch));
			List<EsCustomMessage> l_chat = new List<EsCustomMessage>();
			int l_floods = 0;
			l_network.serverController.onChatMessage += l_chat.Add;
			l_network.serverController.onChatFlooding += p_failures => l_floods++;

			for (int i = 0; i < 4; i++)
			{
				// i == 1 makes the second message team-only, which is checked below through
				// l_chat[1].MessageType.
				l_network.roomController.SendChatMessageToRoom("hello " + i, i == 1);
			}

			Assert.True(Host.StepUntil(() => l_floods == 1, 30), "no flood reported");
			Assert.Equal(3, l_chat.Count);
			Assert.Equal("hello 0", l_chat[0].GetMessage());
			Assert.Equal(EsCustomMessage.Type.TeamOnly, l_chat[1].MessageType);
		}
	}

	/// <summary>Asks for a game of that map and mode (bracket 0) and steps until the room's client list came.</summary>
	private static bool JoinGame(NetworkManager p_network, GameMap p_map, GameModeType p_mode)
	{
		bool l_listReceived = false;
		// Subscribed before RequestGame so a list arriving on the first step is not missed.
		p_network.gameController.onClientListReceived += p_evt => l_listReceived = true;
		p_network.serverController.RequestGame(p_map, p_mode, 0);
		return Host.StepUntil(() => l_listReceived, 30);
	}
	#endregion

	#region Request game, wait, cancel
	[Fact]
	public void AGameRequestWaitsForPlayersAndCancellingItFromTheModalTakesItBack()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		{
			// With two players required, this client's request alone cannot make a room, so it is
			// left waiting.
			l_session.Server.MinimumPlayers = 2;
			MatchmakingController l_matchmaking = QCApplication.Instance.Matchmaking;
			l_matchmaking.ClearQueue();
			l_matchmaking.AddToQueue(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);

			// The request goes out once the clock is synced and the ping checked; no game yet: one player waits.
			l_matchmaking.ProcessNextQueuedGame(0);
			// Action 0 counts this client's BNC game requests; action 2, counted after the cancel
			// click, is what that click sends.
			Assert.True(Host.StepUntil(() => MatchmakingRequests(l_session.Server, 0) == 1, 600), "no game request");
			Host.Step(10);
			Assert.Empty(l_session.Server.GameRooms);
			Assert.False(NetworkManager.networkManager.roomController.IsConnectedToRoom);

			MatchmakingModal l_modal = l_session.View<MatchmakingModal>(BallisticModal.ModalPath.MatchmakingView);
			Assert.True(l_modal.IsVisible);
			// The cancel request goes out during the click itself, so it is counted before any
			// step; the modal only closes after stepping.
			MenuSession.Field<UIButtonMultiTarget>(l_modal, "m_btnCancelMatchmaking").SendMessage("OnClick");
			Assert.Equal(1, MatchmakingRequests(l_session.Server, 2));
			Assert.True(Host.StepUntil(() => !l_modal.IsVisible, 30), "the modal stayed");

			// Taken back: a second player's request for the same game does not make the game with the first.
			EsObject l_asked = new List<PluginRequest>(l_session.Server.PluginRequests).Find(p_request => p_request.PluginName == "BNC").Parameters;
			OtherPlayer l_other = new OtherPlayer(l_session.Server, "p2");
			l_other.RequestGame((GameMap)l_asked.getByte("c"), (GameModeType)l_asked.getByte("b"), l_asked.getInteger("d"));
			// No room after the second player's request shows the first player's request was taken
			// off the server.
			Assert.Empty(l_session.Server.GameRooms);
			Host.Step(5);
			Assert.False(NetworkManager.networkManager.roomController.IsConnectedToRoom);

			// Matchmaking takes a new request after the cancel; with the other player waiting, the game is made.
			bool l_entered = false;
			// Attached before the new request; only a successful entry sets the flag.
			NetworkManager.networkManager.roomController.onEnterRoom += p_evt => l_entered = p_evt.Successful;
			l_matchmaking.ProcessNextQueuedGame(0);
			Assert.True(Host.StepUntil(() => l_entered, 600), "no room after the second request");
			// The client lands in the room the waiting second player is already in.
			Assert.Equal(l_other.RoomId, NetworkManager.networkManager.roomController.RoomId);
		}
	}

	private static int MatchmakingRequests(EsGameServer p_server, byte p_action)
	{
		// Copies PluginRequests into a list before filtering, then counts the BNC requests whose
		// byte a equals p_action.
		return new List<PluginRequest>(p_server.PluginRequests).FindAll(p_request => p_request.PluginName == "BNC" && p_request.Parameters.getByte("a") == p_action).Count;
	}
	#endregion

	#region Game plugin events
	[Fact]
	public void AnotherPlayersHitsReachTheClientAsHitsAndADeathAndTheEndReachesTheMode()
	{
		// The player in its first match, spawned.
		using (EndOfMatchSession l_session = EndOfMatchSession.InMatch(true))
		{
			EsGameServer l_server = l_session.Server;
			NetworkManager l_network = NetworkManager.networkManager;
			BaseGameMode l_mode = l_session.Mode;
			GameClient l_me = UserProfile.LocalGameClient;

			OtherPlayer l_other = new OtherPlayer(l_server, "p2");
			// The second player asks for the map of the client's current room in team deathmatch.
			l_other.RequestGame(l_network.roomController.CurrentRoomInfo.map.Map, GameModeType.TeamDeathMatch);
			EsObject l_ready = new EsObject();
			// READY_TO_SPAWN with rts true and a loadout name is what makes p2 spawn.
			l_ready.setByte("a", (byte)NetworkGameAction.READY_TO_SPAWN);
			l_ready.setBoolean("rts", true);
			l_ready.setString("l", "loadout-1");
			l_other.SendToGame(l_ready);
			// The lookup is checked for null before reading spawned, because p2 is unknown to the
			// client until the server announces it.
			Assert.True(Host.StepUntil(() => l_network.gameController.GetClientByGukey("p2") != null && l_network.gameController.GetClientByGukey("p2").spawned, 30), "no spawn");
			GameClient l_shooter = l_network.gameController.GetClientByGukey("p2");

			List<UserHitEvent> l_hits = new List<UserHitEvent>();
			List<DieEvent> l_deaths = new List<DieEvent>();
			l_network.gameController.onUserHit += l_hits.Add;
			l_network.gameController.onDie += l_deaths.Add;
			GameModeEndEvent l_end = null;
			l_mode.onGameEnd += p_evt => l_end = p_evt;

			// The other player's client computed the damage: 60 life points, then 100.
			l_other.SendToGame(InMatch.Hit(l_me.gameClientId, 60f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_hits.Count == 1, 30), "no hit");
			Assert.Same(l_shooter, l_hits[0].Sender);
			Assert.Same(l_me, l_hits[0].victimGameClient);
			// The vanguard's armor (50 at level 1) takes the damage first.
			Assert.Equal(0f, l_hits[0].VictimRemainingArmor, 3);
			// Worked numbers: of the 60 damage, 50 empties the armor and 10 comes off a life of
			// 100, leaving 90, reported as the fraction 0.9; the next hit of 100 exceeds those 90
			// and kills.
			Assert.Equal(0.9f, l_hits[0].VictimRemainingLife, 3);

			l_other.SendToGame(InMatch.Hit(l_me.gameClientId, 100f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_deaths.Count == 1, 30), "no death");
			Assert.Same(l_me, l_deaths[0].Sender);
			Assert.Same(l_shooter, l_deaths[0].killer);
			Assert.Equal("ar_standard", l_deaths[0].weaponModel);
			Assert.False(l_me.spawned);
			Assert.Equal(1, l_shooter.kills);

			// EndGame acts on the server at once; the mode only hears of it after stepping,
			// through onGameEnd.
			Assert.True(l_server.EndGame());
			Assert.True(Host.StepUntil(() => l_end != null, 30), "no match end");
			// The static GameEnd flag and GameEndData are set together with the event, and
			// GameEndData is the same object the event carried.
			Assert.True(BaseGameMode.GameEnd);
			Assert.Same(l_end, BaseGameMode.GameEndData);
			Assert.Equal(Team.SMOKE, l_end.WinnerTeam);
			Assert.Equal(1, l_end.playerStatistics.Deaths);
		}
	}
	#endregion

	#region Party
	[Fact]
	public void AnInvitationTheOtherClientAcceptsMakesItAMemberOfTheParty()
	{
		// Not a using block: the session is disposed in finally before ResetParty, so the party is
		// cleared once the session is gone.
		GameServerSession l_session = GameServerSession.LogIn();
		try
		{
			// Reset first, so a party or handler left from another test cannot answer these
			// requests.
			PartyServices l_party = ResetParty();
			OtherPlayer l_friend = new OtherPlayer(l_session.Server, "p2");
			PartyCreateResponse l_created = null;
			PartyInviteResponse l_invited = null;
			List<PartyAcceptEvent> l_accepts = new List<PartyAcceptEvent>();
			List<PartyReadyEvent> l_ready = new List<PartyReadyEvent>();
			l_party.OnCreateResponse += p_response => l_created = p_response;
			l_party.OnInviteResponse += p_response => l_invited = p_response;
			l_party.OnAcceptEvent += l_accepts.Add;
			l_party.OnReadyEvent += l_ready.Add;

			l_party.Create();
			Assert.True(Host.StepUntil(() => l_created != null, 30), "no create response");
			Assert.True(l_created.Success);
			Assert.True(l_party.HasParty && l_party.IsOwner);
			string l_partyId = l_party.CurrentParty.PartyGukey;

			l_party.InviteByGukey(l_friend.Name);
			Assert.True(Host.StepUntil(() => l_invited != null, 30), "no invite response");
			Assert.True(l_invited.Success);
			// Among the INVITE messages the friend got on PTY, the one with e set is the
			// invitation: p names the party and u the inviting player.
			EsObject l_invitation = l_friend.Of("PTY", (byte)PartyEventType.INVITE).Find(p_message => p_message.getBoolean("e", false));
			Assert.Equal(l_partyId, l_invitation.getString("p"));
			Assert.Equal(PlatformLaunch.PlayerGukey, l_invitation.getString("u"));
			// The friend stays Invited in the owner's member data until the accept below arrives.
			Assert.Equal(MemberState.Invited, l_party.MemberData.Members[l_friend.Name]);

			EsObject l_accept = new EsObject();
			l_accept.setByte("a", (byte)PartyRequestType.ACCEPT);
			l_accept.setString("p", l_partyId);
			// The accept goes on PTY and carries the party id from the create response.
			l_friend.Send("PTY", l_accept);
			Assert.True(Host.StepUntil(() => l_accepts.Count == 1, 30), "no accept event");
			Assert.Equal(l_friend.Name, l_accepts[0].PlayerGukey);
			Assert.Equal(MemberState.NotReady, l_party.MemberData.Members[l_friend.Name]);

			// In the party's room the member gets ready: the owner hears it.
			EsObject l_getReady = new EsObject();
			l_getReady.setByte("a", (byte)PartyRequestType.READY);
			// READY goes to PTC in the party's own room, unlike the PTY messages sent before.
			l_friend.Send("PTC", l_getReady, l_friend.PartyRoomId);
			Assert.True(Host.StepUntil(() => l_ready.Count == 1, 30), "no ready event");
			Assert.Equal(MemberState.Ready, l_party.MemberData.Members[l_friend.Name]);
		}
		finally
		{
			l_session.Dispose();
			ResetParty();
		}
	}

	/// <summary>The party services (one for the process) with no party, invitation or listener left from another test.</summary>
	private static PartyServices ResetParty()
	{
		PartyServices l_party = PartyServices.Instance;
		// DroppedFromRoom runs only when a party is left over; invitations and listeners are
		// cleared in either case.
		if (l_party.HasParty)
		{
			l_party.DroppedFromRoom();
		}
		l_party.Invites.Clear();
		// Otherwise, handlers attached by an earlier test would still fire on this test's events.
		l_party.ResetListeners();
		return l_party;
	}
	#endregion
}
