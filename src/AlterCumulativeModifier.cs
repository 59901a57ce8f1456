/*
 * Applies one of three operations, chosen by actionType, to the cumulative modifier identified by
 * skill and modifier type, and finishes at once. Every controller call here passes true as its
 * last argument.
 */
using com.branevia.ballistic.model.item.game.hero.skill;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Iterates, resets or removes a cumulative modifier.")]
public class AlterCumulativeModifier : CustomActionModifier
{
	public HeroSkill skillName;
	public SkillEnums.ModifierType modifierType;
	public CumulativeModifierActionType actionType;

	public enum CumulativeModifierActionType
	{
		Iterate,
		Reset,
		Remove
	}

	public override void OnEnter()
	{
		base.OnEnter();
		
		// A value outside the three enum members matches no case, so no controller call is made
		// and the action still finishes.
		switch(actionType)
		{
		case CumulativeModifierActionType.Iterate:
			m_controller.IterateCumulativeModifier(skillName, modifierType, true);
			break;
		case CumulativeModifierActionType.Reset:
			m_controller.ResetCumulativeModifier(skillName, modifierType, true);
			break;
		case CumulativeModifierActionType.Remove:
			m_controller.RemoveCumulativeModifier(skillName, modifierType, true);
			break;
		}
		
		Finish();
	}

	/// <summary>
	/// Reset removes the same cumulative modifier, but only when a controller exists.
	/// </summary>
	public override void Reset()
	{
		if(m_controller != null)
		{
			m_controller.RemoveCumulativeModifier(skillName, modifierType, true);
		}
	}
}
