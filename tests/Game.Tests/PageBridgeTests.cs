/*
 * Covers the page bridge: launch data parsed into PlatformCanvas, browser data from the page's
 * navigator, and the game's outgoing page calls, plus the canvas helper that gives up when no
 * answer comes. Each test starts from Host.Reset, and most then call PlatformLaunch.Launch, which
 * attaches the page. Page answers reach the game only as the engine steps, so tests step until a
 * listener has fired. Page.Calls spans the whole run, so a test reads only the calls made after
 * its own starting count.
 */
using System.Collections.Generic;
using System.Linq;
using Branevia.Integration.Rumble;
using Branevia.Integration.Rumble.Data;
using Branevia.Unity.Web.Browser;
using com.branevia.platform;
using UnityEngine;
using WebPage;
using Xunit;

/// <summary>
/// The page bridge and the boot's launch data: the game's calls to the hosting page stand-in and the page's answers
/// sent back into named GameObjects.
/// </summary>
public class PageBridgeTests
{
	[Fact]
	public void LaunchDataFromThePageIsParsedIntoTheCanvas()
	{
		Host.Reset();

		// On the first run this asks the page; later it returns the data the canvas already holds,
		// and Assert.Same checks the canvas keeps that very object.
		RAPI launchData = PlatformLaunch.Launch();

		Assert.True(PlatformCanvas.Instance.Initialized);
		Assert.Same(launchData, PlatformCanvas.Instance.RAPI);
		// The canvas asks the page to answer into the GameObject "CanvasHelper" by its method
		// SetRAPIData.
		Assert.Contains(PlatformLaunch.Page.Calls, c => c.Function == "requestRumbleUser" && c.Arguments.SequenceEqual(new[] { "CanvasHelper", "SetRAPIData" }));
		Assert.Equal(PlatformLaunch.PlayerGukey, launchData.Player.PlayerGukey);
		Assert.Equal(PlatformLaunch.AccessToken, launchData.Player.PlayerAccessToken);
		Assert.Equal(PlatformLaunch.Server.Url, launchData.General.PlatformUrl);
		Assert.Equal(PlatformLaunch.Server.Url, launchData.General.TelemetryUrl);
		Assert.Equal("127.0.0.1", launchData.GameServer.GameServerHost);
		Assert.Equal(9899, launchData.GameServer.GameServerPort);
		Assert.Equal("en_US", launchData.Localization.CurrentLocale);
		Assert.Equal("Local", launchData.Localization.AvailableRegions["local"]);
		Assert.True(launchData.Chat.ChatEnabled);
		Assert.Equal("chat.local", launchData.Chat.ChatResource);
		Assert.True(launchData.FeatureFlags.PaywallEnabled);
		Assert.False(launchData.FeatureFlags.FriendsV2Enabled);
	}

	[Fact]
	public void BrowserDataComesFromThePagesNavigator()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		BrowserInformation received = null;

		BrowserInformation.Initialize().onBrowserDataReceived += p_info => received = p_info;

		// The page's answer arrives only after frames are stepped, so the listener is polled
		// across steps.
		Assert.True(Host.StepUntil(() => received != null, 60));
		Assert.Equal("StandInPage", received.BrowserName);
		Assert.Equal("1.0", received.FullVersion);
		Assert.Equal(1, received.MajorVersion);
	}

	[Fact]
	public void RedirectsSessionStartInvitesLocaleAndWindowsGoToThePage()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		// Calls holds every call of the run, so skipping this count keeps only the calls this test
		// makes.
		int before = PlatformLaunch.Page.Calls.Count;

		PlatformManager.Instance.RedirectToRegion("eu");
		PlatformManager.Instance.InitializeCanvas(true);
		PlatformManager.Instance.OpenInviteFriends();
		PlatformCanvas.Instance.UpdateLocale("en_US");
		BrowserWrapper.OpenWindow("https://support.invalid/ask?topic='ban'", BrowserWrapper.WindowTarget.Blank);

		List<PageCall> calls = PlatformLaunch.Page.Calls.Skip(before).ToList();
		// The order matches the five calls above; the invite call's arguments go unchecked.
		Assert.Equal(new[] { "refreshBrowser", "gameSessionStarted", "RG.social.openInviteFriends", "RAPI.setLocale", "window.open" }, calls.Select(c => c.Function));
		Assert.Equal(new[] { "eu" }, calls[0].Arguments);
		Assert.Equal(new[] { "true" }, calls[1].Arguments);
		Assert.Equal(new[] { "en_US" }, calls[3].Arguments);
		// The URL, quotes included, is passed as given, and the Blank target becomes "_blank".
		Assert.Equal(new[] { "https://support.invalid/ask?topic='ban'", "_blank" }, calls[4].Arguments);
	}

	[Fact]
	public void WithoutAnAnswerFromThePageTheCanvasHelperGivesUpAfterASecond()
	{
		Host.Reset();
		bool answered = false;
		string launchData = "none yet";
		// Named "CanvasHelper" because that is the object the page's answer is sent into.
		PlatformCanvasHelper helper = new GameObject("CanvasHelper").AddComponent<PlatformCanvasHelper>();

		helper.RetrieveData(p_data => { answered = true; launchData = p_data; });
		// After 25 steps the helper is still waiting; within 30 more it gives up and calls back.
		Host.Step(25);

		Assert.False(answered);
		Assert.True(Host.StepUntil(() => answered, 30));
		// Giving up is reported as an answer with null data.
		Assert.Null(launchData);
		Host.Step();
		// Unity's overloaded == makes a destroyed component equal null, so this checks the helper
		// destroyed itself a step after giving up.
		Assert.True(helper == null);
	}
}
