/*
 * Asks the controller whether the player is in one given state and sends isTrue or isFalse. It
 * does this on entry and, with everyFrame set, on every following frame.
 */
using System;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Checks if the player is at a given state.")]
public class CheckState : CustomActionModifier
{
	public PlayerState.State playerState;
	public bool everyFrame;
	
	[Tooltip("Event to send if the Bool variable is True.")]
	public FsmEvent isTrue;
	
	[Tooltip("Event to send if the Bool variable is False.")]
	public FsmEvent isFalse;
	
	public override void OnEnter()
	{
		base.OnEnter();

		this.Fsm.Event(m_controller.CheckState(playerState) ? isTrue : isFalse);

		if(!everyFrame)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		// An event is sent every frame, not only when the answer changes.
		this.Fsm.Event(m_controller.CheckState(playerState) ? isTrue : isFalse);
	}

	public override String ErrorCheck()
	{
		if(FsmEvent.IsNullOrEmpty(isTrue) && FsmEvent.IsNullOrEmpty(isFalse))
		{
			return "Action sends no events!";
		}
		
		return string.Empty;
	}
}
