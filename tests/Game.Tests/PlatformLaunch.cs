using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Branevia.Integration.Rumble;
using Branevia.Integration.Rumble.Data;
using Platform;
using UnityEngine;
using WebPage;

/// <summary>
/// The game's launch, once per test run as a page launches it once: the hosting page stand-in hands the game
/// launch data naming the platform web service stand-in, on a loopback port kept for the run. PlatformCanvas
/// keeps the first launch data it gets for the whole process, so every test needing launch data comes here.
/// </summary>
internal static class PlatformLaunch
{
	public const string PlayerGukey = "p1";
	public const string AccessToken = "token-p1";

	private static int m_port;

	/// <summary>The platform web service stand-in of the current test (fresh seed data each Launch).</summary>
	public static PlatformServer Server { get; private set; }

	/// <summary>The hosting page stand-in, one for the run; its Calls keep every call of the run.</summary>
	public static HostingPage Page { get; private set; }

	/// <summary>
	/// Starts the platform service anew from its seed data (on the run's port), attaches the page to the engine
	/// (call after Host.Reset) and has PlatformCanvas get the launch data: from the page the first time, then
	/// the data it already holds. Returns the parsed launch data.
	/// </summary>
	public static RAPI Launch()
	{
		if (Server == null)
		{
			m_port = FreePort();
			Page = new HostingPage(new LaunchSettings
			{
				PlayerGukey = PlayerGukey,
				PlayerAccessToken = AccessToken,
				Channel = "standin",
				PlatformUrl = "http://127.0.0.1:" + m_port,
				TelemetryUrl = "http://127.0.0.1:" + m_port,
				AssetPath = "file:///standin/assets",
				RequestId = "request-1",
				CurrentLocale = "en_US",
				AvailableLocales = new Dictionary<string, string> { { "en_US", "English" }, { "de_DE", "Deutsch" } },
				CurrentRegion = "local",
				AvailableRegions = new Dictionary<string, string> { { "local", "Local" }, { "eu", "Europe" } },
				GameServerHost = "127.0.0.1",
				GameServerPort = 9899,
				ChatEnabled = true,
				ChatHost = "127.0.0.1",
				ChatResource = "chat.local",
				ChatUsername = PlayerGukey,
				ChatPassword = "chat-secret",
				InviteFriendsEnabled = true,
				PaywallEnabled = true
			});
		}
		else if (Server.Url != null)
		{
			Server.Stop();
		}

		Server = new PlatformServer();
		Server.Start(m_port);
		Page.Attach();

		// The canvas calls every listener it was ever given again at each Initialize (the loading screen's of an
		// earlier test among them): once it holds the launch data, the data is taken from it.
		if (PlatformCanvas.Instance.Initialized)
		{
			return PlatformCanvas.Instance.RAPI;
		}
		RAPI launchData = null;
		PlatformCanvas.Instance.Initialize((p_success, p_rapi) => launchData = p_rapi);
		return launchData;
	}

	private static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
