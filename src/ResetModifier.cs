/*
 * Resets the chosen modifier type through the controller on state entry. If everyFrame is set, it
 * repeats the reset on every update while the state stays active.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Resets modifier to its original value. WARNING: overrides existing values!")]
public class ResetModifier : CustomActionModifier
{
    public SkillEnums.ModifierType modifierType;
    public float modifierValue;
    public bool everyFrame;

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.ResetModifier(modifierType);

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        if (everyFrame)
            m_controller.ResetModifier(modifierType);

    }


}
