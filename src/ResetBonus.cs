/*
 * Resets the chosen bonus type through the controller on state entry. If everyFrame is set, the
 * reset repeats on every update until the state exits.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Resets bonus to its original value. WARNING: lose all stacked bonus")]
public class ResetBonus : CustomActionModifier
{
    public SkillEnums.BonusType bonusType;
    public bool everyFrame;

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.ResetBonus(bonusType);

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        if(everyFrame)
            m_controller.ResetBonus(bonusType);

    }


}
