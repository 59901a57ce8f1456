using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;
using Electrotank.Electroserver5.StandIn;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The network core (NetworkManager and its controllers) against the ElectroServer 5 client stand-in and the game
/// server stand-in: login, clock, game plugin events, and the failures they rest on.
/// </summary>
public class NetworkCoreTests
{
	#region Login and session
	[Fact]
	public void ConnectLogsInThroughTheLoginPluginAndTheDataSyncsToConnectedToServer()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			Assert.True(l_session.Network.serverController.isConnected);
			// The profile came with the user info reply: the game player id the server gave the new player.
			Assert.Equal("g-" + UserProfile.Instance.RumPlayerId, UserProfile.Instance.Gukey);
			Assert.True(UserProfile.FirstLogin);
		}
	}

	[Fact]
	public void AfterLoginTheClockLocksOnTheServerTime()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			NetworkManager l_network = l_session.Network;
			Assert.True(Host.StepUntil(() => l_network.clock.LockedInServerTime, 30), "the clock did not lock");
			// Server and client share this machine's clock: the synced server time is the local time.
			long l_now = (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
			Assert.InRange(l_network.clock.ServerTime, l_now - 1000, l_now + 1000);
		}
	}

	[Fact]
	public void ConnectingWhereOnlyTheSocketPolicyIsAnsweredRaisesConnectionFailed()
	{
		// The policy is answered but no ElectroServer is there: the program's login fails at the connection attempt.
		using (BootSession l_session = new BootSession())
		{
			ServerRegistry.Unregister(l_session.Server.Host, l_session.Server.Port);
			bool l_failed = false;
			Application.LoadLevel("0_loading");
			Assert.True(Host.StepUntil(() => QCApplication.Instance.MainMenu != null, 300));
			NetworkManager.networkManager.serverController.onConnectionFailed += p_evt => l_failed = true;
			Assert.True(Host.StepUntil(() => l_failed, 120), "no connection failure");
			Assert.False(NetworkManager.networkManager.serverController.isConnected);
		}
	}
	#endregion

	#region Game plugin
	[Fact]
	public void GamePluginMessagesBecomeTypedEventsAndRaisedEventsReachTheGamePlugin()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			EsGameServer l_server = l_session.Server;
			NetworkManager l_network = l_session.Network;
			ClientListReceivedEvent l_clientList = null;
			l_network.gameController.onClientListReceived += p_evt => l_clientList = p_evt;

			// The room join picks the mode's game plugin; the client's initialisation is answered with the client list.
			l_network.serverController.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch, 0);
			Assert.True(Host.StepUntil(() => l_clientList != null, 30), "no client list");
			Assert.Equal("T", ElectroServerConstants.GameControllerPluginName);
			GameClient l_me = Assert.Single(l_clientList.GameClientList);
			Assert.True(l_me.isMe);
			Assert.Same(l_me, l_network.gameController.GetClient(l_me.gameClientId));
			Assert.Same(l_me, l_network.gameController.GetClientByGukey(UserProfile.Instance.RumPlayerId));

			UserJoinTeamEvent l_joinTeam = new UserJoinTeamEvent();
			l_joinTeam.team = Team.SMOKE;
			l_network.gameController.RaiseNetworkEvent(l_joinTeam);

			PluginRequest l_sent = l_server.PluginRequests[l_server.PluginRequests.Count - 1];
			Assert.Equal("T", l_sent.PluginName);
			Assert.Equal(l_network.roomController.RoomId, l_sent.RoomId);
			Assert.Equal(l_joinTeam.ToEsObject().ToString(), l_sent.Parameters.ToString());
		}
	}

	[Fact]
	public void GameRequestsTheServerCannotServeFail()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			EsGameServer l_server = l_session.Server;
			NetworkManager l_network = l_session.Network;
			bool? l_gameReceived = null;
			EnterRoomEvent l_enterRoom = null;
			l_network.serverController.onGameReceived += (p_success, p_host, p_port) => l_gameReceived = p_success;
			l_network.roomController.onEnterRoom += p_evt => l_enterRoom = p_evt;

			// A map the server has no configuration for: no game.
			l_network.serverController.RequestGame(GameMap.HOLLOW, GameModeType.TeamDeathMatch, 0);
			Assert.True(Host.StepUntil(() => l_gameReceived.HasValue, 30));
			Assert.False(l_gameReceived.Value);

			// A mode the map does not have: the room cannot be made, a room error the room controller reports.
			l_network.serverController.RequestGame(GameMap.CORPORATE_PARK, GameModeType.Conquest, 0);
			Assert.True(Host.StepUntil(() => l_enterRoom != null, 30));
			Assert.False(l_enterRoom.Successful);
			Assert.Equal(NetworkRoomController.JoinRoomError.OverCapacity, l_enterRoom.Error);
			Assert.False(l_network.roomController.IsConnectedToRoom);
		}
	}

	[Fact]
	public void PlayersJoiningAndLeavingChangeTheClientsUnlessTheListIsFrozen()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			EsGameServer l_server = l_session.Server;
			NetworkManager l_network = l_session.Network;
			Assert.True(JoinGame(l_network));
			int l_changes = 0;
			l_network.gameController.onUserListChanged += p_evt => l_changes++;

			// A second player, on an engine of its own, logs in and asks for the same game.
			Server l_address = new Server("other");
			l_address.AddAvailableConnection(new AvailableConnection(l_server.Host, l_server.Port, AvailableConnection.TransportType.BinaryTCP));
			ElectroServer l_other = new ElectroServer();
			l_other.Engine.AddServer(l_address);
			l_other.Engine.Connect();
			l_other.Engine.Send(new LoginRequest { UserName = "other-player" });
			EsObject l_login = new EsObject();
			l_login.setString("a", "other-player");
			l_login.setString("c", "token");
			l_other.Engine.Send(new PluginRequest { PluginName = "LoginPlugin", Parameters = l_login });
			EsObject l_request = new EsObject();
			l_request.setByte("a", 0);
			l_request.setByte("c", (byte)GameMap.CORPORATE_PARK);
			l_request.setByte("b", (byte)GameModeType.TeamDeathMatch);
			l_request.setInteger("d", 0);
			l_other.Engine.Send(new PluginRequest { PluginName = "BNC", Parameters = l_request });

			Assert.True(Host.StepUntil(() => l_changes == 1, 30));
			Assert.Equal(2, l_network.gameController.clientsList.Count);
			Assert.NotNull(l_network.gameController.GetClientByGukey("other-player"));

			// Frozen, the list keeps a player who leaves; the change is still raised.
			l_network.gameController.FreezePlayerList();
			l_other.Engine.Close();
			Assert.True(Host.StepUntil(() => l_changes == 2, 30));
			Assert.Equal(2, l_network.gameController.clientsList.Count);

			// A new client list ends the freeze.
			l_network.gameController.RequestGameClientsInRoom();
			Assert.True(Host.StepUntil(() => l_network.gameController.clientsList.Count == 1, 30));
		}
	}

	[Fact]
	public void StatesGoOutAtASteadyRateUnlessForced()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			EsGameServer l_server = l_session.Server;
			NetworkManager l_network = l_session.Network;
			Assert.True(JoinGame(l_network));
			MapBounds l_bounds = new MapBounds();
			l_bounds.Max = new Vector3(100f, 100f, 100f);

			l_network.gameController.UpdateState(new PlayerState(), l_bounds, false);
			l_network.gameController.UpdateState(new PlayerState(), l_bounds, false);
			Assert.Equal(1, StatesReceived(l_server));
			l_network.gameController.UpdateState(new PlayerState(), l_bounds, true);
			Assert.Equal(2, StatesReceived(l_server));
			Host.Step(2);
			l_network.gameController.UpdateState(new PlayerState(), l_bounds, false);
			Assert.Equal(3, StatesReceived(l_server));
		}
	}
	#endregion

	#region Helpers
	/// <summary>Asks for a game of the one configured map and mode and waits for the room's client list.</summary>
	private static bool JoinGame(NetworkManager p_network)
	{
		bool l_listReceived = false;
		p_network.gameController.onClientListReceived += p_evt => l_listReceived = true;
		p_network.serverController.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch, 0);
		return Host.StepUntil(() => l_listReceived, 30);
	}

	private static int StatesReceived(EsGameServer p_server)
	{
		int l_count = 0;
		foreach (PluginRequest l_request in p_server.PluginRequests)
		{
			if (l_request.PluginName == "T" && l_request.Parameters.getByte("a") == (byte)NetworkGameAction.UPDATE_STATE)
			{
				l_count++;
			}
		}
		return l_count;
	}

	#endregion
}
