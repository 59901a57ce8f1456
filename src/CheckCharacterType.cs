/*
 * On entry, sends IsLocal when the controller's character is a LocalCharacter and IsNetworked for
 * any other character.
 */
using System;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Verifies if this is a Network or a Local character.")]
public class CheckCharacterType : CustomActionModifier
{
	public FsmEvent IsLocal;
	public FsmEvent IsNetworked;

	public override void OnEnter()
	{
		base.OnEnter();

		// GetType().Equals compares exact runtime types, so an instance of a class derived from
		// LocalCharacter takes the networked branch.
		bool isLocalChar = m_controller.fpsChar.GetType().Equals(typeof(LocalCharacter));

		this.Fsm.Event(isLocalChar ? IsLocal : IsNetworked);
	}

	public override String ErrorCheck()
	{
		if(FsmEvent.IsNullOrEmpty(IsLocal) && FsmEvent.IsNullOrEmpty(IsNetworked))
		{
			return "Action sends no events!";
		}
		
		return string.Empty;
	}
}
