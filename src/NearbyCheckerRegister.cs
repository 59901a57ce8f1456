/*
 * Registers a nearby checker for the current skill with the controller, or removes that skill's
 * checker when Remove is true, and then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Registers or removes a nearby checker.")]
public class NearbyCheckerRegister : CustomActionModifier
{
    public FsmBool UseLocalCharacter;
    public FsmGameObject CheckerOrigin;
    public FsmFloat Distance;
    public FsmBool CheckEnemies;
    public FsmBool CheckAllies;
    public FsmBool Remove;


    public override void OnEnter()
    {
        base.OnEnter();

        if (Remove.Value)
        {
            m_controller.RemoveNearbyChecker(m_skill);
        }
        else
        {
            // The local character becomes the origin when no usable origin is bound or when
            // UseLocalCharacter is true; this writes into the CheckerOrigin variable itself.
            if (CheckerOrigin == null || CheckerOrigin.IsNone || CheckerOrigin.Value == null || UseLocalCharacter.Value)
                CheckerOrigin.Value = LocalCharacter.Instance.gameObject;

            // The checker measures from the origin's transform within Distance, and the enemy and
            // ally flags choose which characters count.
            NetworkCharacterList.NearbyChecker checker = new NetworkCharacterList.NearbyChecker(CheckerOrigin.Value.transform, Distance.Value, CheckEnemies.Value, CheckAllies.Value);
            m_controller.RegisterNearbyChecker(checker, m_skill);
        }

        Finish();
    }
}
