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

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.RemoveModifier(modifierType, modifierValue.Value);

        if (!everyFrame)
           Finish();
    }

    public override void OnUpdate()
    {
        m_controller.RemoveModifier(modifierType, modifierValue.Value);
    }

    /// <summary>
    /// Adds back the same amount that was removed. The pair only cancels if modifierValue has not
    /// changed since entry.
    /// </summary>
    public override void OnExit()
    {
        if (restoreOnExit)
        {
            m_controller.AddModifier(modifierType, modifierValue.Value);
        }
    }


}
