/*
 * Registers a cumulative modifier for a named skill, with its step and maximum, on state entry and
 * finishes at once. Reset removes that same modifier whenever a controller is present.
 */
using com.branevia.ballistic.model.item.game.hero.skill;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Registers a cumulative modifier.")]
public class AddCumulativeModifier : CustomActionModifier
{
	public HeroSkill skillName;
	public SkillEnums.ModifierType modifierType;

	public FsmFloat modifierStep;
	public FsmFloat maxValue;

	public bool generateNotifications = true;

	public override void OnEnter()
	{
		base.OnEnter();
		
		m_controller.RegisterCumulativeModifier(modifierStep.Value, maxValue.Value, skillName, modifierType, generateNotifications);
		
		Finish();
	}

	public override void Reset()
	{
		// Reset can run while m_controller is null; this check skips the removal then.
		if(m_controller != null)
		{
			m_controller.RemoveCumulativeModifier(skillName, modifierType, generateNotifications);
		}
	}
}
