/*
 * Reads the isDead flag of the controller's character and sends isTrue when it is set and isFalse
 * otherwise, once on entry or every frame with everyFrame set.
 */
using System;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
public class IsPlayerDead : CustomActionModifier
{
	public bool everyFrame;
	
	public FsmEvent isTrue;
	public FsmEvent isFalse;

	public override void OnEnter()
	{
		base.OnEnter();

		this.Fsm.Event(m_controller.fpsChar.isDead ? isTrue : isFalse);

		if(!everyFrame)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		this.Fsm.Event(m_controller.fpsChar.isDead ? isTrue : isFalse);
	}
	
	public override String ErrorCheck()
	{
		// Having either one of the two events set is enough to pass the editor check.
		if(FsmEvent.IsNullOrEmpty(isTrue) && FsmEvent.IsNullOrEmpty(isFalse))
		{
			return "Action sends no events!";
		}
		
		return string.Empty;
	}
}
