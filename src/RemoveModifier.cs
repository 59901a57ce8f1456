/*
 * Removes a modifier amount through the controller on entry and remembers that amount. If
 * everyFrame is set, the removal is refreshed on each update, and restoreOnExit adds the amount
 * back when the state exits.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Removes modifier from modifier stack. If the modifier value must be restored when the state exits, check \"Restore on exit\".")]
public class RemoveModifier : CustomActionModifier
{
    public SkillEnums.ModifierType modifierType;
    public FsmFloat modifierValue;
    public bool everyFrame;
    public bool restoreOnExit;

    private float m_removedValue;

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.RemoveModifier(modifierType, modifierValue.Value);
        m_removedValue = modifierValue.Value;

        if (!everyFrame)
           Finish();
    }

    public override void OnUpdate()
    {
        // Adding back the remembered amount before removing the current one keeps a single removal
        // in force; for example, if modifierValue changes from 2 to 3, 2 is added back and 3 is
        // removed.
        m_controller.AddModifier(modifierType, m_removedValue);
        m_controller.RemoveModifier(modifierType, modifierValue.Value);
        m_removedValue = modifierValue.Value;
    }

    public override void OnExit()
    {
        if (restoreOnExit)
        {
            m_controller.AddModifier(modifierType, modifierValue.Value);
        }
    }


}
