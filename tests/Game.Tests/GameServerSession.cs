using System;
using com.branevia.platform;
using Electrotank.Electroserver5.StandIn;
using GameServer;
using UnityEngine;

/// <summary>
/// A client logged in against the game server stand-in, as NetworkCoreTests logs in: the engine and the transport
/// reset, the run's launch (PlatformLaunch), a game server stand-in with its data at the address the launch data
/// names, the network manager made in the first scene and a menu level holding what the login reaches (map loader,
/// map manager, game system), then Connect until onConnectedToServer. Dispose stops the server.
/// </summary>
internal sealed class GameServerSession : IDisposable
{
	public EsGameServer Server { get; private set; }

	public NetworkManager Network { get; private set; }

	/// <summary>The player's profile on the server (wallet "t"/"u", nickname "f", preferences "l", ...).</summary>
	public Electrotank.Electroserver5.Api.EsObject ServerProfile
	{
		get { return Server.PlayerProfile(PlatformLaunch.PlayerGukey); }
	}

	/// <summary>
	/// Starts the server (the host may change its data in p_adjust before the login) and logs the launch data's player
	/// in; the platform listeners of earlier sessions are dropped first.
	/// </summary>
	public static GameServerSession LogIn(Action<EsGameServer> p_adjust = null)
	{
		Host.Reset();
		ServerRegistry.Clear();
		// The settings live as long as the process, as in the web player, where a login comes once: each login
		// syncs them anew.
		SettingsContainer.Instance.ResetContainer();
		PlatformManager.Instance.ResetListeners();
		Branevia.Integration.Rumble.Data.RAPI l_launchData = PlatformLaunch.Launch();

		GameServerSession l_session = new GameServerSession();
		l_session.Server = new EsGameServer();
		if (p_adjust != null)
		{
			p_adjust(l_session.Server);
		}
		l_session.Server.Start(l_launchData.GameServer.GameServerHost, l_launchData.GameServer.GameServerPort);

		l_session.Network = Host.Place<NetworkManager>("NetworkManager");
		Host.RegisterScene("menu", () =>
		{
			Host.Place<GameSystem>("GameSystem").Version = ScriptableObject.CreateInstance<ClientVersion>();
			Host.Place<MapLoader>("Loader");
			Host.Place<MapManager>("Managers");
		});
		Application.LoadLevel("menu");
		Host.Step();
		UserProfile.Instance.SetBootPerformance(1, -1, 0);

		bool l_connected = false;
		l_session.Network.serverController.onConnectedToServer += p_evt => l_connected = p_evt.Successful;
		l_session.Network.serverController.Connect();
		if (!Host.StepUntil(() => l_connected, 100))
		{
			l_session.Dispose();
			throw new TimeoutException("the login did not complete");
		}
		return l_session;
	}

	/// <summary>Steps frames until the condition holds (at most 30); returns whether it held.</summary>
	public bool Await(Func<bool> p_condition)
	{
		return Host.StepUntil(p_condition, 30);
	}

	public void Dispose()
	{
		Server.Stop();
	}
}
