/*
 * Each test starts from Host.Reset, places the components it needs at a scene path, drives them
 * with SendMessage or direct calls, and then steps frames with Host.Step so that colors and tweens
 * can settle before the asserts run. Clicks are observed through OnClickEvent handlers that record
 * into a local list or counter.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The project's NGUI buttons as the toolkit drives them (OnHover, OnPress, OnClick sent to their object): toggle
/// state, toggle groups, disabling, colors, and the on/off switch.
/// </summary>
public class UIButtonTests
{
	[Fact]
	public void AToggleButtonFlipsOnEachClickBeforeItsClickEvent()
	{
		Host.Reset();
		UIButtonMultiTarget button = Host.Place<UIButtonMultiTarget>("UI Root/ready");
		button.isToggle = true;
		// With no group, each click only flips this button. The handler reads IsToggleActive as
		// the event fires and sees true, then false, so the flip happens before the event.
		button.toggleGroup = null;
		List<bool> statesSeen = new List<bool>();
		button.OnClickEvent += p_button => statesSeen.Add(p_button.IsToggleActive);

		button.SendMessage("OnClick");
		button.SendMessage("OnClick");

		Assert.Equal(new[] { true, false }, statesSeen);
		Assert.False(button.IsToggleActive);
	}

	[Fact]
	public void OneToggleOfAGroupIsOnAndClickingItAgainIsIgnored()
	{
		Host.Reset();
		Transform tabs = new GameObject("tabs").transform;
		UIButtonColorMultiTarget[] buttons = new UIButtonColorMultiTarget[3];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = Host.Place<UIButtonColorMultiTarget>("tabs/tab" + i);
			buttons[i].isToggle = true;
			// All three tabs share the tabs transform as their group, so making one active turns
			// the others off.
			buttons[i].toggleGroup = tabs;
		}
		int clicks = 0;
		buttons[1].OnClickEvent += p_button => clicks++;

		buttons[0].ActiveToggle();
		buttons[1].SendMessage("OnClick");
		// The second click on the tab that is already active raises no event, so clicks stays at
		// 1.
		buttons[1].SendMessage("OnClick");

		Assert.Equal(1, clicks);
		Assert.Equal(new[] { false, true, false }, new[] { buttons[0].IsToggleActive, buttons[1].IsToggleActive, buttons[2].IsToggleActive });
	}

	[Fact]
	public void ADisabledButtonIgnoresInputAndShowsItsDisabledColor()
	{
		Host.Reset();
		UIButtonMultiTarget button = Host.Place<UIButtonMultiTarget>("UI Root/next");
		UISprite background = button.gameObject.AddComponent<UISprite>();
		background.color = Color.white;
		int clicks = 0;
		button.OnClickEvent += p_button => clicks++;

		button.OnPress(true);
		// Ten frames let the background reach the pressed color before it is checked.
		Host.Step(10);
		Assert.True(background.color == button.pressed);
		button.OnPress(false);
		// From here on, isEnabled is false, and the click and hover that follow neither raise an
		// event nor change the disabled color.
		button.DisableButton(true);
		button.SendMessage("OnClick");
		button.SendMessage("OnHover", true);
		Host.Step(10);

		Assert.False(button.isEnabled);
		Assert.Equal(0, clicks);
		Assert.True(background.color == button.disabledColor);

		// Turning the button back on through the property restores both input and the original
		// white color.
		button.isEnabled = true;
		button.SendMessage("OnClick");
		Host.Step(10);
		Assert.Equal(1, clicks);
		Assert.True(background.color == Color.white);
	}

	[Fact]
	public void TheDefaultIndexComponentSelectsItsButtonAndRemembersTheOneClicked()
	{
		Host.Reset();
		GameObject tabs = new GameObject("tabs");
		// The object is kept inactive while its buttons are added, so activating it is what
		// selects tab 1.
		tabs.SetActive(false);
		DefaultIndexComponent index = tabs.AddComponent<DefaultIndexComponent>();
		index.ListOfButtons = new List<UIButtonColorMultiTarget>();
		index.Index = 1;
		index.RemembersLastSelection = true;
		for (int i = 0; i < 3; i++)
		{
			UIButtonColorMultiTarget button = new GameObject("tab" + i).AddComponent<UIButtonColorMultiTarget>();
			button.transform.parent = tabs.transform;
			button.isToggle = true;
			button.toggleGroup = tabs.transform;
			index.ListOfButtons.Add(button);
		}

		tabs.SetActive(true);
		Assert.True(index.ListOfButtons[1].IsToggleActive);
		index.ListOfButtons[2].SendMessage("OnClick");
		// By the time tabs is deactivated, Index holds 2, the tab that was clicked.
		tabs.SetActive(false);

		Assert.Equal(2, index.Index);
		Assert.False(index.ListOfButtons[1].IsToggleActive);
	}

	[Fact]
	public void TheOnOffSwitchPlaysItsTweensToOffAndBack()
	{
		Host.Reset();
		UIOnOffButton onOff = Host.Place<UIOnOffButton>("UI Root/vsync");
		TweenPosition knob = Host.Place<TweenPosition>("UI Root/vsync/knob");
		knob.from = Vector3.zero;
		knob.to = new Vector3(40f, 0f, 0f);
		knob.duration = 0.1f;
		// The tween is disabled so the knob moves only when the switch plays it.
		knob.enabled = false;
		onOff.tweenTarget = knob.gameObject;

		// Playing to true moves the knob from (0,0,0) to (40,0,0).
		onOff.PlayFromOutside(true);
		Host.Step(10);
		Assert.Equal(knob.to, knob.transform.localPosition);

		// A click plays the tween back and returns the knob to from.
		onOff.SendMessage("OnClick");
		Host.Step(10);
		Assert.Equal(knob.from, knob.transform.localPosition);
	}
}
