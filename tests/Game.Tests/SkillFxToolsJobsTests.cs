// The tests of what runs in the match scene: the skill FSMs' actions, the combat and world effects, the developer tools.
using System;
using System.Collections.Generic;
using Ballistic.Signalling;
using Ballistic.Signals.Environment;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Electrotank.Electroserver5.Api;
using Xunit;

/// <summary>
/// What runs in the scene: the PlayMaker actions of the skill FSMs, the combat and world effects and the
/// developer tools. The skills and effects are those of the player's soldier in a match (LocalSoldier,
/// InMatch) and of the other players' soldiers (RemoteSoldier); an action's test builds a small FSM of its own.
/// </summary>
public class SkillFxToolsJobsTests
{
	#region PlayMaker skill actions
	[Fact]
	public void TakingEnemyFireWhileCrouchedLetsTheSkillFsmRaiseTheDamageReduction()
	{
		// The loadout's Sturdy (its FSM the map's): under enemy fire, crouching braces (a damage reduction bonus of 0.2,
		// kept while braced).
		using (InMatch l_match = InMatch.Play(p_server => p_server.NewPlayerItems.Find(p_item => p_item.getString("b") == "loadout-1").setIntegerArray("m", new[] { (int)HeroSkill.Sturdy })))
		{
			LocalCharacter l_me = LocalSoldier.Spawn(l_match).Character;
			OtherPlayer l_enemy;
			NetworkCharacter l_shooter = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
			OtherPlayer l_ally;
			NetworkCharacter l_mate = RemoteSoldier.Join(l_match, "ally", out l_ally);
			uint l_time = NetworkGameController.MatchTimestamp - 1000;
			// The shots pass a unit beside the player.
			Vector3 l_past = l_me.transform.position + new Vector3(1f, 1.5f, 0f);

			// Fire from a teammate does not count; standing under enemy fire does nothing.
			FireAt(l_ally, l_mate, ref l_time, l_past + new Vector3(0f, 0f, 20f), l_past);
			FireAt(l_enemy, l_shooter, ref l_time, l_past + new Vector3(0f, 0f, 20f), l_past);
			Assert.Equal(1f, l_me.Skills.GetDamageReduction());
			Assert.Equal("Idle", SkillFsmOf(Controller(l_me), HeroSkill.Sturdy).Fsm.ActiveStateName);

			// Crouched (the key held) under enemy fire: braced.
			Host.PressKey(KeyCode.LeftControl);
			Host.Step(2);
			FireAt(l_enemy, l_shooter, ref l_time, l_past + new Vector3(0f, 0f, 20f), l_past);
			Assert.Equal(1.2f, l_me.Skills.GetDamageReduction(), 4);
			Assert.Equal("Braced", SkillFsmOf(Controller(l_me), HeroSkill.Sturdy).Fsm.ActiveStateName);
			Host.ReleaseKey(KeyCode.LeftControl);

			// Leaving the state (the player's death, as its death handler tells the skills) takes the bonus away.
			l_me.Skills.FireEvent(SkillEnums.PlayerEvent.OnDie);
			Assert.Equal(1f, l_me.Skills.GetDamageReduction());
		}
	}

	[Fact]
	public void EachCheckOfASkillFsmSendsTheEventOfWhatItFinds()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			OtherPlayer l_enemy;
			NetworkCharacter l_other = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
			GameModeType l_mode = GameController.gameModeType;
			try
			{
				// Each check on a skill FSM of its own, run when the player reloads.
				Func<string> l_crouching = Checker(l_controller, HeroSkill.Sturdy, new CheckState { playerState = PlayerState.State.IsCrouching, isTrue = Yes(), isFalse = No() });
				FsmFloat l_health = new FsmFloat();
				Func<string> l_healthCheck = Checker(l_controller, HeroSkill.LastStand, new CheckHealth { variableToStore = l_health, threshold = 0.5f, tolerance = 0.05f, lessThan = new FsmEvent("LESS"), equal = new FsmEvent("EQUAL"), greaterThan = new FsmEvent("GREATER") });
				Func<string> l_local = Checker(l_controller, HeroSkill.Bloodlust, new CheckCharacterType { IsLocal = Yes(), IsNetworked = No() });
				Func<string> l_freeForAll = Checker(l_controller, HeroSkill.Stealth, new CheckFreeForAll { IsFFA = Yes(), IsNotFFA = No() });
				Func<string> l_pistolInHands = Checker(l_controller, HeroSkill.Camouflage, new CompareWithCurrentWeaponClass { categoryToCompare = WeaponCategory.Sidearm, eventOnEqual = Yes(), eventOnNotEqual = No() });
				Func<string> l_hasKamikaze = Checker(l_controller, HeroSkill.Kamikaze, new HasSkill { skill = HeroSkill.Kamikaze, isTrue = Yes(), isFalse = No() });
				Func<string> l_dead = Checker(l_controller, HeroSkill.SecondWind, new IsPlayerDead { isTrue = Yes(), isFalse = No() });
				Func<string> l_secondary = Checker(l_controller, HeroSkill.Scavenger, new IsUsingSecondaryWeapon { isTrue = Yes(), isFalse = No() });
				// The rifle in the hands, the loadout without Kamikaze, a fifth of the life left.
				l_me.energy = 0.2f;

				Assert.Equal("No", l_crouching());
				Assert.Equal("Less", l_healthCheck());
				Assert.Equal(0.2f, l_health.Value, 4);
				Assert.Equal("Yes", l_local());
				Assert.Equal("No", l_freeForAll());
				Assert.Equal("No", l_pistolInHands());
				Assert.Equal("No", l_hasKamikaze());
				Assert.Equal("No", l_dead());
				Assert.Equal("No", l_secondary());

				// The player draws the pistol, its secondary weapon.
				Press(KeyCode.Alpha2);
				Host.Step(15);
				l_me.state.SetState(PlayerState.State.IsCrouching, true);
				l_me.energy = 0.52f;
				GameController.gameModeType = GameModeType.FreeForAll;
				l_me.currentLoadout = Loadout(HeroSkill.Kamikaze);
				l_me.isDead = true;

				Assert.Equal("Yes", l_crouching());
				Assert.Equal("Equal", l_healthCheck());
				Assert.Equal("Yes", l_freeForAll());
				Assert.Equal("Yes", l_pistolInHands());
				Assert.Equal("Yes", l_hasKamikaze());
				Assert.Equal("Yes", l_dead());
				Assert.Equal("Yes", l_secondary());
				l_me.energy = 0.9f;
				Assert.Equal("Greater", l_healthCheck());

				// Another player's skills run on his soldier, a networked character.
				Assert.Equal("No", Checker(Controller(l_other), HeroSkill.Bloodlust, new CheckCharacterType { IsLocal = Yes(), IsNetworked = No() })());
			}
			finally
			{
				GameController.gameModeType = l_mode;
			}
		}
	}

	[Fact]
	public void StateListChecksAndBoolFlagsStoreTheirAnswerAndBranch()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			PlayerState.State[] l_stances = { PlayerState.State.IsCrouching, PlayerState.State.IsAiming };
			// On a reload: all the stances hold, or none, or some.
			FsmBool l_all = new FsmBool();
			FsmBool l_none = new FsmBool();
			PlayMakerFSM l_stance = SkillFsm(l_controller, HeroSkill.Sturdy, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("All", new CheckMultipleStates { states = l_stances, sendEvent = new FsmEvent("ALL"), storeResult = l_all });
				p_fsm.AddState("None", new CheckMultipleStatesNone { states = l_stances, sendEvent = new FsmEvent("NONE"), storeResult = l_none });
				p_fsm.AddState("Braced");
				p_fsm.AddState("Relaxed");
				p_fsm.AddState("Mixed");
				p_fsm.AddTransition("All", "ALL", "Braced");
				p_fsm.AddTransition("All", "FINISHED", "None");
				p_fsm.AddTransition("None", "NONE", "Relaxed");
				p_fsm.AddTransition("None", "FINISHED", "Mixed");
				p_fsm.AddGlobalTransition("OnReload", "All");
			});
			// On a reload: any of the stances holds.
			PlayMakerFSM l_any = SkillFsm(l_controller, HeroSkill.Stealth, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("Any", new CheckMultipleStates { states = l_stances, anyState = true, sendEvent = new FsmEvent("ANY"), storeResult = new FsmBool() });
				p_fsm.AddState("Some");
				p_fsm.AddTransition("Any", "ANY", "Some");
				p_fsm.AddTransition("Any", "FINISHED", "Idle");
				p_fsm.AddGlobalTransition("OnReload", "Any");
			});
			// On each shot: a flag flips and is tested.
			FsmBool l_flag = new FsmBool();
			PlayMakerFSM l_toggle = SkillFsm(l_controller, HeroSkill.Bloodlust, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("Flip", new BoolFlip { boolVariable = l_flag });
				p_fsm.AddState("Test", new BoolTest { boolVariable = l_flag, isTrue = new FsmEvent("ON"), isFalse = new FsmEvent("OFF") });
				p_fsm.AddState("On");
				p_fsm.AddState("Off");
				p_fsm.AddTransition("Flip", "FINISHED", "Test");
				p_fsm.AddTransition("Test", "ON", "On");
				p_fsm.AddTransition("Test", "OFF", "Off");
				p_fsm.AddGlobalTransition("OnShotFired", "Flip");
			});

			l_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			Assert.Equal("Relaxed", l_stance.Fsm.ActiveStateName);
			Assert.False(l_all.Value);
			Assert.True(l_none.Value);
			Assert.Equal("Idle", l_any.Fsm.ActiveStateName);

			l_me.state.SetState(PlayerState.State.IsCrouching, true);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			Assert.Equal("Mixed", l_stance.Fsm.ActiveStateName);
			Assert.False(l_none.Value);
			Assert.Equal("Some", l_any.Fsm.ActiveStateName);

			l_me.state.SetState(PlayerState.State.IsAiming, true);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			Assert.Equal("Braced", l_stance.Fsm.ActiveStateName);
			Assert.True(l_all.Value);

			l_controller.FireEvent(SkillEnums.PlayerEvent.OnShotFired);
			Assert.Equal("On", l_toggle.Fsm.ActiveStateName);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnShotFired);
			Assert.Equal("Off", l_toggle.Fsm.ActiveStateName);
			Assert.False(l_flag.Value);
		}
	}

	[Fact]
	public void ANearbyCheckerCountsThePlayersCloseToThePlayerUntilTheSkillRemovesIt()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			// An enemy 1 unit away, an ally 3 units away, another enemy 20 units away (their state packets place them).
			uint l_time = NetworkGameController.MatchTimestamp - 1000;
			Vector3 l_at = l_me.transform.position;
			foreach (KeyValuePair<string, Vector3> l_player in new[] { new KeyValuePair<string, Vector3>("enemy", new Vector3(0f, 0f, 1f)), new KeyValuePair<string, Vector3>("ally", new Vector3(3f, 0f, 0f)), new KeyValuePair<string, Vector3>("far enemy", new Vector3(20f, 0f, 0f)) })
			{
				OtherPlayer l_other;
				NetworkCharacter l_soldier = RemoteSoldier.Join(l_match, l_player.Key, out l_other);
				SendState(l_other, l_soldier, ref l_time, l_at + l_player.Value, false, Vector3.zero, Vector3.forward);
			}

			// The skill watches 5 units around the player while it lives.
			FsmInt l_near = new FsmInt();
			FsmFloat l_enemies = new FsmFloat();
			PlayMakerFSM l_skill = SkillFsm(l_controller, HeroSkill.FearlessAdvance, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("Register", new NearbyCheckerRegister { UseLocalCharacter = new FsmBool { Value = true }, CheckerOrigin = new FsmGameObject(), Distance = 5f, CheckEnemies = new FsmBool { Value = true }, CheckAllies = new FsmBool { Value = true }, Remove = new FsmBool() });
				p_fsm.AddState("Watch", new CheckerNearbyChecker { VariableToStore = l_near, EveryFrame = new FsmBool { Value = true } }, new GetNearbyPlayers { Enemy = true, variableToStore = l_enemies, EveryFrame = true });
				p_fsm.AddState("Unregister", new NearbyCheckerRegister { UseLocalCharacter = new FsmBool(), CheckerOrigin = new FsmGameObject(), Distance = 5f, CheckEnemies = new FsmBool(), CheckAllies = new FsmBool(), Remove = new FsmBool { Value = true } });
				p_fsm.AddTransition("Register", "FINISHED", "Watch");
				p_fsm.AddTransition("Unregister", "FINISHED", "Idle");
				p_fsm.AddTransition("Idle", "OnReload", "Watch");
				p_fsm.AddGlobalTransition("OnKill", "Register");
				p_fsm.AddGlobalTransition("OnDie", "Unregister");
			});
			Host.Step();

			l_controller.FireEvent(SkillEnums.PlayerEvent.OnKill);
			Host.Step(45);
			Assert.Equal("Watch", l_skill.Fsm.ActiveStateName);
			Assert.Equal(2, l_near.Value);
			// The list's own count: enemies alive within its nearby distance.
			Assert.Equal(1f, l_enemies.Value);

			// Once removed, the skill's checker counts nobody.
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnDie);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			Host.Step();
			Assert.Equal(0, l_near.Value);
		}
	}

	[Fact]
	public void ABonusValueTheSkillReadsStaysInItsVariableOnceTheStateIsLeft()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			// On a reload the skill reads the movement speed bonus (none: 1) into its variable, then goes on.
			PlayMakerFSM l_skill = SkillFsm(l_controller, HeroSkill.Sturdy, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("Read", new GetBonusValue { bonusType = SkillEnums.BonusType.MovementSpeed, variableToStore = "speed" });
				p_fsm.AddState("Done");
				p_fsm.AddTransition("Read", "FINISHED", "Done");
				p_fsm.AddGlobalTransition("OnReload", "Read");
			});
			Host.Step();

			l_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			Host.Step();
			Assert.Equal("Done", l_skill.Fsm.ActiveStateName);
			Assert.Equal(1f, l_skill.FsmVariables.GetFsmFloat("speed").Value);
		}
	}

	[Fact]
	public void AbilityActionsActOnThePlayerAndThenSendTheirEvent()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			PlayMakerFSM l_skill = SkillFsm(l_controller, HeroSkill.Camouflage, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("Hide", new ExecuteAbilityAction { actionToExecute = SkillEnums.PlayerAbilityEvent.StartCammouflage, eventToExecuteAfterwards = new FsmEvent("HIDDEN") });
				p_fsm.AddState("Hidden");
				p_fsm.AddState("Show", new ExecuteAbilityAction { actionToExecute = SkillEnums.PlayerAbilityEvent.StopCammouflage, eventToExecuteAfterwards = new FsmEvent("") });
				p_fsm.AddState("Sneaking");
				p_fsm.AddState("Rage", new ExecuteAbilityAction { actionToExecute = SkillEnums.PlayerAbilityEvent.EnterGoBallistic });
				p_fsm.AddTransition("Hide", "HIDDEN", "Hidden");
				p_fsm.AddTransition("Show", "FINISHED", "Idle");
				p_fsm.AddGlobalTransition("OnReload", "Hide");
				p_fsm.AddGlobalTransition("OnShotFired", "Show");
				p_fsm.AddGlobalTransition("OnStartMovingInvisible", "Sneaking");
				p_fsm.AddGlobalTransition("OnKill", "Rage");
			});

			l_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			Assert.Equal("Hidden", l_skill.Fsm.ActiveStateName);
			Assert.True(l_me.isCamouflaged);
			Assert.True(l_me.state.GetState(PlayerState.State.IsInvisible));

			// Shooting ends the camouflage, unless the player may move invisible: then the skill hears of it instead.
			l_controller.SetAbility(SkillEnums.PlayerAbility.CanMoveInvisible);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnShotFired);
			Assert.Equal("Sneaking", l_skill.Fsm.ActiveStateName);
			Assert.True(l_me.isCamouflaged);
			l_controller.SetAbility(SkillEnums.PlayerAbility.CanMoveInvisible, false);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnShotFired);
			Assert.Equal("Idle", l_skill.Fsm.ActiveStateName);
			Assert.False(l_me.isCamouflaged);
			Assert.False(l_me.state.GetState(PlayerState.State.IsInvisible));

			l_controller.FireEvent(SkillEnums.PlayerEvent.OnKill);
			Assert.True(l_me.isBallistic);
		}
	}

	[Fact]
	public void NotificationActionsLaunchChangeRetimeAndRemoveTheHudNotice()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			List<string> l_hud = new List<string>();
			SkillNotificationManager.Instance.onSkillNotificationCreate += p_notice => l_hud.Add("create " + p_notice.Id + " " + p_notice.ModifierValue + " " + p_notice.Duration);
			SkillNotificationManager.Instance.onSkillNotificationModify += p_notice => l_hud.Add("modify " + p_notice.Id + " " + p_notice.ModifierValue + " " + p_notice.Duration);
			SkillNotificationManager.Instance.onSkillNotificationRemove += p_notice => l_hud.Add("remove " + p_notice.Id);
			FsmFloat l_value = 0.25f;
			SkillFsm(l_controller, HeroSkill.Bloodlust, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("Launch", new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Launch, notificationType = SkillNotificationManager.NotificationType.Timer, modifierType = SkillEnums.ModifierType.Damage, modifierValue = l_value, notificationDuration = 5f, newTime = 0f });
				p_fsm.AddState("Modify", new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Modify, notificationType = SkillNotificationManager.NotificationType.Simple, modifierType = SkillEnums.ModifierType.Damage, modifierValue = 0.5f, notificationDuration = 0f, newTime = 0f });
				p_fsm.AddState("Retime", new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.UpdateTime, modifierType = SkillEnums.ModifierType.Damage, modifierValue = 0f, notificationDuration = 0f, newTime = 1f });
				p_fsm.AddState("Bonus", new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Launch, notificationType = SkillNotificationManager.NotificationType.Simple, useBonus = true, bonusType = SkillEnums.BonusType.MovementSpeed, modifierValue = 0.1f, notificationDuration = 0f, newTime = 0f });
				p_fsm.AddState("Remove", new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Remove, useBonus = true, bonusType = SkillEnums.BonusType.MovementSpeed, modifierValue = 0f, notificationDuration = 0f, newTime = 0f });
				p_fsm.AddGlobalTransition("OnKill", "Launch");
				p_fsm.AddGlobalTransition("OnScoreHeadShot", "Modify");
				p_fsm.AddGlobalTransition("OnReload", "Retime");
				p_fsm.AddGlobalTransition("OnShotFired", "Bonus");
				p_fsm.AddGlobalTransition("OnDie", "Remove");
			});

			l_controller.FireEvent(SkillEnums.PlayerEvent.OnKill);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnScoreHeadShot);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnShotFired);
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnDie);
			Assert.Equal(new[]
			{
				"create Bloodlust.Damage 0.25 5",
				"modify Bloodlust.Damage 0.5 3",
				"modify Bloodlust.Damage 0.5 1",
				"create Bloodlust.MovementSpeed 0.1 3",
				"remove Bloodlust.MovementSpeed"
			}, l_hud);
			// The retimed notice goes after its one second.
			Host.Step(31);
			Assert.Equal("remove Bloodlust.Damage", l_hud[5]);
		}
	}

	[Fact]
	public void ANoticeTheSkillRemovesAndLaunchesAgainAtOnceStaysOneNoticeOnTheHudWhenChanged()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			SkillFsm(l_controller, HeroSkill.Bloodlust, p_fsm =>
			{
				p_fsm.AddState("Idle");
				p_fsm.AddState("Launch", new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Launch, notificationType = SkillNotificationManager.NotificationType.Simple, modifierType = SkillEnums.ModifierType.Damage, modifierValue = 0.1f, notificationDuration = 0f, newTime = 0f });
				p_fsm.AddState("Again",
					new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Remove, modifierType = SkillEnums.ModifierType.Damage, modifierValue = 0f, notificationDuration = 0f, newTime = 0f },
					new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Launch, notificationType = SkillNotificationManager.NotificationType.Simple, modifierType = SkillEnums.ModifierType.Damage, modifierValue = 0.1f, notificationDuration = 0f, newTime = 0f });
				p_fsm.AddState("Modify", new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Modify, notificationType = SkillNotificationManager.NotificationType.Simple, modifierType = SkillEnums.ModifierType.Damage, modifierValue = 0.2f, notificationDuration = 0f, newTime = 0f });
				p_fsm.AddGlobalTransition("OnKill", "Launch");
				p_fsm.AddGlobalTransition("OnShotFired", "Again");
				p_fsm.AddGlobalTransition("OnScoreHeadShot", "Modify");
			});
			SkillNotificationsView l_view = InMatch.View<SkillNotificationsView>(BallisticUI.ViewPath.SkillNotificationsView);

			// The notice is up; a shot takes it away and launches it again in the same frame; then its value changes.
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnKill);
			Host.Step();
			Fire();
			l_controller.FireEvent(SkillEnums.PlayerEvent.OnScoreHeadShot);
			Host.Step();

			SkillNotificationComponent l_notice = Assert.Single(InMatch.Field<UITable>(l_view, "m_notificationTable").GetComponentsInChildren<SkillNotificationComponent>());
			Assert.Equal("+0.2%", InMatch.Field<UILabel>(l_notice, "m_bonusValueLabel").text);
		}
	}
	#endregion

	#region Helpers
	private static FsmEvent Yes()
	{
		return new FsmEvent("YES");
	}

	private static FsmEvent No()
	{
		return new FsmEvent("NO");
	}

	/// <summary>
	/// A skill FSM as SkillController.InstantiateSkill leaves it (on an object named after the skill under the
	/// controller, its "controller" variable set, registered for the player events it names), built by code.
	/// </summary>
	private static PlayMakerFSM SkillFsm(SkillController p_controller, HeroSkill p_skill, Action<Fsm> p_build)
	{
		GameObject l_object = new GameObject(p_skill.ToString());
		l_object.transform.parent = p_controller.transform;
		PlayMakerFSM l_fsm = l_object.AddComponent<PlayMakerFSM>();
		p_build(l_fsm.Fsm);
		l_fsm.FsmVariables.GetFsmGameObject("controller").Value = p_controller.gameObject;
		p_controller.RegisterFsm(l_fsm);
		return l_fsm;
	}

	/// <summary>
	/// A skill FSM that runs the check when its player reloads and goes to the state named after the event the
	/// check sent ("YES" to "Yes"); the function fires the reload and tells the state reached.
	/// </summary>
	private static Func<string> Checker(SkillController p_controller, HeroSkill p_skill, FsmStateAction p_check)
	{
		PlayMakerFSM l_fsm = SkillFsm(p_controller, p_skill, p_fsm =>
		{
			p_fsm.AddState("Idle");
			p_fsm.AddState("Check", p_check);
			foreach (string l_outcome in new[] { "Yes", "No", "Less", "Equal", "Greater" })
			{
				p_fsm.AddState(l_outcome);
				p_fsm.AddTransition("Check", l_outcome.ToUpper(), l_outcome);
			}
			p_fsm.AddGlobalTransition("OnReload", "Check");
		});
		return () =>
		{
			p_controller.FireEvent(SkillEnums.PlayerEvent.OnReload);
			return l_fsm.Fsm.ActiveStateName;
		};
	}

	/// <summary>A loadout as the game server sends it, with that skill: a Berserker with a rifle, a pistol and a knife.</summary>
	private static GameLoadout Loadout(HeroSkill p_skill)
	{
		com.branevia.ballistic.model.item.game.hero.Hero l_hero = new com.branevia.ballistic.model.item.game.hero.Hero();
		l_hero.ItemId = "hero-1";
		l_hero.UniqueIdentifier = com.branevia.ballistic.model.item.game.hero.HeroClass.Berserker;
		com.branevia.ballistic.model.item.game.hero.HeroSkin l_skin = new com.branevia.ballistic.model.item.game.hero.HeroSkin();
		l_skin.ItemId = "skin-1";
		l_skin.ItemModel = "berserker";
		com.branevia.platform.GameItemContainer.Instance.AddGameItem(l_hero);
		com.branevia.platform.GameItemContainer.Instance.AddGameItem(l_skin);
		foreach (string l_weapon in new[] { "rifle", "pistol", "knife" })
		{
			Weapon l_item = new Weapon();
			l_item.ItemId = l_weapon + "-1";
			l_item.ItemModel = l_weapon;
			com.branevia.platform.GameItemContainer.Instance.AddGameItem(l_item);
		}
		Electrotank.Electroserver5.Api.EsObject l_data = new Electrotank.Electroserver5.Api.EsObject();
		l_data.setIntegerArray("d", new int[] { (int)p_skill });
		l_data.setString("e", "rifle-1");
		l_data.setString("f", "pistol-1");
		l_data.setString("g", "knife-1");
		l_data.setStringArray("h", new string[0]);
		l_data.setString("j", "hero-1");
		l_data.setString("k", "skin-1");
		return new GameLoadout(l_data);
	}
	/// <summary>The player's soldier in the match (LocalSoldier) and its SkillController.</summary>
	private static SkillController Skills(InMatch p_match, out LocalCharacter p_me)
	{
		p_me = LocalSoldier.Spawn(p_match).Character;
		return Controller(p_me);
	}

	private static SkillController Controller(FPSCharacter p_character)
	{
		return p_character.Skills.GetSkillControllerObject().GetComponent<SkillController>();
	}

	/// <summary>
	/// Another player's soldier fires from p_from at p_at for a few frames and stops, as his client's shots are replayed
	/// here (his state packets).
	/// </summary>
	private static void FireAt(OtherPlayer p_player, NetworkCharacter p_soldier, ref uint p_time, Vector3 p_from, Vector3 p_at)
	{
		SendState(p_player, p_soldier, ref p_time, p_from - new Vector3(0f, 1.5f, 0f), true, p_from, p_at - p_from);
		SendState(p_player, p_soldier, ref p_time, p_from - new Vector3(0f, 1.5f, 0f), false, p_from, p_at - p_from);
	}

	/// <summary>
	/// A state packet of another player's soldier a tenth of a second after the last (from p_time on): its place, whether
	/// it shoots, from where and which way; then five frames.
	/// </summary>
	private static void SendState(OtherPlayer p_player, NetworkCharacter p_soldier, ref uint p_time, Vector3 p_position, bool p_shooting, Vector3 p_origin, Vector3 p_direction)
	{
		PlayerState l_state = OtherPlayer.State(p_soldier.ownerID, p_time += 100, p_position);
		l_state.shootOrigin = p_origin;
		l_state.shootDirection = p_direction.normalized;
		l_state.SetState(PlayerState.State.IsShooting, p_shooting);
		p_player.SendState(l_state);
		Host.Step(5);
	}

	/// <summary>The skill's FSM the controller instantiated.</summary>
	private static PlayMakerFSM SkillFsmOf(SkillController p_controller, HeroSkill p_skill)
	{
		return p_controller.transform.Find(p_skill.ToString()).GetComponent<PlayMakerFSM>();
	}
	#endregion

	#region Combat and world visual effects
	[Fact]
	public void ABulletHitLeavesADecalOnTheSurfaceAndAHitParticleWhereItStruck()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me = LocalSoldier.Spawn(l_match).Character;
			Collider l_wall = Wall("concrete", l_me.transform.position + new Vector3(0f, 1f, 5f));

			// The player's round into the wall, along the view: it strikes the wall's face 4.5 units ahead.
			Fire();
			Vector3 l_view = l_me.transform.Find("mouseMovementReference").position;
			Vector3 l_point = new Vector3(l_view.x, l_view.y, l_me.transform.position.z + 4.5f);
			Vector3 l_normal = new Vector3(0f, 0f, -1f);
			BulletMark l_decal = Assert.Single(Marks());
			Assert.Same(UnityEngine.Object.FindObjectOfType<BulletDecals>().BulletDecalList[0].Info[0].DecalMaterial, l_decal.renderer.sharedMaterial);
			Assert.True((l_decal.transform.position - (l_point + l_normal * 0.005f)).magnitude < 1e-3f);
			Assert.True(Vector3.Angle(l_normal, l_decal.transform.forward) < 0.1f);
			Assert.Equal(4, l_decal.GetComponent<MeshFilter>().mesh.vertices.Length);
			ShootData l_rifle = l_me.currentWeapon.shootController.shootData;
			Assert.InRange(l_decal.GetComponent<MeshFilter>().mesh.vertices[3].x * 2f, l_rifle.DecalMinSize - 0.001f, l_rifle.DecalMaxSize + 0.001f);
			ParticleSystem l_hit = Assert.Single(HitParticles());
			Assert.True(l_hit.IsAlive());
			Assert.True((l_hit.transform.position - l_point).magnitude < 1e-3f);

			// The wall going away takes its decals with it.
			UnityEngine.Object.Destroy(l_wall.gameObject);
			Host.Step();
			Assert.Empty(Marks());
		}
	}

	[Fact]
	public void OnlyTheShootersOwnHitsLeaveDecalsAndAnObjectMayRefuseThemOrHoldThemAndOldOnesFadeBeyondTheCap()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me = LocalSoldier.Spawn(l_match).Character;
			OtherPlayer l_enemy;
			NetworkCharacter l_shooter = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
			Vector3 l_at = l_me.transform.position;
			Collider l_wall = Wall("concrete", l_at + new Vector3(0f, 1f, 5f));
			int l_cap = DecalSystem.maxDecalCount;
			try
			{
				// Another player's rounds into the wall (his client's shots replayed here): particles, no decal.
				uint l_time = NetworkGameController.MatchTimestamp - 1000;
				FireAt(l_enemy, l_shooter, ref l_time, l_at + new Vector3(3f, 1.5f, 0f), l_at + new Vector3(0f, 1.5f, 4.5f));
				Assert.Empty(Marks());
				Assert.NotEmpty(HitParticles());

				// The map's door, whose designer refused decals, and its crate, which keeps them: the player walks up to each
				// and fires.
				Transform l_door = GameObject.Find("Props/door").transform;
				l_me.transform.position = new Vector3(l_door.position.x, 0f, l_door.position.z - 5f);
				Host.Step(2);
				Fire();
				Assert.Empty(Marks());
				Transform l_crate = GameObject.Find("Props/crate").transform;
				l_me.transform.position = new Vector3(l_crate.position.x, 0f, l_crate.position.z - 5f);
				Host.Step(2);
				Fire();
				Assert.Same(l_crate, Assert.Single(Marks()).transform.parent.parent);

				// At most two decals: two more rounds into the wall make the oldest fade away.
				l_me.transform.position = l_at;
				Host.Step(2);
				DecalSystem.maxDecalCount = 2;
				Fire();
				Fire();
				Host.Step(30);
				Assert.Equal(2, Marks().Count);
				Assert.Null(l_crate.Find("_decals").GetComponentInChildren<BulletMark>());
			}
			finally
			{
				DecalSystem.maxDecalCount = l_cap;
			}
		}
	}

	[Fact]
	public void AShotFlashesTheMuzzleLightStartsItsFlashAndDrawsASmokeTrailThatGoes()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The rifle's muzzle light, out until a shot.
			LocalCharacter l_me = LocalSoldier.Spawn(l_match).Character;
			Transform l_muzzle = l_me.currentWeapon.transform.Find("muzzle_blast");
			Light l_light = l_muzzle.GetComponentInChildren<Light>();
			Assert.False(l_light.enabled);

			// A round: the light flashes at its intensity, the muzzle flash starts, a smoke trail follows the round.
			Host.PressMouseButton(0);
			Host.Step();
			Host.ReleaseMouseButton(0);
			Assert.True(l_light.enabled);
			Assert.Equal(2f, l_light.intensity, 3);
			Assert.True(l_muzzle.Find(LocalSoldier.RIFLE + "_muzzle_flash(Clone)").GetComponent<ParticleSystem>().IsAlive());
			Transform l_trail = FXSystem.Instance.transform.Find(LocalSoldier.RIFLE + "_smoke_trail(Clone)");
			Assert.Equal(8, l_trail.GetComponent<MeshFilter>().mesh.vertices.Length);

			// A tenth of a second later the light is out; the trail is gone after its show and fade time (0.3 + 0.5 s).
			Host.Step(5);
			Assert.False(l_light.enabled);
			Assert.True(l_trail != null);
			Host.Step(25);
			Assert.True(l_trail == null);
		}
	}

	[Fact]
	public void AThrownGrenadeExplodesAfterItsFuseWithItsSoundBlastGroundMarkAndScreenBlur()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			RadialBlur l_blur = l_soldier.Character.StageCamera.GetComponent<RadialBlur>();
			List<MasterAudio.SoundRequest> l_audio = MasterAudio.Instance.Requests;

			// The player throws the grenade (the G key); it flies ahead and lands on the floor.
			Host.PressKey(KeyCode.G);
			Host.Step();
			Host.ReleaseKey(KeyCode.G);
			string l_name = LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_projectile(Clone)";
			Assert.True(Host.StepUntil(() => GameObject.Find(l_name) != null, 30), "no grenade");
			GameObject l_grenade = GameObject.Find(l_name);
			Vector3 l_at = l_grenade.transform.position;
			l_audio.Clear();

			// Its fuse burnt, it blows up with its sound where it lies, its explosion, its mark on the floor under it, and the
			// blur of the player's view close by.
			Assert.True(Host.StepUntil(() =>
			{
				if (l_grenade != null)
				{
					l_at = l_grenade.transform.position;
				}
				return l_grenade == null;
			}, (int)(LocalSoldier.FUSE * 30f) + 5), "no blast");
			MasterAudio.SoundRequest l_sound = Assert.Single(l_audio.FindAll(p_sound => p_sound.Name.EndsWith("_projectile_explode")));
			Assert.Equal(LocalSoldier.GRENADE + "_projectile_explode", l_sound.Name);
			Assert.Equal(l_at, l_sound.Position);
			Assert.NotNull(GameObject.Find(LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_explosion(Clone)"));
			BulletMark l_groundMark = Assert.Single(Marks());
			Assert.Equal(0f, l_groundMark.transform.position.y, 1);
			Host.Step();
			Assert.True(l_blur.enabled);
			Assert.True(l_blur.blurStrength > 0f);

			// The blur fades with its curve.
			Host.Step(30);
			Assert.False(l_blur.enabled);
		}
	}

	[Fact]
	public void HitsBloodyAndGreyThePlayersViewAndItsEffectsFollowTheGraphicsOptions()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The player's soldier, its effects camera the map's container's.
			LocalCharacter l_me = LocalSoldier.Spawn(l_match).Character;
			PlayerFXCamera l_camera = l_me.FXCamera.GetComponent<PlayerFXCamera>();
			OtherPlayer l_enemy = l_match.Join("enemy");
			Host.Step((int)(World.INVINCIBLE_TIME * 30f) + 2);
			Assert.Equal(0f, l_camera.Tonemapping.DamageFX);

			// The enemy's hit through the armor: a splash and the view greyed, the grey going with its curve.
			l_enemy.SendToGame(InMatch.Hit(l_me.ownerID, l_me.MaxArmor * 100f + 40f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_camera.Tonemapping.DamageFX > 0f, 30), "no grey");
			Assert.Single(l_camera.GetComponentsInChildren<ParticleSystem>());
			Host.Step(20);
			Assert.Equal(0f, l_camera.Tonemapping.DamageFX);
			// At most three splashes at once.
			for (int i = 0; i < 4; i++)
			{
				l_enemy.SendToGame(InMatch.Hit(l_me.ownerID, 5f).ToEsObject());
			}
			Assert.True(Host.StepUntil(() => l_me.energy < 0.41f, 30), "no hits");
			Host.Step();
			Assert.Equal(3, l_camera.GetComponentsInChildren<ParticleSystem>().Length);

			// The graphics options: high quality with vertical sync and antialiasing, then low without.
			OptionController l_options = QCApplication.Instance.Options;
			OptionPresetLevel l_quality = OptionController.CurrentQualityLevel;
			try
			{
				l_options.OnQualityLevelChangedByUser(OptionPresetLevel.High);
				OptionController.VSync = true;
				OptionController.AntiAliasing = true;
				Host.Step();
				Assert.True(l_camera.Tonemapping.enabled && l_camera.GlowEffect.enabled && l_camera.AntiAlias.enabled);
				Assert.Equal(1, QualitySettings.vSyncCount);
				l_options.OnQualityLevelChangedByUser(OptionPresetLevel.Low);
				OptionController.VSync = false;
				OptionController.AntiAliasing = false;
				Host.Step();
				Assert.False(l_camera.Tonemapping.enabled || l_camera.GlowEffect.enabled || l_camera.AntiAlias.enabled);
				Assert.Equal(0, QualitySettings.vSyncCount);
			}
			finally
			{
				l_options.OnQualityLevelChangedByUser(l_quality);
			}
		}
	}
	#endregion

	#region Helpers
	/// <summary>A round of the player's weapon: the trigger pressed for a frame, then let go, and the weapon ready again.</summary>
	private static void Fire()
	{
		Host.PressMouseButton(0);
		Host.Step();
		Host.ReleaseMouseButton(0);
		Host.Step(4);
	}

	/// <summary>A wall (4 by 4 by 1) of that surface, centred there.</summary>
	private static Collider Wall(string p_tag, Vector3 p_center)
	{
		GameObject l_wall = new GameObject("wall");
		l_wall.tag = p_tag;
		l_wall.transform.position = p_center;
		BoxCollider l_box = l_wall.AddComponent<BoxCollider>();
		l_box.size = new Vector3(4f, 4f, 1f);
		return l_box;
	}

	private static List<BulletMark> Marks()
	{
		return new List<BulletMark>(UnityEngine.Object.FindObjectsOfType<BulletMark>());
	}

	private static List<ParticleSystem> HitParticles()
	{
		return new List<ParticleSystem>(ParticlesFactory.Instance.GetComponentsInChildren<ParticleSystem>());
	}
	#endregion

	#region Developer and test tools
	[Fact]
	public void TheDebugOverlayOpensOnKeypadZeroAndShowsTheChatStatusScreen()
	{
		Host.Reset();
		Host.Place<XmppController>("Managers");
		Host.Place<DebugManager>("Debug");
		Host.Step();
		Assert.Empty(Host.GuiControls);

		Press(KeyCode.Keypad0);
		Assert.Equal(new[] { "Box:", "Button:Xmpp" }, Host.GuiControls);

		// The menu's one screen: the chat connection's status.
		Host.ClickGuiButton("Xmpp");
		Host.Step();
		Assert.Equal(new[] { "Box:", "Button:Xmpp", "Label:Status: " + XmppController.Instance.MyStatus }, Host.GuiControls);

		Press(KeyCode.Keypad0);
		Assert.Empty(Host.GuiControls);
	}

	[Fact]
	public void TheWeaponViewerReadsItsListLoadsTheSharedAssetsAndAsksForTheListedWeaponsModels()
	{
		Host.Reset();
		GameObject l_viewerObject = new GameObject("Weapon viewer");
		l_viewerObject.SetActive(false);
		WeaponDebugLoader l_viewer = l_viewerObject.AddComponent<WeaponDebugLoader>();
		// Its list of weapons and skins, a text asset of the editor.
		l_viewer.WeaponsList = TextFile("weapons", "ar_standard,default\npistol_standard,default\nar_standard,default\n");
		l_viewerObject.SetActive(true);

		Host.Step();
		Assert.Equal(new[] { "Label:Loading shared assets" }, Host.GuiControls);
		// Once the shared bundle is in, the list's buttons are offered.
		Assert.True(Host.StepUntil(() => Host.GuiControls.Contains("Button:AUTO LOAD NEXT"), 10));
		Assert.Equal("TextField:carver18_ass", Host.GuiControls[1]);

		Host.ClickGuiButton("AUTO LOAD NEXT");
		Host.Step();
		// The first weapon of the list: its models' bundles are asked for, the first-person one comes (the bundles here
		// hold no model, so the viewer stays loading).
		Assert.True(Host.StepUntil(() => Loaded("ar_standard_1st_prefab"), 10));
		Assert.False(Loaded("pistol_standard_1st_prefab") || Loaded("carver18_ass_1st_prefab"));
		Assert.Equal(new[] { "Label:Loading weapon" }, Host.GuiControls);
	}

	[Fact]
	public void TheSkillDebugPanelsCycleOnLAndTheLeftOneListsThePlayersModifiersAndAbilities()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);
			l_controller.AddModifier(SkillEnums.ModifierType.Damage, 0.25f);
			l_controller.SetAbility(SkillEnums.PlayerAbility.CanLastStand);
			SkillOnScreenDebug l_debug = Host.Place<SkillOnScreenDebug>("HUD/skill debug");
			l_debug.DebugPanelLeft.gameObject.SetActive(false);
			l_debug.DebugPanelRight.gameObject.SetActive(false);
			Host.Step();

			// Left panel: the modifiers and abilities.
			Press(KeyCode.L);
			Assert.True(l_debug.DebugPanelLeft.gameObject.activeSelf);
			Assert.False(l_debug.DebugPanelRight.gameObject.activeSelf);
			Assert.StartsWith("Modifiers:\nDamage: 0.25\n", l_debug.DebugLabelLeft.text);
			Assert.Contains("Abilities:\n", l_debug.DebugLabelLeft.text);
			Assert.Contains("CanLastStand", l_debug.DebugLabelLeft.text);

			// Right panel: the totals (from the hero's data asset, not made here).
			Press(KeyCode.L);
			Assert.False(l_debug.DebugPanelLeft.gameObject.activeSelf);
			Assert.True(l_debug.DebugPanelRight.gameObject.activeSelf);

			Press(KeyCode.L);
			Assert.True(l_debug.DebugPanelLeft.gameObject.activeSelf && l_debug.DebugPanelRight.gameObject.activeSelf);
			Press(KeyCode.L);
			Assert.False(l_debug.DebugPanelLeft.gameObject.activeSelf || l_debug.DebugPanelRight.gameObject.activeSelf);
			Assert.False(l_debug.DebugOn);
		}
	}

	[Fact]
	public void InspectorTicksStartASkillOnThePlayerDropDummyHeatmapPointsAndSwapInATestWeapon()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me;
			SkillController l_controller = Skills(l_match, out l_me);

			// The skill instantiator on the player's skills, ticked in the inspector.
			TestSkillInstantiator l_instantiator = l_controller.gameObject.AddComponent<TestSkillInstantiator>();
			l_instantiator.skillToInstantiate = HeroSkill.Bloodlust;
			l_instantiator.InstantiateNextFrame = true;
			Host.Step(2);
			Assert.NotNull(l_controller.transform.Find("Bloodlust"));
			Assert.False(l_instantiator.InstantiateNextFrame);
			Assert.Single(l_controller.GetComponentsInChildren<PlayMakerFSM>());

			// The heat map manager with an on-death bit, asked for five dummy points.
			GameObject l_bit = ParticlePrefab("death_bit");
			l_bit.AddComponent<OnDieHeatmapBit>();
			GameObject l_heatObject = new GameObject("Heatmap");
			l_heatObject.SetActive(false);
			HeatMapManager l_heat = l_heatObject.AddComponent<HeatMapManager>();
			l_heat.HeatmapDefinitions = new List<HeatMapManager.HeatmapDefinition> { new HeatMapManager.HeatmapDefinition { Type = HeatMapManager.InformationType.OnDie, InfoBitPrefab = l_bit.GetComponent<OnDieHeatmapBit>() } };
			l_heat.TestPointNumber = 5;
			l_heatObject.SetActive(true);
			l_heat.GeneratePoints = true;
			Host.Step();
			OnDieHeatmapBit[] l_points = GameObject.Find("OnDie-bits").GetComponentsInChildren<OnDieHeatmapBit>();
			Assert.Equal(5, l_points.Length);
			Assert.All(l_points, p_point =>
			{
				Assert.Equal(p_point.Position, p_point.transform.position);
				Assert.InRange(p_point.Position.x, 0f, 100f);
				Assert.Equal(0f, p_point.Position.y);
			});

			// The offline weapon tester replaces the character's weapon with the test weapon, minus its third-person model.
			GameObject l_hands = new GameObject("hands");
			GameObject l_weaponRoot = new GameObject("rifle_root");
			l_weaponRoot.transform.parent = l_hands.transform;
			GameObject l_testWeapon = ParticlePrefab("test_gun");
			new GameObject("test_gun_3rd").transform.parent = l_testWeapon.transform;
			new GameObject("test_gun").transform.parent = l_testWeapon.transform;
			GameObject l_testerObject = new GameObject("tester");
			l_testerObject.SetActive(false);
			PlayerOfflineTesting l_tester = l_testerObject.AddComponent<PlayerOfflineTesting>();
			l_tester.TestingWeapon = l_testWeapon;
			l_tester.WeaponRoot = l_weaponRoot.transform;
			l_testerObject.SetActive(true);
			Host.Step();
			Assert.True(l_weaponRoot == null);
			Transform l_swapped = l_hands.transform.Find("test_gun_root");
			Assert.NotNull(l_swapped.Find("test_gun"));
			Assert.Null(l_swapped.Find("test_gun_3rd"));
		}
	}
	#endregion

	#region Helpers
	/// <summary>A prefab of the developer tools (a particle effect's object), kept out of the scene under an inactive root.</summary>
	private static GameObject ParticlePrefab(string p_name)
	{
		GameObject l_assets = new GameObject("Assets");
		l_assets.SetActive(false);
		GameObject l_prefab = new GameObject(p_name);
		l_prefab.transform.parent = l_assets.transform;
		l_prefab.AddComponent<ParticleSystem>();
		return l_prefab;
	}

	/// <summary>Whether the bundle of that asset name has been loaded.</summary>
	private static bool Loaded(string p_asset)
	{
		return Branevia.Asset.Utils.CacheLayer.Instance.IsBundleLoadedOrBeingLoadedAlready(Ballistic.Asset.Utils.AssetLoader.GetInnerPathToAsset(p_asset));
	}

	/// <summary>Presses and releases a key over one frame.</summary>
	private static void Press(KeyCode p_key)
	{
		Host.PressKey(p_key);
		Host.Step();
		Host.ReleaseKey(p_key);
	}

	/// <summary>A text asset of that content, as the editor would import the file.</summary>
	private static TextAsset TextFile(string p_name, string p_text)
	{
		string l_previous = Host.ResourcesFolder;
		string l_folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "skill-fx-tools-assets-" + Guid.NewGuid().ToString("N"));
		System.IO.Directory.CreateDirectory(l_folder);
		try
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(l_folder, p_name + ".txt"), p_text);
			Host.ResourcesFolder = l_folder;
			return (TextAsset)Resources.Load(p_name, typeof(TextAsset));
		}
		finally
		{
			Host.ResourcesFolder = l_previous;
			System.IO.Directory.Delete(l_folder, true);
		}
	}
	#endregion
}
