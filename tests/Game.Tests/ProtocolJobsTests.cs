using System;
using System.Collections.Generic;
using System.Text;
using Branevia.Ballistic.Party;
using com.branevia.ballistic.game.resupply;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.network.request;
using com.branevia.ballistic.network.response;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Electrotank.Electroserver5.Api;
using Gameplay;
using GameServer;
using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol.client;
using jabber.server;
using LitJson;
using StandIn.Chat;
using UnityEngine;
using Xunit;

/// <summary>
/// The network protocol jobs in the branches the other tests leave out (PlatformActionTests, NetworkCoreTests,
/// GameServerJobsTests, XmppChatTests, PlatformCallTests, PageBridgeTests hold the rest): the game plugin's relays,
/// answers and vote kick; a server notice, and chat refused after the server put the player out of its room; the
/// party as a guest, a kick, a party on another game server, the owner's refusals; the chat in a game room and its
/// reconnect; an account read and an error log.
/// </summary>
public class ProtocolJobsTests
{
	#region Game plugin events
	[Fact]
	public void ASpawnAWeaponChangeAndAGrenadeComeBackAsEventsAboutTheirSender()
	{
		using (MatchHarness l_match = new MatchHarness())
		{
			NetworkGameController l_game = l_match.Network.gameController;
			List<SpawnEvent> l_spawns = new List<SpawnEvent>();
			List<WeaponChangeEvent> l_changes = new List<WeaponChangeEvent>();
			List<GrenadeLaunchEvent> l_grenades = new List<GrenadeLaunchEvent>();
			l_game.onSpawn += l_spawns.Add;
			l_game.onWeaponChange += l_changes.Add;
			l_game.onGrenadeLaunch += l_grenades.Add;

			// The local player asks to spawn with its loadout at its preferred point; every player gets the spawn.
			ReadyToSpawnRequestEvent l_ready = new ReadyToSpawnRequestEvent();
			l_ready.readyToSpawn = true;
			l_ready.loadout = new PlayerLoadout();
			l_ready.loadout.ItemId = "loadout-1";
			l_ready.PreferredSpawnPoints = new List<string> { "m-north" };
			l_game.RaiseNetworkEvent(l_ready);
			Assert.True(Host.StepUntil(() => l_spawns.Count == 1, 30), "no spawn");
			Assert.Same(l_match.Me, l_spawns[0].Sender);
			Assert.Equal("m-north", l_spawns[0].SpawnLocationId);
			Assert.True(l_match.Me.spawned);
			Assert.Same(l_spawns[0].loadout, l_match.Me.currentLoadout);
			Assert.Single(l_match.EnemyPlayer.Of("T", (byte)NetworkGameAction.SPAWN).FindAll(p_spawn => p_spawn.getInteger("i") == MatchHarness.ME));

			// The local player's weapon change reaches the others with it as sender.
			WeaponChangeEvent l_mine = new WeaponChangeEvent();
			l_mine.weaponName = "smg";
			l_mine.weaponId = "smg_standard";
			l_mine.weaponSkin = "smg_desert";
			l_mine.weaponLevel = 2f;
			l_game.RaiseNetworkEvent(l_mine);
			EsObject l_relayed = l_match.EnemyPlayer.Of("T", (byte)NetworkGameAction.CHANGE_WEAPON).Find(p_change => p_change.getInteger("i") == MatchHarness.ME);
			Assert.Equal("smg_desert", l_relayed.getString("ws"));

			// The enemy's change and grenade come as events about the enemy.
			WeaponChangeEvent l_theirs = new WeaponChangeEvent();
			l_theirs.weaponName = "shotgun";
			l_theirs.weaponSkin = string.Empty;
			l_theirs.weaponId = "shotgun_standard";
			l_theirs.weaponLevel = 1f;
			l_match.EnemyPlayer.SendToGame(l_theirs.ToEsObject());
			GrenadeLaunchEvent l_grenade = new GrenadeLaunchEvent();
			l_grenade.startPosition = new Vector3(1f, 2f, 3f);
			l_grenade.startVelocity = new Vector3(0f, 5f, 10f);
			l_grenade.grenadeName = "frag";
			l_match.EnemyPlayer.SendToGame(l_grenade.ToEsObject());
			Assert.True(Host.StepUntil(() => l_changes.Count == 1 && l_grenades.Count == 1, 30), "no weapon change or grenade");

			Assert.Same(l_match.Enemy, l_changes[0].Sender);
			Assert.Equal("shotgun", l_match.Enemy.weaponName);
			Assert.Same(l_match.Enemy, l_grenades[0].Sender);
			Assert.Equal("frag", l_grenades[0].grenadeName);
			Assert.Equal(new Vector3(0f, 5f, 10f), l_grenades[0].startVelocity);
		}
	}

	[Fact]
	public void ATeamChangeAndAResupplyAreAnsweredToTheRoomAndWhenRefusedToThePlayerAlone()
	{
		using (MatchHarness l_match = new MatchHarness())
		{
			NetworkGameController l_game = l_match.Network.gameController;
			List<UserJoinTeamEvent> l_teams = new List<UserJoinTeamEvent>();
			List<ResupplyResponse> l_resupplies = new List<ResupplyResponse>();
			l_game.onUserJoinTeam += l_teams.Add;
			l_game.onResupplyResponse += l_resupplies.Add;

			// To the team the player is in already: refused, for the balance.
			UserJoinTeamEvent l_join = new UserJoinTeamEvent();
			l_join.team = Team.MFA;
			l_game.RaiseNetworkEvent(l_join);
			// To the enemy's team (one player each then): made, and the others hear it.
			l_join.team = Team.SMOKE;
			l_game.RaiseNetworkEvent(l_join);
			Assert.True(Host.StepUntil(() => l_teams.Count == 2, 30), "no team answers");
			Assert.False(l_teams[0].succes);
			Assert.True(l_teams[0].balance);
			Assert.True(l_teams[1].succes);
			Assert.Same(l_match.Me, l_teams[1].Sender);
			Assert.Equal(Team.SMOKE, l_match.Me.team);
			Assert.Single(l_match.AllyPlayer.Of("T", (byte)NetworkGameAction.JOIN_TEAM));

			// The local player, not spawned, is refused a resupply; the spawned enemy gets one, which the room sees, and
			// is refused a second while the station cools down for it: only the enemy is told.
			l_game.RaiseNetworkEvent(new ResupplyRequest("station-1", true));
			l_match.EnemyPlayer.SendToGame(new ResupplyRequest("station-1", true).ToEsObject());
			l_match.EnemyPlayer.SendToGame(new ResupplyRequest("station-1", true).ToEsObject());
			Assert.True(Host.StepUntil(() => l_resupplies.Count == 2, 30), "no resupply answers");
			Host.Step(5);

			Assert.Equal(2, l_resupplies.Count);
			Assert.Same(l_match.Me, l_resupplies[0].Sender);
			Assert.False(l_resupplies[0].Success);
			Assert.Same(l_match.Enemy, l_resupplies[1].Sender);
			Assert.True(l_resupplies[1].Success);
			Assert.Equal("station-1", l_resupplies[1].ResupplyLocationName);
			Assert.Equal(30f, l_resupplies[1].Cooldowns, 3);
			Assert.True(l_resupplies[1].IsActionAvailable(ResupplyAction.AMMO));
			EsObject l_refused = l_match.EnemyPlayer.Of("T", (byte)NetworkGameAction.RESUPPLY)[1];
			Assert.False(l_refused.getBoolean("s"));
		}
	}

	[Fact]
	public void AVoteKickTheMajorityWinsIsFollowedByItsResultAndTheTargetLeavesTheList()
	{
		using (MatchHarness l_match = new MatchHarness())
		{
			NetworkGameController l_game = l_match.Network.gameController;
			List<VoteKickEvent> l_votes = new List<VoteKickEvent>();
			List<ServerCustomMessage> l_notices = new List<ServerCustomMessage>();
			List<UserListChangedEvent> l_leaves = new List<UserListChangedEvent>();
			l_game.onVoteKick += l_votes.Add;
			l_game.onServerCustomMessage += l_notices.Add;
			l_game.onUserListChanged += l_leaves.Add;

			// The local player starts a vote on the enemy: two of the two other players are needed.
			l_game.RaiseNetworkEvent(new VoteKickRequest("enemy", true, false));
			Assert.True(Host.StepUntil(() => l_votes.Count == 1, 30), "no vote");
			VoteKickInstance l_vote = l_game.LastVoteKick;
			Assert.Same(l_votes[0].Data, l_vote);
			Assert.Equal(PlatformLaunch.PlayerGukey, l_vote.StarterGukey);
			Assert.Equal("enemy", l_vote.TargetGukey);
			Assert.Equal(Team.SMOKE, l_vote.TargetTeam);
			Assert.Equal(new byte[] { 1, 0, 2, 1 }, new byte[] { l_vote.CurrentYesVotes, l_vote.CurrentNoVotes, l_vote.TotalYesVotes, l_vote.TotalNoVotes });

			// The ally's yes wins it: the last count, the result, and the enemy put out of the room.
			l_match.AllyPlayer.SendToGame(new VoteKickRequest("enemy", true, false).ToEsObject());
			Assert.True(Host.StepUntil(() => l_leaves.Count == 1, 30), "no kick");

			Assert.Equal(2, l_game.LastVoteKick.CurrentYesVotes);
			VoteKickMessage l_result = Assert.IsType<VoteKickMessage>(Assert.Single(l_notices));
			Assert.Equal(ServerCustomMessage.CustomMessageType.VoteKick, l_result.MessageType);
			Assert.Equal(2, l_result.CurrentYesVotes);
			Assert.Equal(UserListChangedEvent.Reason.VOTE_KICK, l_leaves[0].reason);
			Assert.Null(l_game.GetClient(MatchHarness.ENEMY));
		}
	}
	#endregion

	#region Session: server notices, chat refused
	[Fact]
	public void AServerNoticeReachesTheChatAsAServerMessage()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			List<EsCustomMessage> l_chat = new List<EsCustomMessage>();
			l_session.Network.serverController.onChatMessage += l_chat.Add;

			l_session.Server.SendServerMessage(PlatformLaunch.PlayerGukey, "The servers restart in 5 minutes.");

			Assert.True(l_session.Await(() => l_chat.Count == 1), "no server message");
			Assert.IsType<EsServerMessage>(l_chat[0]);
			Assert.Equal(EsCustomMessage.Type.Server, l_chat[0].MessageType);
			Assert.Equal("The servers restart in 5 minutes.", l_chat[0].GetMessage());
		}
	}

	[Fact]
	public void ChatSentAfterTheServerVotedThePlayerOutIsRejectedAndTheEvictionLeavesTheRoom()
	{
		using (MatchHarness l_match = new MatchHarness())
		{
			NetworkManager l_network = l_match.Network;
			int l_rejected = 0;
			LeaveRoomEventData l_left = null;
			l_network.serverController.onChatMessageRejected += () => l_rejected++;
			l_network.roomController.onLeaveRoom += p_evt => l_left = p_evt;

			// The two others vote the local player out; its client has not heard of it yet when it chats.
			l_match.EnemyPlayer.SendToGame(new VoteKickRequest(PlatformLaunch.PlayerGukey, true, false).ToEsObject());
			l_match.AllyPlayer.SendToGame(new VoteKickRequest(PlatformLaunch.PlayerGukey, true, false).ToEsObject());
			l_network.roomController.SendChatMessageToRoom("gg", false);

			Assert.True(Host.StepUntil(() => l_rejected == 1 && l_left != null, 30), "no rejection or eviction");
			Assert.True(l_left.KickedFromRoom);
			Assert.False(l_network.roomController.IsConnectedToRoom);
		}
	}
	#endregion

	#region Party
	[Fact]
	public void AsAGuestThePlayerJoinsWithTheMembersAndTheGameHearsTheUpdatesAndTheStartAndTheDisband()
	{
		GameServerSession l_session = GameServerSession.LogIn();
		try
		{
			PartyServices l_party = ResetParty();
			List<PartyInviteEvent> l_invitations = new List<PartyInviteEvent>();
			PartyAcceptResponse l_accepted = null;
			List<PartyUserListEvent> l_lists = new List<PartyUserListEvent>();
			List<PartyUpdateInfoEvent> l_infos = new List<PartyUpdateInfoEvent>();
			PartyReadyResponse l_ready = null;
			PartyStartEvent l_start = null;
			PartyDisbandEvent l_disband = null;
			l_party.OnInviteEvent += l_invitations.Add;
			l_party.OnAcceptResponse += p_response => l_accepted = p_response;
			l_party.OnUserListEvent += l_lists.Add;
			l_party.OnUpdateInfoEvent += l_infos.Add;
			l_party.OnReadyResponse += p_response => l_ready = p_response;
			l_party.OnStartEvent += p_event => l_start = p_event;
			l_party.OnDisbandEvent += p_event => l_disband = p_event;
			OtherPlayer l_owner = new OtherPlayer(l_session.Server, "p2");

			string l_partyId = InvitedBy(l_owner);
			Assert.Equal("p2", l_invitations[0].PartyInfo.OwnerGukey);
			Assert.Contains(l_party.Invites, p_info => p_info.PartyGukey == l_partyId);

			l_party.AcceptInvitation(l_partyId);
			Assert.True(Host.StepUntil(() => l_accepted != null && l_infos.Count == 1, 30), "no accept");
			Assert.True(l_accepted.Success);
			Assert.True(l_party.HasParty);
			Assert.False(l_party.IsOwner);
			Assert.Equal(l_partyId, l_party.CurrentParty.PartyGukey);
			Assert.Empty(l_party.Invites);
			Assert.Equal(new[] { "p2", PlatformLaunch.PlayerGukey }, new List<string>(l_lists[l_lists.Count - 1].UserMap.Keys).ToArray());

			// The owner picks the game; the guest gets ready; the owner starts.
			EsObject l_info = Party(PartyRequestType.UPDATE_INFO);
			l_info.setByte("c", (byte)GameMap.CORPORATE_PARK);
			l_info.setByte("b", (byte)GameModeType.TeamDeathMatch);
			l_info.setByte("d", 0);
			l_owner.Send("PTC", l_info, l_owner.PartyRoomId);
			Assert.True(Host.StepUntil(() => l_infos.Count == 2, 30), "no info update");
			Assert.Equal(GameMap.CORPORATE_PARK, l_party.Map);
			Assert.Equal(GameModeType.TeamDeathMatch, l_party.GameMode);

			l_party.SetReady(true);
			Assert.True(Host.StepUntil(() => l_ready != null, 30), "no ready answer");
			Assert.True(l_ready.Success);
			Assert.Equal(PlatformLaunch.PlayerGukey, l_owner.Of("PTC", (byte)PartyEventType.READY)[0].getString("u"));

			l_owner.Send("PTC", Party(PartyRequestType.START), l_owner.PartyRoomId);
			Assert.True(Host.StepUntil(() => l_start != null, 30), "no start");

			EsObject l_end = Party(PartyRequestType.DISBAND);
			l_end.setString("p", l_partyId);
			l_owner.Send("PTY", l_end);
			Assert.True(Host.StepUntil(() => l_disband != null, 30), "no disband");
			Assert.False(l_party.HasParty);
			Assert.Equal(GameMap.ANY, l_party.Map);
		}
		finally
		{
			l_session.Dispose();
			ResetParty();
			ForgetLocalClient();
		}
	}

	[Fact]
	public void AGuestTheOwnerKicksIsToldAndDroppedFromTheParty()
	{
		GameServerSession l_session = GameServerSession.LogIn();
		try
		{
			PartyServices l_party = ResetParty();
			PartyAcceptResponse l_accepted = null;
			PartyKickEvent l_kick = null;
			PartyLeaveEvent l_left = null;
			l_party.OnAcceptResponse += p_response => l_accepted = p_response;
			l_party.OnKickEvent += p_event => l_kick = p_event;
			l_party.OnLeaveEvent += p_event => l_left = p_event;
			OtherPlayer l_owner = new OtherPlayer(l_session.Server, "p2");
			l_party.AcceptInvitation(InvitedBy(l_owner));
			Assert.True(Host.StepUntil(() => l_accepted != null && l_party.HasParty, 30), "no accept");

			EsObject l_out = Party(PartyRequestType.KICK);
			l_out.setString("u", PlatformLaunch.PlayerGukey);
			l_owner.Send("PTY", l_out);

			Assert.True(Host.StepUntil(() => l_kick != null && l_left != null, 30), "no kick");
			Assert.Equal(PlatformLaunch.PlayerGukey, l_left.PlayerGukey);
			Assert.False(l_party.HasParty);
			Assert.Empty(l_party.MemberData.Members);
		}
		finally
		{
			l_session.Dispose();
			ResetParty();
		}
	}

	[Fact]
	public void APartyOnAnotherGameServerIsJoinedThereAfterTheClientMovesToThatServer()
	{
		GameServerSession l_session = GameServerSession.LogIn();
		// On the launch data's port at another address: the accept's answer carries the port as a short.
		EsGameServer l_home = new EsGameServer();
		l_home.Start("127.0.0.2", l_session.Server.Port);
		try
		{
			PartyServices l_party = ResetParty();
			List<PartyAcceptResponse> l_accepted = new List<PartyAcceptResponse>();
			l_party.OnAcceptResponse += l_accepted.Add;
			OtherPlayer l_owner = new OtherPlayer(l_home, "p2");

			// The first accept is answered with the party's server: the client moves there and accepts again.
			l_party.AcceptInvitation(InvitedBy(l_owner));
			Assert.True(Host.StepUntil(() => l_accepted.Count == 1, 300), "no accept");

			Assert.True(l_accepted[0].Success);
			Assert.Equal(l_home.Host, l_session.Network.serverController.CurrentServerAddress);
			Assert.Equal(new string[] { PlatformLaunch.PlayerGukey }, l_session.Server.ReleasedPlayers);
			Assert.True(l_party.HasParty);
			Assert.Equal("p2", l_party.CurrentParty.OwnerGukey);
			Assert.Equal(PlatformLaunch.PlayerGukey, l_owner.Of("PTC", (byte)PartyEventType.ACCEPT)[0].getString("u"));
		}
		finally
		{
			l_home.Stop();
			l_session.Dispose();
			ResetParty();
		}
	}

	[Fact]
	public void TheOwnerHearsARejectionAndALeaveAndIsRefusedAnInviteOfNobodyAndAStartBeforeAllAreReady()
	{
		GameServerSession l_session = GameServerSession.LogIn();
		try
		{
			PartyServices l_party = ResetParty();
			List<PartyInviteResponse> l_invites = new List<PartyInviteResponse>();
			List<PartyAcceptEvent> l_accepts = new List<PartyAcceptEvent>();
			PartyRejectEvent l_reject = null;
			PartyStartResponse l_start = null;
			PartyLeaveEvent l_left = null;
			PartyDisbandResponse l_disband = null;
			l_party.OnInviteResponse += l_invites.Add;
			l_party.OnAcceptEvent += l_accepts.Add;
			l_party.OnRejectEvent += p_event => l_reject = p_event;
			l_party.OnStartResponse += p_response => l_start = p_response;
			l_party.OnLeaveEvent += p_event => l_left = p_event;
			l_party.OnDisbandResponse += p_response => l_disband = p_response;
			OtherPlayer l_bravo = new OtherPlayer(l_session.Server, "p2");
			OtherPlayer l_charlie = new OtherPlayer(l_session.Server, "p3");
			bool l_created = false;
			l_party.OnCreateResponse += p_response => l_created = p_response.Success;
			l_party.Create();
			Assert.True(Host.StepUntil(() => l_created, 30), "no party");
			string l_partyId = l_party.CurrentParty.PartyGukey;

			// A player who is not logged in cannot be invited; the two others are.
			l_party.InviteByGukey("nobody");
			l_party.InviteByGukey("p2");
			l_party.InviteByGukey("p3");
			Assert.True(Host.StepUntil(() => l_invites.Count == 3, 30), "no invite answers");
			Assert.Equal(new[] { false, true, true }, l_invites.ConvertAll(p_response => p_response.Success).ToArray());

			EsObject l_no = Party(PartyRequestType.REJECT);
			l_no.setString("p", l_partyId);
			l_charlie.Send("PTY", l_no);
			EsObject l_yes = Party(PartyRequestType.ACCEPT);
			l_yes.setString("p", l_partyId);
			l_bravo.Send("PTY", l_yes);
			Assert.True(Host.StepUntil(() => l_reject != null && l_accepts.Count == 1, 30), "no reject or accept");
			Assert.False(l_party.MemberData.Members.ContainsKey("p3"));

			// Bravo is not ready: no start.
			l_party.StartGame();
			Assert.True(Host.StepUntil(() => l_start != null, 30), "no start answer");
			Assert.False(l_start.Success);

			EsObject l_leave = Party(PartyRequestType.LEAVE);
			l_leave.setString("p", l_partyId);
			l_bravo.Send("PTY", l_leave);
			Assert.True(Host.StepUntil(() => l_left != null, 30), "no leave");
			Assert.Equal("p2", l_left.PlayerGukey);
			Assert.True(l_party.HasParty);

			l_party.Disband();
			Assert.True(Host.StepUntil(() => l_disband != null, 30), "no disband answer");
			Assert.True(l_disband.Success);
			Assert.False(l_party.HasParty);
		}
		finally
		{
			l_session.Dispose();
			ResetParty();
		}
	}

	/// <summary>p_owner makes a party and invites the player; returns the party's id once the invitation came.</summary>
	private static string InvitedBy(OtherPlayer p_owner)
	{
		List<PartyInviteEvent> l_invitations = new List<PartyInviteEvent>();
		PartyServices.Instance.OnInviteEvent += l_invitations.Add;
		p_owner.Send("PTY", Party(PartyRequestType.CREATE));
		EsObject l_invite = Party(PartyRequestType.INVITE);
		l_invite.setString("u", PlatformLaunch.PlayerGukey);
		p_owner.Send("PTY", l_invite);
		Assert.True(Host.StepUntil(() => l_invitations.Count == 1, 30), "no invitation");
		Assert.True(l_invitations[0].ForYou);
		return l_invitations[0].PartyInfo.PartyGukey;
	}

	/// <summary>A party request of that type, as a client sends it.</summary>
	private static EsObject Party(PartyRequestType p_type)
	{
		EsObject l_request = new EsObject();
		l_request.setByte("a", (byte)p_type);
		return l_request;
	}

	/// <summary>The party services (one for the process) with no party, member, invitation or listener left from another test.</summary>
	private static PartyServices ResetParty()
	{
		PartyServices l_party = PartyServices.Instance;
		if (l_party.HasParty)
		{
			l_party.DroppedFromRoom();
		}
		l_party.MemberData.Members.Clear();
		l_party.Invites.Clear();
		l_party.ResetListeners();
		// A guest without heroes in the party's bracket leaves it (a bracket another test may have left).
		l_party.Bracket = 0;
		return l_party;
	}
	#endregion

	#region Chat in a game room
	[Fact]
	public void InAGameTheChatShowsThePlayerInGameAndCarriesTheGameRoomsMessagesBothWays()
	{
		using (GameServerSession l_session = GameServerSession.LogIn(ChatServer))
		{
			JabberClient l_friend = null;
			try
			{
				XmppController l_chat = SignInToChat();
				List<RumAccount> l_friendChanges = new List<RumAccount>();
				l_chat.onFriendStateChanged += l_friendChanges.Add;
				List<Presence> l_presences = new List<Presence>();
				l_friend = FriendInChat(l_presences);
				List<EsCustomMessage> l_messages = new List<EsCustomMessage>();
				XmppConferenceManager.Instance.onChatMessage += l_messages.Add;

				// The platform's friend list made Bravo a friend of the chat, whose presence is reported.
				Assert.True(l_session.Await(() => l_friendChanges.Count == 1), "no friend presence");
				Assert.True(l_chat.GetFriends().ContainsKey("p2"));
				Assert.Equal("p2", l_friendChanges[0].Gukey);
				Assert.Equal(PlayerStatus.Status.Online, l_friendChanges[0].CurrentStatus);

				// The friend plays in the same game.
				OtherPlayer l_bravo = new OtherPlayer(l_session.Server, "p2");
				Assert.True(JoinGame(l_session));
				l_bravo.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);
				Assert.True(l_session.Await(() => l_session.Network.gameController.GetClientByGukey("p2") != null), "the friend did not join");

				Assert.Equal(PlayerStatus.Status.Ingame, l_chat.MyStatus);
				l_friend.Poll();
				Assert.Equal(PlayerStatus.Status.Ingame, XmppCustomPresence.GetCustomPresence(l_presences.FindLast(p_presence => p_presence.From.User == PlatformLaunch.PlayerGukey).Status).Status);
				Room l_gameRoom = XmppConferenceManager.Instance.GetCurrentInGameChatRoom();
				List<Message> l_friendHears = new List<Message>();
				Room l_friendRoom = FriendRoom(l_friend, l_gameRoom, l_friendHears);

				XmppConferenceManager.Instance.SendInGameChatMessage("rush B", true);
				l_friend.Poll();
				l_friendRoom.PublicMessage((int)EsCustomMessage.Type.Public + "go go");
				Assert.True(l_session.Await(() => l_messages.Count == 2), "no message from the friend");

				Assert.Equal((int)EsCustomMessage.Type.TeamOnly + "rush B", Assert.Single(l_friendHears).Body);
				Assert.Equal(EsCustomMessage.Type.TeamOnly, l_messages[0].MessageType);
				Assert.Equal("go go", l_messages[1].GetMessage());
				Assert.Same(l_session.Network.gameController.GetClientByGukey("p2"), ((EsPublicMessage)l_messages[1]).Sender);

				// Out of the game, the player is online again.
				l_session.Network.roomController.LeaveRoom();
				Assert.True(l_session.Await(() => l_chat.MyStatus == PlayerStatus.Status.Online), "still in game");
			}
			finally
			{
				LeaveChat(l_friend);
			}
		}
	}

	/// <summary>A chat server stand-in at the launch data's chat address, for the program's chat to sign in to.</summary>
	private static void ChatServer(EsGameServer p_server)
	{
		ChatServers.Register(LaunchChat().ChatResource, new ChatServer(LaunchChat().ChatPassword));
	}

	/// <summary>Steps until the program's chat (the loading scene's managers) is online and has the platform's friend list.</summary>
	private static XmppController SignInToChat()
	{
		XmppController l_chat = XmppController.Instance;
		Assert.True(Host.StepUntil(() => l_chat.IsOnline && l_chat.GetFriends().Count > 0, 400), "the chat did not sign in");
		l_chat.ClearMessages();
		Host.Step(2);
		return l_chat;
	}

	/// <summary>Bravo (p2) signed in to the chat and shown online; what it hears of presences goes to p_presences.</summary>
	private static JabberClient FriendInChat(List<Presence> p_presences)
	{
		JabberClient l_friend = new JabberClient { User = "p2", Server = LaunchChat().ChatResource, Password = LaunchChat().ChatPassword };
		l_friend.OnPresence += (p_sender, p_presence) => p_presences.Add(p_presence);
		l_friend.Connect();
		l_friend.Presence(PresenceType.available, new XmppCustomPresence(PlayerStatus.Status.Online, 1000, 1, 0, "", "Bravo", new byte[] { 0 }, false).JSONString());
		return l_friend;
	}

	/// <summary>The friend in the chat room p_room names, under its own nick; its messages go to p_heard.</summary>
	private static Room FriendRoom(JabberClient p_friend, Room p_room, List<Message> p_heard)
	{
		ConferenceManager l_rooms = new ConferenceManager();
		l_rooms.Stream = p_friend;
		Room l_room = l_rooms.GetRoom(new JID(p_room.JID.User, p_room.JID.Server, p_friend.User));
		l_room.OnRoomMessage += (p_sender, p_message) => p_heard.Add(p_message);
		l_room.Join();
		return l_room;
	}

	/// <summary>Asks for a game of the configured map and mode and steps until the room's client list came.</summary>
	private static bool JoinGame(GameServerSession p_session)
	{
		bool l_listReceived = false;
		p_session.Network.gameController.onClientListReceived += p_evt => l_listReceived = true;
		p_session.Network.serverController.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch, 0);
		return p_session.Await(() => l_listReceived);
	}

	/// <summary>Signs the other chat client out, takes the chat server away and forgets the game's local client.</summary>
	private static void LeaveChat(JabberClient p_other)
	{
		if (p_other != null)
		{
			p_other.Close();
		}
		ChatServers.Unregister(LaunchChat().ChatResource);
		ForgetLocalClient();
	}

	private static Branevia.Integration.Rumble.Data.RAPIChat LaunchChat()
	{
		return Branevia.Integration.Rumble.PlatformCanvas.Instance.RAPI.Chat;
	}
	#endregion

	#region Platform calls
	[Fact]
	public void AnAccountReadGivesThePlayersScreenName()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		JsonData l_reply = null;

		PlatformManager.Instance.ReadRumPlayerInformation("p4", (p_reply, p_executor) => l_reply = p_reply);

		Assert.True(Host.StepUntil(() => l_reply != null, 30), "no reply");
		Assert.True((bool)l_reply["success"]);
		Assert.Equal("Delta", (string)l_reply["object"]["screenName"]);
	}

	[Fact]
	public void AKnownGameErrorIsNotedByTheLogServiceAndAnUnknownOneSendsNothing()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			GameSystem l_system = SingletonBehaviour<GameSystem>.Instance;
			int l_noted = PlatformLaunch.Server.NotedLogs.Count;

			Singleton<RapiLog>.Instance.Log(999, l_system);
			Singleton<RapiLog>.Instance.Log(1000, l_system);
			Assert.True(Host.StepUntil(() => PlatformLaunch.Server.NotedLogs.Count > l_noted, 30), "nothing noted");
			Host.Step(5);

			Assert.Equal(l_noted + 1, PlatformLaunch.Server.NotedLogs.Count);
			Dictionary<string, string> l_log = PlatformLaunch.Server.NotedLogs[l_noted];
			Assert.Equal("ServerNotFound", l_log["name"]);
			Assert.Equal("ERROR", l_log["level"]);
			Assert.Equal(l_system.Version.GetClientVersion(), l_log["gameVersion"]);
			Assert.Equal("{\"sender\":\"GameSystem\"}", Encoding.ASCII.GetString(Convert.FromBase64String(l_log["data"])));
		}
	}
	#endregion

	#region Helpers
	/// <summary>The game's local client, which a room's client list sets for the process, as no game room left it.</summary>
	private static void ForgetLocalClient()
	{
		UserProfile.LocalGameClient = null;
		GameController.localGameClient = null;
	}
	#endregion
}
