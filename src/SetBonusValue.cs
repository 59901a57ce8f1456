/*
 * Replaces a bonus with one fixed value by resetting the bonus type and then adding bonusValue.
 * This happens on entry and, if everyFrame is set, on every update.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Sets a skill bonus value. WARNING: It erases the previous bonus list")]
public class SetBonusValue : CustomActionModifier
{
    public SkillEnums.BonusType bonusType;
    public float bonusValue;
    public bool everyFrame;

    public override void OnEnter()
    {
        base.OnEnter();

        // Resetting first keeps repeated calls from piling up, because each pass starts from the
        // reset state before bonusValue is added.
        m_controller.ResetBonus(bonusType);
        m_controller.AddBonusValue(bonusType, bonusValue);

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        m_controller.ResetBonus(bonusType);
        m_controller.AddBonusValue(bonusType, bonusValue);
    }

}
