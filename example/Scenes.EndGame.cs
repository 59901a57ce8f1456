// The host program's scenes: what the end-of-match screens of UIWork_endgame hold beyond the views' placeholders.
using System;
using AnimationOrTween;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

/// <summary>
/// The parts of the end-of-match screens that their scene holds beyond what Host.Place fills in: the card rewards'
/// cards, their path, tween template and hero pictures; the rewards' buttons to the hero's screens; the lockbox cards'
/// templates and places; the first match's end's continue and the post-match menu's quit. (The chats' text fields get
/// their labels with the chats.)
/// </summary>
public static partial class Scenes
{
	#region End of match screens
	/// <summary>Completes the end-of-match screens placed under the current UI root.</summary>
	private static void EndScreens()
	{
		CardRewards(Find<EndBoardRewardsView>(BallisticUI.ViewPath.EndBoardRewards));
		EndGameRewardsView l_rewards = Find<EndGameRewardsView>(BallisticUI.ViewPath.EndGameRewardsView);
		RewardsButton(l_rewards, "customize", "CustomizeButtonClick", BallisticUI.ViewPath.HeroOverviewView);
		RewardsButton(l_rewards, "arsenal", "CustomizeArsenalButtonClick", BallisticUI.ViewPath.ArsenalView);
		RewardsButton(l_rewards, "skills", "CustomizeSkillsButtonClick", BallisticUI.ViewPath.LoadoutsView);
		Lockboxes(Find<EndLockboxesView>(BallisticUI.ViewPath.EndLockboxesView));
		// The first match's end: its continue button tells it and takes it out. The post-match menu's quit button tells it.
		FinishFirstMatchView l_firstMatchEnd = Find<FinishFirstMatchView>(OnBoardingUI.ViewPath.FinishFirstMatchView);
		GameObject l_continue = NewButton(l_firstMatchEnd.transform, "continue");
		Message(l_continue.transform, l_firstMatchEnd, "Continue");
		CallOut(l_continue, l_firstMatchEnd);
		MenuMatchResultsView l_menu = Find<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults);
		Message(NewButton(l_menu.transform, "quit").transform, l_menu, "QuitMatch");
	}

	/// <summary>
	/// The card rewards screen: its sound, three cards (each on a panel, reporting to the screen, its class icon with
	/// a material, its call-in and call-out playing its animation, its level-up animation telling it when it ends) on
	/// their way through five midway points, the card tween template calling back TweenFinished, a
	/// picture named after each hero class, the click to continue hidden.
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
	}

	/// <summary>
	/// A button of the rewards that tells the rewards (p_click) and brings the hero's screen at p_screen in, the rewards
	/// out.
	/// </summary>
	private static void RewardsButton(EndGameRewardsView p_rewards, string p_name, string p_click, string p_screen)
	{
		GameObject l_button = Child(p_rewards.transform, p_name).gameObject;
		Message(l_button.AddComponent<UIButtonMultiTarget>(), p_rewards, p_click);
		Play(l_button, Find<BallisticScreen>(p_screen).animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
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
