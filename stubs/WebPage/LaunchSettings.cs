// Stand-in for the hosting web page: the launch settings the host fills (who plays, and the addresses of the other
// stand-ins), which the page hands the game as its launch data.
using System.Collections.Generic;

namespace WebPage
{
	/// <summary>
	/// The launch data the page hands the game on requestRumbleUser. Each value goes under the key the game
	/// reads; the keys the game reads but no job uses (game gukey, paywall host, country, sample bracket, server
	/// group, client URL, social app settings) go empty.
	/// </summary>
	public class LaunchSettings
	{
		/// <summary>The player's gukey (playerGukey): a player of the platform and game server stand-ins.</summary>
		public string PlayerGukey { get; set; } = "";

		/// <summary>The player's session token (playerAccessToken), as the platform stand-in knows it.</summary>
		public string PlayerAccessToken { get; set; } = "";

		/// <summary>The channel the page was opened from (channel).</summary>
		public string Channel { get; set; } = "";

		/// <summary>The platform web service's base address (platformUrl), e.g. the platform stand-in's Url.</summary>
		public string PlatformUrl { get; set; } = "";

		/// <summary>The telemetry service's base address (telemetryUrl).</summary>
		public string TelemetryUrl { get; set; } = "";

		/// <summary>
		/// Where the game's assets are (assetPath), a file:// URL. The game keeps it as CanvasAssetPath; the assets
		/// it loads come from the "assets" folder beside Application.dataPath (Host.DataPath).
		/// </summary>
		public string AssetPath { get; set; } = "";

		/// <summary>The page request's id (requestId), sent back with telemetry.</summary>
		public string RequestId { get; set; } = "";

		/// <summary>The language the game starts in (currentLocale), e.g. "en_US".</summary>
		public string CurrentLocale { get; set; } = "";

		/// <summary>The languages offered (availableLocales): locale name to display name.</summary>
		public Dictionary<string, string> AvailableLocales { get; set; } = new Dictionary<string, string>();

		/// <summary>The server region the page was opened for (currentRegion).</summary>
		public string CurrentRegion { get; set; } = "";

		/// <summary>The regions offered (availableRegions): region key to display name.</summary>
		public Dictionary<string, string> AvailableRegions { get; set; } = new Dictionary<string, string>();

		/// <summary>The game server's host (gameServerHost), as the game server stand-in is registered.</summary>
		public string GameServerHost { get; set; } = "";

		/// <summary>The game server's port (gameServerPort).</summary>
		public int GameServerPort { get; set; }

		/// <summary>Whether chat is on (chatEnabled).</summary>
		public bool ChatEnabled { get; set; }

		/// <summary>The chat server's host (chatHost).</summary>
		public string ChatHost { get; set; } = "";

		/// <summary>The chat server's address the game connects to (chatResource).</summary>
		public string ChatResource { get; set; } = "";

		/// <summary>The player's chat user name (chatUsername).</summary>
		public string ChatUsername { get; set; } = "";

		/// <summary>The player's chat password (chatPassword).</summary>
		public string ChatPassword { get; set; } = "";

		/// <summary>Feature flag inviteFriendsEnabled.</summary>
		public bool InviteFriendsEnabled { get; set; }

		/// <summary>Feature flag paywallEnabled (the page's paywall never credits anything).</summary>
		public bool PaywallEnabled { get; set; }

		/// <summary>Feature flag friends_v2_enabled: the second friends API instead of the first.</summary>
		public bool FriendsV2Enabled { get; set; }
	}
}
