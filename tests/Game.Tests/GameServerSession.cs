using System;
using com.branevia.platform;
using GameServer;
using UnityEngine;

/// <summary>
/// A client logged in against the game server stand-in, as the program logs in: a BootSession (the engine reset, the
/// run's launch, a game server stand-in at the launch data's address, the scenes of Scenes) booted from 0_loading until
/// the login and its data syncs are done. Dispose ends the BootSession.
/// </summary>
internal sealed class GameServerSession : IDisposable
{
	private BootSession m_boot;

	public EsGameServer Server
	{
		get { return m_boot.Server; }
	}

	public NetworkManager Network { get; private set; }

	/// <summary>The player's profile on the server (wallet "t"/"u", nickname "f", preferences "l", ...).</summary>
	public Electrotank.Electroserver5.Api.EsObject ServerProfile
	{
		get { return Server.PlayerProfile(PlatformLaunch.PlayerGukey); }
	}

	/// <summary>
	/// Starts the session (the host may change the server's data in p_adjust before the login) and boots until the
	/// launch data's player is logged in; the platform listeners of earlier sessions are dropped first.
	/// </summary>
	public static GameServerSession LogIn(Action<EsGameServer> p_adjust = null)
	{
		PlatformManager.Instance.ResetListeners();
		GameServerSession l_session = new GameServerSession();
		l_session.m_boot = new BootSession();
		if (p_adjust != null)
		{
			p_adjust(l_session.Server);
		}
		Application.LoadLevel("0_loading");
		if (!Host.StepUntil(() => NetworkManager.networkManager != null && NetworkManager.networkManager.serverController.LoginController.Complete, 600))
		{
			l_session.Dispose();
			throw new TimeoutException("the login did not complete");
		}
		l_session.Network = NetworkManager.networkManager;
		return l_session;
	}

	/// <summary>Steps frames until the condition holds (at most 30); returns whether it held.</summary>
	public bool Await(Func<bool> p_condition)
	{
		return Host.StepUntil(p_condition, 30);
	}

	public void Dispose()
	{
		m_boot.Dispose();
	}
}
