using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.modifiers;
using com.branevia.ballistic.model.item.game.hero.skill;
using UnityEngine;
using Xunit;

/// <summary>
/// H10 hero skills: a player event runs the skill's FSM (the map's, of example's Scenes; the project's own actions),
/// which changes the hero's stats and raises a HUD notice; then the rules of modifiers, bonuses, abilities and notices.
/// </summary>
public class SkillTests
{
	#region Helpers
	/// <summary>
	/// The local player's hero properties with their SkillController. The character is left inactive so
	/// that LocalCharacter.Start (the integrity check) never runs, so the controller sits on an active
	/// object of its own rather than on the character's child.
	/// </summary>
	private static HeroPropertyController MakeLocalPlayer()
	{
		GameObject l_player = new GameObject("LocalPlayer");
		l_player.SetActive(false);
		LocalCharacter l_character = l_player.AddComponent<LocalCharacter>();
		LocalCharacter.Instance = l_character;

		HeroPropertyController l_skills = new HeroPropertyController(l_character, null, null, 1, 30);
		l_character.Skills = l_skills;
		SkillController l_controller = new GameObject("LocalPlayer_skills").AddComponent<SkillController>();
		l_controller.fpsChar = l_character;
		l_skills.SetController(l_controller);
		return l_skills;
	}

	private static SkillController ControllerOf(HeroPropertyController p_skills)
	{
		return p_skills.GetSkillControllerObject().GetComponent<SkillController>();
	}
	#endregion

	[Fact]
	public void KillEventRunsTheClassSkillFsmWhichRaisesDamageAndNotifies()
	{
		UnityEngine.Host.Reset();
		// The map's skills and hero presets: every Berserker has Bloodlust.
		Scenes.HeroSkills();
		List<SkillNotification> l_created = new List<SkillNotification>();
		SkillNotificationManager.Instance.onSkillNotificationCreate += l_created.Add;

		HeroPropertyController l_skills = MakeLocalPlayer();
		l_skills.InstantiateClassSkills(HeroClass.Berserker);
		UnityEngine.Host.Step();
		Assert.Equal(1f, l_skills.GetDamage(0f));
		l_skills.FireEvent(SkillEnums.PlayerEvent.OnKill);

		Assert.Equal(1.25f, l_skills.GetDamage(0f));
		SkillNotification l_notice = Assert.Single(l_created);
		Assert.Equal("Bloodlust.Damage", l_notice.Id);
		Assert.Equal(SkillNotificationManager.NotificationType.Timer, l_notice.Type);
		Assert.Equal(0.25f, l_notice.ModifierValue);
		Assert.Equal(5f, l_notice.Duration);
	}

	[Fact]
	public void SkillFsmSwitchesAnAbilityOnAndOffOnItsEvents()
	{
		UnityEngine.Host.Reset();
		Scenes.HeroSkills();
		HeroPropertyController l_skills = MakeLocalPlayer();
		l_skills.InstantiateSkill(HeroSkill.LastStand);
		UnityEngine.Host.Step();

		// Last Stand is armed from the start; in last stand it halves the damage; a death disarms it.
		Assert.True(l_skills.HasAbility(SkillEnums.PlayerAbility.CanLastStand));
		l_skills.FireEvent(SkillEnums.PlayerEvent.OnEnterLastStand);
		Assert.Equal(1.5f, l_skills.GetDamageReduction(), 3);
		l_skills.FireEvent(SkillEnums.PlayerEvent.OnDie);
		Assert.False(l_skills.HasAbility(SkillEnums.PlayerAbility.CanLastStand));
	}

	[Fact]
	public void CumulativeModifierStepsToItsCapInOneNoticeAndResetsToZero()
	{
		UnityEngine.Host.Reset();
		HeroPropertyController l_skills = MakeLocalPlayer();
		SkillController l_controller = ControllerOf(l_skills);
		List<SkillNotification> l_shown = new List<SkillNotification>();
		SkillNotificationManager.Instance.onSkillNotificationCreate += l_shown.Add;
		SkillNotificationManager.Instance.onSkillNotificationModify += l_shown.Add;

		l_controller.RegisterCumulativeModifier(0.1f, 0.25f, HeroSkill.Bloodlust, SkillEnums.ModifierType.Accuracy);
		for (int i = 0; i < 4; i++)
		{
			l_controller.IterateCumulativeModifier(HeroSkill.Bloodlust, SkillEnums.ModifierType.Accuracy);
		}

		Assert.Equal(1.25f, l_skills.GetAccuracy(), 4);
		// 0.1, 0.2, then capped at 0.25; the fourth step changes nothing and shows nothing.
		Assert.Equal(3, l_shown.Count);
		Assert.Same(l_shown[0], l_shown[2]);
		Assert.Equal(SkillNotificationManager.NotificationType.Cumulative, l_shown[2].Type);
		Assert.Equal(0.25f, l_shown[2].ModifierValue);
		Assert.Equal(0.25f, l_shown[2].MaxModifierValue);

		l_controller.ResetCumulativeModifier(HeroSkill.Bloodlust, SkillEnums.ModifierType.Accuracy);
		Assert.Equal(1f, l_skills.GetAccuracy(), 4);
		l_controller.IterateCumulativeModifier(HeroSkill.Bloodlust, SkillEnums.ModifierType.Accuracy);
		Assert.Equal(1.1f, l_skills.GetAccuracy(), 4);
	}

	[Fact]
	public void GreatestBonusAppliesAndRemovingOrResettingGivesWayBack()
	{
		UnityEngine.Host.Reset();
		HeroPropertyController l_skills = MakeLocalPlayer();
		SkillController l_controller = ControllerOf(l_skills);

		l_controller.AddBonusValue(SkillEnums.BonusType.MovementSpeed, 0.1f);
		l_controller.AddBonusValue(SkillEnums.BonusType.MovementSpeed, 0.3f);
		Assert.Equal(1.3f, l_skills.GetSpeedMultiplier());
		l_controller.RemoveBonus(SkillEnums.BonusType.MovementSpeed, 0.3f);
		Assert.Equal(1.1f, l_skills.GetSpeedMultiplier());
		l_controller.AddBonusValue(SkillEnums.BonusType.MovementSpeed, 0.2f);
		l_controller.ResetBonus(SkillEnums.BonusType.MovementSpeed);
		Assert.Equal(1f, l_skills.GetSpeedMultiplier());
	}

	[Fact]
	public void NoticesLastTheirTimeStickyOnesUntilRemoved()
	{
		UnityEngine.Host.Reset();
		SkillNotificationManager l_manager = SkillNotificationManager.Instance;
		List<string> l_removed = new List<string>();
		l_manager.onSkillNotificationRemove += p_notice => l_removed.Add(p_notice.Id);

		l_manager.ShowSkillNotification(SkillNotificationManager.NotificationType.Timer, HeroSkill.Bloodlust, SkillEnums.ModifierType.Damage, 0.25f, 1f, -1f);
		l_manager.ShowSkillNotification(SkillNotificationManager.NotificationType.Timer, HeroSkill.Stealth, SkillEnums.ModifierType.FootstepSound, -0.5f, 1f, -1f);
		l_manager.ShowSkillNotification(SkillNotificationManager.NotificationType.Simple, HeroSkill.Sturdy, SkillEnums.BonusType.DamageReduction, 0.1f, -1f);
		l_manager.ShowStickyNotification(HeroSkill.Camouflage, SkillEnums.ModifierType.MovementSpeed);
		UnityEngine.Host.Step(15);
		// Half a second in, the stealth notice gets 1.2 s from now.
		l_manager.UpdateNotificationTime("Stealth.FootstepSound", 1.2f);
		UnityEngine.Host.Step(30);
		Assert.Equal(new[] { "Bloodlust.Damage" }, l_removed);
		UnityEngine.Host.Step(15);
		Assert.Equal(new[] { "Bloodlust.Damage", "Stealth.FootstepSound" }, l_removed);
		UnityEngine.Host.Step(60);
		Assert.Equal(new[] { "Bloodlust.Damage", "Stealth.FootstepSound", "Sturdy.DamageReduction" }, l_removed);

		UnityEngine.Host.Step(300);
		Assert.Equal(3, l_removed.Count);
		l_manager.RemoveNotification(HeroSkill.Camouflage, SkillEnums.ModifierType.MovementSpeed);
		Assert.Equal("Camouflage.MovementSpeed", l_removed[3]);
	}
}
