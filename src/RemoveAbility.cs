/*
 * Turns a skill ability off by calling the controller's SetAbility with false once on state entry,
 * then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Removes special ability (AKA: Skills that need special behaviours controlled via code.")]
public class RemoveAbility : CustomActionModifier
{
    public SkillEnums.PlayerAbility ability;

    public override void OnEnter()
    {
        base.OnEnter();

        m_controller.SetAbility(ability, false);

        Finish();

    }
}
