// The tests of the heroes' skills: the skill map's FSMs, modifiers, bonuses and notices.
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.modifiers;
using com.branevia.ballistic.model.item.game.hero.skill;
using UnityEngine;
using Xunit;

/// <summary>
/// Hero skills: a kill runs the skill's FSM (the map's, of example's Scenes; the project's own actions), which
/// changes the hero's stats and raises a HUD notice; then the rules of modifiers, bonuses and notices. The skills are
/// those of the player's soldier in a match (LocalSoldier).
/// </summary>
public class SkillTests
{
	#region Helpers
	/// <summary>The hero properties of the player's soldier in a match (the spawn's, with its SkillController: LocalSoldier).</summary>
	private static HeroPropertyController Soldier(InMatch p_match)
	{
		return LocalSoldier.Spawn(p_match).Character.Skills;
	}

	private static SkillController ControllerOf(HeroPropertyController p_skills)
	{
		return p_skills.GetSkillControllerObject().GetComponent<SkillController>();
	}
	#endregion

	[Fact]
	public void AKillRunsTheClassSkillFsmWhichRaisesDamageAndNotifies()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The map's skills and hero presets: every Berserker has Bloodlust.
			List<SkillNotification> l_created = new List<SkillNotification>();
			SkillNotificationManager.Instance.onSkillNotificationCreate += l_created.Add;
			HeroPropertyController l_skills = Soldier(l_match);
			l_skills.InstantiateClassSkills(HeroClass.Berserker);
			OtherPlayer l_enemy;
			int l_victim = RemoteSoldier.Join(l_match, "enemy", out l_enemy).ownerID;
			Assert.Equal(1f, l_skills.GetDamage(0f));

			// The soldier's kill (the hit its client reports) fires the skill's event.
			l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_victim, 500f));
			Assert.True(Host.StepUntil(() => l_created.Count > 0, 30), "no notice");
			Assert.Equal(1.25f, l_skills.GetDamage(0f));
			SkillNotification l_notice = Assert.Single(l_created);
			Assert.Equal("Bloodlust.Damage", l_notice.Id);
			Assert.Equal(SkillNotificationManager.NotificationType.Timer, l_notice.Type);
			Assert.Equal(0.25f, l_notice.ModifierValue);
			Assert.Equal(5f, l_notice.Duration);
		}
	}

	[Fact]
	public void CumulativeModifierStepsToItsCapInOneNoticeAndResetsToZero()
	{
		using (InMatch l_match = InMatch.Play())
		{
			HeroPropertyController l_skills = Soldier(l_match);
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
	}

	[Fact]
	public void GreatestBonusAppliesAndRemovingOrResettingGivesWayBack()
	{
		using (InMatch l_match = InMatch.Play())
		{
			HeroPropertyController l_skills = Soldier(l_match);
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
