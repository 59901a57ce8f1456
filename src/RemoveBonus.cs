/*
 * Removes bonusValue of the chosen bonus type through the controller on entry. If everyFrame is
 * set, the removal repeats on every update instead of happening once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Removes bonus from modifier list.")]
public class RemoveBonus : CustomActionModifier
{
    public SkillEnums.BonusType bonusType;
    public FsmFloat bonusValue;
    public bool everyFrame;

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.RemoveBonus(bonusType, bonusValue.Value);

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        m_controller.RemoveBonus(bonusType, bonusValue.Value);
    }

}
