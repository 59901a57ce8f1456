/*
 * Routes the state machine by whether the local character is using its secondary weapon. It sends
 * isTrue or isFalse on entry and, if everyFrame is set, on every update as well.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("Ballistic")]
[Tooltip("Checks if the player is at a given state.")]
public class IsUsingSecondaryWeapon : CustomActionModifier
{
    public bool everyFrame;
    [Tooltip("Event to send if the Bool variable is True.")]
    public FsmEvent isTrue;

    [Tooltip("Event to send if the Bool variable is False.")]
    public FsmEvent isFalse;

    public override void OnEnter()
    {
        base.OnEnter();

        Fsm.Event(LocalCharacter.Instance.IsUsingSecondaryWeapon ? isTrue : isFalse);

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        Fsm.Event(LocalCharacter.Instance.IsUsingSecondaryWeapon ? isTrue : isFalse);
    }

    /// <summary>
    /// Editor validation flags the action when neither event is assigned, because it would then
    /// route nowhere; an empty string reports no error.
    /// </summary>
    public override string ErrorCheck()
    {
        if (FsmEvent.IsNullOrEmpty(isTrue) && FsmEvent.IsNullOrEmpty(isFalse))
        {
            return "Action sends no events!";
        }
        return string.Empty;
    }
}
