/*
 * On state entry, passes the current healthIncrement value to the controller's IncreaseHealth; the
 * action never calls Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Increases health by an ammount.")]
public class IncreaseHealth : CustomActionModifier
{
    public FsmFloat healthIncrement;

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.IncreaseHealth(healthIncrement.Value);
    }

}
