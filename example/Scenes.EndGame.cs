// The host program's scenes: what the end-of-match screens of UIWork_endgame hold beyond the views' placeholders.
using System;
using AnimationOrTween;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

/// <summary>
/// The parts of the end-of-match screens that their scene holds beyond what Host.Place fills in: the card rewards'
/// cards, their path, tween template, hero pictures and click to continue; the rewards' buttons to the hero's screens
/// and its heroes' buttons, the hero menu's way back to them; the lockbox cards' templates and places and the
/// lockboxes' continue; the tour popups' continue buttons; the post-match menu's next match, shop and quit. (The chats'
/// text fields get their labels with the chats.)
/// </summary>
public static partial class Scenes
{
	#region End of match screens
	/// <summary>Completes the end-of-match screens placed under the current UI root.</summary>
	private static void EndScreens()
	{
		CardRewards(Find<EndBoardRewardsView>(BallisticUI.ViewPath.EndBoardRewards));
		EndGameRewardsView l_rewards = Find<EndGameRewardsView>(BallisticUI.ViewPath.EndGameRewardsView);
		RewardsButton(l_rewards, "customize", "CustomizeButtonClick", null);
		RewardsButton(l_rewards, "arsenal", "CustomizeArsenalButtonClick", BallisticUI.ViewPath.ArsenalView);
		RewardsButton(l_rewards, "skills", "CustomizeSkillsButtonClick", BallisticUI.ViewPath.LoadoutsView);
		// The heroes' buttons (the unlocked one of an owned hero, the locked one of another) tell their hero's button.
		foreach (SoldierButton l_soldier in l_rewards.GetComponentsInChildren<SoldierButton>(true))
		{
			Message(l_soldier.Unlocked, l_soldier, "HandleClick");
			Message(l_soldier.Locked.AddComponent<UIButtonMultiTarget>(), l_soldier, "HandleClick");
		}
		// Back from the hero's screens (the hero menu's back home) brings the rewards in again.
		CallIn(Find<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu).transform.Find("m_goBackToMain").gameObject, l_rewards);
		EndLockboxesView l_lockboxes = Find<EndLockboxesView>(BallisticUI.ViewPath.EndLockboxesView);
		Lockboxes(l_lockboxes);
		// The tour's popups (the first match's end, the lockboxes', the first class level-up's) and the lockboxes: each
		// one's continue button tells it and takes it out; the lockboxes' is saved hidden (it shows once the cards are
		// done).
		ContinueButton(Find<FinishFirstMatchView>(OnBoardingUI.ViewPath.FinishFirstMatchView));
		ContinueButton(Find<OnBoardingLockboxView>(OnBoardingUI.ViewPath.LockboxView));
		ContinueButton(Find<FirstClassLevelUpView>(OnBoardingUI.ViewPath.FirstClassLevelUpView));
		GameObject l_lockboxesContinue = ContinueButton(l_lockboxes);
		l_lockboxesContinue.SetActive(false);
		SetField(l_lockboxes, "m_finishedElements", new[] { l_lockboxesContinue });
		// The post-match menu's next match, shop and quit buttons tell it.
		MenuMatchResultsView l_menu = Find<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults);
		Message(NewButton(l_menu.transform, "play_again").transform, l_menu, "PlayAgain");
		Message(NewButton(l_menu.transform, "shop").transform, l_menu, "Shop");
		Message(NewButton(l_menu.transform, "quit").transform, l_menu, "QuitMatch");
	}

	/// <summary>A continue button of the screen that tells it (Continue) and takes it out.</summary>
	private static GameObject ContinueButton(BallisticScreen p_screen)
	{
		GameObject l_continue = NewButton(p_screen.transform, "continue");
		Message(l_continue.transform, p_screen, "Continue");
		return CallOut(l_continue, p_screen);
	}

	/// <summary>
	/// The card rewards screen: its sound, three cards (each on a panel, reporting to the screen, its class icon with
	/// a material, its call-in and call-out playing its animation, its level-up animation telling it when it ends) on
	/// their way through five midway points, the card tween template calling back TweenFinished, a
	/// picture named after each hero class, the click to continue hidden (its collider, taking clicks once the cards are
	/// done, tells the screen and takes it out).
	/// </summary>
	private static void CardRewards(EndBoardRewardsView p_view)
	{
		p_view.gameObject.AddComponent<AudioSource>();
		for (int i = 0; i < 3; i++)
		{
			string l_path = PathOf(p_view.transform) + "/cards/card" + i;
			Host.Place<UIPanel>(l_path);
			RewardCardComponent l_card = Host.Place<RewardCardComponent>(l_path);
			Reference(l_card, "m_view", p_view);
			Placeholder<Renderer>(l_card, "m_classIcon").sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			Animation l_animation = l_card.gameObject.AddComponent<Animation>();
			Play(Placeholder<Transform>(l_card, "m_callCardIn").gameObject, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
			Play(Placeholder<Transform>(l_card, "m_callCardOut").gameObject, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
			// The level-up animation (no art: it ends at once) tells the card at its end.
			Message(Placeholder<Transform>(l_card, "m_animateLevelUpCallIn"), l_card, "RewardsAnimationFinished");
			p_view.Cards.Add(l_card);
		}
		for (int i = 0; i < 5; i++)
		{
			p_view.MidWayPoints.Add(new Vector3(i * 100f, 0f, 0f));
		}
		p_view.EndWaypoint = new Vector3(1000f, 0f, 0f);
		p_view.DefaultTween.enabled = false;
		p_view.DefaultTween.duration = 0.25f;
		p_view.DefaultTween.eventReceiver = p_view.gameObject;
		p_view.DefaultTween.callWhenFinished = "TweenFinished";
		foreach (HeroClass l_hero in Enum.GetValues(typeof(HeroClass)))
		{
			if (l_hero != HeroClass.None)
			{
				p_view.HeroTextures.Add(new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = l_hero.ToString().ToLower() });
			}
		}
		p_view.ClickToContinue.SetActive(false);
		p_view.ClickToContinueCollider.enabled = false;
		Message(p_view.ClickToContinueCollider, p_view, "Continue");
		CallOut(p_view.ClickToContinueCollider.gameObject, p_view);
	}

	/// <summary>
	/// A button of the rewards that tells the rewards (p_click) and brings the hero's overview (its tabs) in with the
	/// hero menu (its way back) and the hero's screen at p_screen if any, the rewards out.
	/// </summary>
	private static void RewardsButton(EndGameRewardsView p_rewards, string p_name, string p_click, string p_screen)
	{
		GameObject l_button = Child(p_rewards.transform, p_name).gameObject;
		Message(l_button.AddComponent<UIButtonMultiTarget>(), p_rewards, p_click);
		CallIn(l_button, Find<BallisticScreen>(BallisticUI.ViewPath.HeroOverviewView), Find<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu));
		if (p_screen != null)
		{
			CallIn(l_button, Find<BallisticScreen>(p_screen));
		}
		Play(l_button, p_rewards.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>
	/// The lockbox screen: the card templates (one picture per lockbox type, counting 200 points a second, short
	/// pauses, a buy button telling the card, saved hidden: it shows once all cards are done) and the four places the
	/// cards stop at.
	/// </summary>
	private static void Lockboxes(EndLockboxesView p_view)
	{
		foreach (string l_template in new[] { "m_defaultCard", "m_eventCard" })
		{
			LockboxCardComponent l_card = Placeholder<LockboxCardComponent>(p_view, l_template);
			GameObject[] l_types = new GameObject[3];
			for (int i = 0; i < l_types.Length; i++)
			{
				l_types[i] = Child(l_card.transform, "type" + (i + 1)).gameObject;
			}
			SetField(l_card, "m_lockboxTypes", l_types);
			SetField(l_card, "m_scoreCountSpeed", 200f);
			SetField(l_card, "m_pauseBeforeNextCard", 0.2f);
			SetField(l_card, "m_timeToWaitForUnlockAnimation", 0.2f);
			GameObject l_buy = Child(l_card.transform, "buy").gameObject;
			Message(l_buy.AddComponent<UIButtonMultiTarget>(), l_card, "Buy");
			l_buy.SetActive(false);
			SetField(l_card, "m_finishedElements", new[] { l_buy });
			l_card.gameObject.SetActive(false);
		}
		SetField(p_view, "m_cardPositions", new[] { new Vector3(-200f, 0f, 0f), Vector3.zero, new Vector3(200f, 0f, 0f), new Vector3(400f, 0f, 0f) });
		SetField(p_view, "m_tweenTime", 0.25f);
	}
	#endregion
}
