/*
 * Sets a modifier type to modifierValue through the controller on entry. If everyFrame is set, it
 * re-applies the value on each update, so changes to the bound variable take effect while the
 * state is active.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Sets a skill modifier value. WARNING: Overrides existing values!")]
public class SetModifierValue : CustomActionModifier
{
    public SkillEnums.ModifierType modifierType;
    public FsmFloat modifierValue;
    public bool everyFrame;

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.SetModifierValue(modifierType, modifierValue.Value);

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        m_controller.SetModifierValue(modifierType, modifierValue.Value);
    }

}
