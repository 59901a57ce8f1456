using Branevia.Integration.Rumble;
using com.branevia.platform;
using UnityEngine;
using WebPage;
using Xunit;

/// <summary>
/// Options: language, region and chat settings, controls and key bindings, graphics, display and
/// audio. The screens are the menu's (MenuSession), driven by the clicks the toolkit sends them; the results are in
/// the server-side persistent prefs (game server stand-in), the PlayerPrefs, the engine's display and the page.
/// </summary>
public class OptionsJobsTests
{
	#region Language, region and chat

	[Fact]
	public void SettingsSwitchTheLanguageAndTheChatAndAnotherRegionReloadsThePageThere()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			PageReloaded();
			try
			{
				SettingsView l_view = l_session.View<SettingsView>(BallisticUI.ViewPath.SettingsView);
				ScrollablePanel l_languages = MenuSession.Field<ScrollablePanel>(l_view, "m_languagePanel");
				ScrollablePanel l_regions = MenuSession.Field<ScrollablePanel>(l_view, "m_regionSelectionPanel");
				BuyProcessingModal l_processing = l_session.View<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal);
				int l_reloads = PageCalls("refreshBrowser");
				Open(l_session, l_view);
				string l_chatBefore = l_session.ServerPrefs()[SettingsController.INGAME_CHAT_ENABLED];

				// Chat: a click flips the in-game chat setting kept in the server prefs.
				Player.Click(l_view, "m_ingameChatButton");
				Assert.Equal(l_chatBefore == "1" ? "0" : "1", l_session.ServerPrefs()[SettingsController.INGAME_CHAT_ENABLED]);

				// Closed on the page's region: the server keeps it as the preferred one, the page stays and no modal is
				// left; closed again, there is nothing to change.
				Player.Click(l_view, "close");
				Assert.True(Host.StepUntil(() => !RegionController.IsChangingRegion, 30));
				Assert.Equal("local", l_session.ServerProfile.getString("p"));
				Host.Step(2);
				Assert.False(l_processing.IsVisible);
				Open(l_session, l_view);
				Player.Click(l_view, "close");
				Host.Step(2);
				Assert.Equal(1, l_session.PlatformRequestCount(PlatformManager.Action.ChangeRegion));
				Assert.Equal(l_reloads, PageCalls("refreshBrowser"));

				// Region: the next entry, Europe, is not the page's: on close the server takes it as the preferred region
				// and the page is reloaded there.
				Open(l_session, l_view);
				Player.Click(l_regions, "m_rightButton");
				Player.Click(l_view, "close");
				Assert.True(Host.StepUntil(() => PageCalls("refreshBrowser") == l_reloads + 1, 30));
				Assert.Equal(new[] { "eu" }, LastPageCall("refreshBrowser").Arguments);
				Assert.Equal("eu", l_session.ServerProfile.getString("p"));

				l_errors.AssertNone();

				// Language: the picker's next entry is the language shown; closing the screen tells the page. (The page
				// offers German, whose file the game does not ship: its load, in the next frames, logs that it is missing.)
				Open(l_session, l_view);
				Player.Click(l_languages, "m_rightButton");
				Assert.Equal("de_DE", NGUILocalization.instance.currentLanguage);
				Player.Click(l_view, "close");
				Assert.Equal(new[] { "de_DE" }, LastPageCall("RAPI.setLocale").Arguments);
				Assert.Equal("de_DE", PlatformCanvas.Instance.RAPI.Localization.CurrentLocale);
			}
			finally
			{
				PlatformCanvas.Instance.UpdateLocale("en_US");
				PageReloaded();
			}
		}
	}

	#endregion

	#region Controls and key bindings

	[Fact]
	public void AKeyBindingButtonBindsTheNextKeyReleasedAndTheControlsAreSavedInTheServerPrefs()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			ControlsView l_view = OpenControls(l_session);
			Assert.Equal("Reload", Label(l_view, "key_reload/label"));

			Rebind(l_view, "key_jump", KeyCode.B);
			Rebind(l_view, "key_reload", KeyCode.H);

			Assert.Equal(KeyCode.B, OptionControls.GetKeyCode(KeyType.Jump));
			Assert.Equal(KeyCode.H, OptionControls.GetKeyCode(KeyType.Reload));
			Assert.Equal("B", l_view.keyBinding_jump.text);
			Assert.Equal("H", l_view.keyBinding_reload.text);
			Assert.False(l_view.KeyBindingPopupCtl.gameObject.activeSelf);
			OptionControls l_saved = SavedControls(l_session);
			Assert.Equal(KeyCode.B, l_saved[KeyType.Jump]);
			Assert.Equal(KeyCode.H, l_saved[KeyType.Reload]);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AKeyBoundElsewhereMovesOnlyOnConfirmAndDefaultKeysPutEveryKeyBack()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			ControlsView l_view = OpenControls(l_session);
			DefaultKeysModal l_defaults = l_session.View<DefaultKeysModal>(BallisticModal.ModalPath.DefaultKeysModal);
			Player.Click(l_view.DefaultKeysButton.transform);
			Player.Click(l_defaults, "m_confirmButton");
			Assert.False(l_defaults.IsVisible);
			Assert.Equal(KeyCode.W, SavedControls(l_session)[KeyType.Forward]);

			// W moves Forward: the popup shows the conflict, naming the key, and waits; the confirmation takes W from
			// Forward and closes the popup.
			Transform l_popup = l_view.KeyBindingPopupCtl.transform;
			Rebind(l_view, "key_jump", KeyCode.W);
			Assert.True(l_popup.Find("conflict").gameObject.activeInHierarchy);
			Assert.Equal("W", l_view.KeyBindingPopupCtl.ConflictingKey.text);
			Assert.Equal(KeyCode.Space, OptionControls.GetKeyCode(KeyType.Jump));
			Player.Click(l_popup, "conflict/confirm");
			Assert.Equal(KeyCode.W, OptionControls.GetKeyCode(KeyType.Jump));
			Assert.Equal(KeyCode.None, SavedControls(l_session)[KeyType.Forward]);
			Assert.Equal(NGUILocalization.Localize("key_none"), l_view.keyBinding_fwd.text);
			Assert.False(l_popup.gameObject.activeSelf);

			// The key already bound to the action itself is no conflict.
			Rebind(l_view, "key_jump", KeyCode.W);
			Assert.Equal(KeyCode.W, OptionControls.GetKeyCode(KeyType.Jump));
			Assert.False(l_popup.gameObject.activeSelf);

			// Default keys: every action gets its key again, and the options theirs.
			Player.Click(l_view.DefaultKeysButton.transform);
			Player.Click(l_defaults, "m_confirmButton");
			OptionControls l_saved = SavedControls(l_session);
			Assert.Equal(KeyCode.W, l_saved[KeyType.Forward]);
			Assert.Equal(KeyCode.Space, l_saved[KeyType.Jump]);
			Assert.Equal("W", l_view.keyBinding_fwd.text);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void SensitivityInvertAndToggleOptionsAreSavedInTheServerPrefs()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		{
			ControlsView l_view = OpenControls(l_session);
			bool l_inverted = OptionControls.currentControls.invertMouse;
			bool l_toggleAim = OptionControls.currentControls.toggleAim;
			bool l_toggleCrouch = OptionControls.currentControls.toggleCrouch;

			// The slider is kept at once and saved when the screen closes; 0 is raised to the least sensitivity.
			l_view.SensitivitySlider.sliderValue = 0.5f;
			Assert.Equal("0.50", l_view.SensitivityNumber.text);
			l_view.SensitivitySlider.sliderValue = 0f;
			Assert.Equal(0.01f, l_view.SensitivitySlider.sliderValue);
			Player.Click(l_view, "close");
			Assert.Equal(0.01f, SavedControls(l_session).mouseSensitivity, 3);

			// The buttons step by 0.05 and save at once; each switch flips its option and saves it.
			OpenControls(l_session);
			Player.Click(l_view.MoreSensitivityButton.transform);
			Player.Click(l_view.InvertMouseButton.transform);
			Player.Click(l_view.keyBinding_toggle_aim.transform);
			Player.Click(l_view.keyBinding_toggle_crouch.transform);
			OptionControls l_saved = SavedControls(l_session);
			Assert.Equal(0.06f, l_saved.mouseSensitivity, 3);
			Assert.Equal("0.06", l_view.SensitivityNumber.text);
			Assert.Equal(!l_inverted, l_saved.invertMouse);
			Assert.Equal(!l_toggleAim, l_saved.toggleAim);
			Assert.Equal(!l_toggleCrouch, l_saved.toggleCrouch);
		}
	}

	#endregion

	#region Graphics, display and audio

	[Fact]
	public void GraphicsQualityAndSwitchesAreKeptInPlayerPrefsAndTheQualityReachesTheScene()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			GameObject l_highOnly = new GameObject("high_only");
			l_highOnly.SetActive(false);
			l_highOnly.AddComponent<QualityDependentObject>().EnableForHigh = true;
			l_highOnly.SetActive(true);
			GraphicsView l_view = l_session.View<GraphicsView>(BallisticUI.ViewPath.GraphicsView);
			Open(l_session, l_view);
			Assert.Equal(OptionPresetLevel.Medium, OptionController.CurrentQualityLevel);
			Assert.False(l_highOnly.activeSelf);

			Player.Click(MenuSession.Field<ScrollablePanel>(l_view, "m_qualityPanel"), "m_rightButton");
			Player.Click(l_view.VsyncButton.transform);
			Player.Click(l_view.AntiAliasingButton.transform);
			Player.Click(l_view.MotionBlurButton.transform);

			Assert.Equal(OptionPresetLevel.High, OptionController.CurrentQualityLevel);
			Assert.True(l_highOnly.activeSelf);
			Assert.Equal((int)OptionPresetLevel.High, PlayerPrefs.GetInt(OptionController.GetOptionQualityKey()));
			Assert.Equal(1, PlayerPrefs.GetInt(OptionController.GetOptionVsyncKey()));
			Assert.Equal(1, PlayerPrefs.GetInt(OptionController.GetOptionAAKey()));
			Assert.Equal(1, PlayerPrefs.GetInt(OptionController.GetOptionMotionBlurKey()));

			// A second click switches an option off again.
			Player.Click(l_view.VsyncButton.transform);
			Assert.False(OptionController.VSync);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void ANewResolutionIsKeptForThisDeviceInTheServerPrefsOrRevertedByTheModalOrItsCountdown()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			GraphicsView l_view = l_session.View<GraphicsView>(BallisticUI.ViewPath.GraphicsView);
			DisplaySettingsModal l_modal = l_session.View<DisplaySettingsModal>(BallisticModal.ModalPath.DisplaySettingsModal);
			ScrollablePanel l_resolutions = MenuSession.Field<ScrollablePanel>(l_view, "m_resolutionPanel");
			UIButtonMultiTarget l_apply = MenuSession.Field<UIButtonMultiTarget>(l_view, "m_applyResolutionButton");
			Open(l_session, l_view);
			Resolution[] l_modes = Screen.resolutions;
			Assert.False(l_apply.isEnabled);

			// One mode down from the one in use, applied: full screen at that size, and the modal asks to keep it.
			Player.Click(l_resolutions, "m_leftButton");
			Resolution l_chosen = l_modes[l_resolutions.GetCurrentOffset()];
			Player.Click(l_apply.transform);
			Assert.True(l_modal.IsVisible);
			Assert.True(Screen.fullScreen);
			Assert.Equal(l_chosen.width, Screen.width);
			Assert.Equal(l_chosen.height, Screen.height);

			// Kept: stored for this device in the server prefs, and now the list's current mode; the modal closes.
			Player.Click(l_modal, "keep");
			FullScreenComponent l_stored = LitJson.JsonMapper.ToObject<FullScreenComponent>(l_session.ServerPrefs()[UtilityBarController.CURRENT_RESOLUTION]);
			Resolution l_kept = l_stored.Map[SystemInfo.deviceUniqueIdentifier];
			Assert.Equal(l_chosen.width, l_kept.width);
			Assert.Equal(l_chosen.height, l_kept.height);
			Assert.False(l_apply.isEnabled);
			Assert.False(l_modal.IsVisible);

			// Another mode, reverted by the modal's button: back to the kept one.
			Player.Click(l_resolutions, "m_leftButton");
			Player.Click(l_apply.transform);
			Assert.NotEqual(l_chosen.width, Screen.width);
			Player.Click(l_modal, "revert");
			Assert.Equal(l_chosen.width, Screen.width);
			Assert.False(l_modal.IsVisible);

			// And reverted when the countdown runs out unanswered; the modal closes.
			Player.Click(l_apply.transform);
			Assert.NotEqual(l_chosen.width, Screen.width);
			Host.Step(22, 1f);
			Assert.Equal(l_chosen.width, Screen.width);
			Assert.False(l_modal.IsVisible);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void TheUtilityBarMutesTheSoundAndItsButtonOrKeyTogglesFullScreenAtTheSavedResolution()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			UtilityBarView l_bar = l_session.View<UtilityBarView>(BallisticUI.ViewPath.UtilityBar);

			// Sound: muted, kept in PlayerPrefs; a second click gives the sound back.
			Player.Click(l_bar.SoundButton.transform);
			Assert.True(OptionController.Mute);
			Assert.Equal(0f, AudioListener.volume);
			Assert.Equal(1, PlayerPrefs.GetInt(OptionController.GetMuteKey()));
			Player.Click(l_bar.SoundButton.transform);
			Assert.False(OptionController.Mute);
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal(0, PlayerPrefs.GetInt(OptionController.GetMuteKey()));

			// Full screen: the button goes full screen at the resolution saved for this device.
			Resolution l_saved = QCApplication.Instance.UI.UtilityBar.GetSavedResolution();
			Player.Click(l_bar.FullscreenButton.transform);
			Assert.True(Screen.fullScreen);
			Assert.Equal(l_saved.width, Screen.width);
			Assert.Equal(l_saved.height, Screen.height);
			Assert.True(l_bar.FullscreenButton.IsToggleActive);

			// The full-screen key (P) goes back to the window, through the same button.
			Host.PressKey(OptionControls.GetKeyCode(KeyType.ToggleFullscreen));
			Host.Step();
			Host.ReleaseKey(OptionControls.GetKeyCode(KeyType.ToggleFullscreen));
			Host.Step();
			Assert.False(Screen.fullScreen);
			Assert.False(l_bar.FullscreenButton.IsToggleActive);
			l_errors.AssertNone();
		}
	}

	#endregion

	#region Helpers

	/// <summary>The player opens the options screen with its utility bar button (the screen shows from the next frame).</summary>
	private static void Open(MenuSession p_session, BallisticScreen p_screen)
	{
		Player.Click(p_session.View<UtilityBarView>(BallisticUI.ViewPath.UtilityBar), p_screen.name + "_button");
		Host.Step();
	}

	private static ControlsView OpenControls(MenuSession p_session)
	{
		ControlsView l_view = p_session.View<ControlsView>(BallisticUI.ViewPath.KeyBindingsView);
		Open(p_session, l_view);
		return l_view;
	}

	/// <summary>
	/// The player clicks the action's key binding button (the popup comes in, its animation ends at once) and presses and
	/// releases the key.
	/// </summary>
	private static void Rebind(ControlsView p_view, string p_button, KeyCode p_key)
	{
		Player.Click(p_view, p_button);
		Assert.True(p_view.KeyBindingPopupCtl.gameObject.activeInHierarchy);
		Host.PressKey(p_key);
		Host.Step();
		Host.ReleaseKey(p_key);
		Host.Step();
	}

	private static string Label(Component p_owner, string p_path)
	{
		return p_owner.transform.Find(p_path).GetComponent<UILabel>().text;
	}

	/// <summary>The controls kept in the server prefs ("OptionControls": the binary-serialized options, base64).</summary>
	private static OptionControls SavedControls(MenuSession p_session)
	{
		byte[] l_data = System.Convert.FromBase64String(p_session.ServerPrefs()["OptionControls"]);
#pragma warning disable SYSLIB0011
		return (OptionControls)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(new System.IO.MemoryStream(l_data));
#pragma warning restore SYSLIB0011
	}

	/// <summary>
	/// What reloading the page does to a region change that redirected it: the new web player has none in progress
	/// (RegionController keeps it in statics for the page's life, which here is the test run's).
	/// </summary>
	private static void PageReloaded()
	{
		typeof(RegionController).GetProperty("IsChangingRegion").SetValue(null, false);
		typeof(RegionController).GetProperty("RequireBrowserRefresh").SetValue(null, false);
	}

	/// <summary>How many times the page was called with the function in the run.</summary>
	private static int PageCalls(string p_function)
	{
		return PlatformLaunch.Page.Calls.FindAll(p_call => p_call.Function == p_function).Count;
	}

	/// <summary>The page's last call of the function, null when none.</summary>
	private static PageCall LastPageCall(string p_function)
	{
		return PlatformLaunch.Page.Calls.FindLast(p_call => p_call.Function == p_function);
	}

	#endregion
}
