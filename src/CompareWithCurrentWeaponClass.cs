/*
 * Sends eventOnEqual when the controller's current weapon class equals the chosen category and
 * eventOnNotEqual otherwise. It does this on entry and, with everyFrame set, on each frame,
 * sending an event every time whichever way the test falls.
 */
using System;
using com.branevia.ballistic.model.item.game.weapon;
using HutongGames.PlayMaker;

[ActionCategoryAttribute("Ballistic")]
[TooltipAttribute("Compares the weapon being yielded by the LOCAL CHARACTER")]
public class CompareWithCurrentWeaponClass : CustomActionModifier
{
	public WeaponCategory categoryToCompare;

	public bool everyFrame;

	public FsmEvent eventOnEqual;

	public FsmEvent eventOnNotEqual;

	public override void OnEnter()
	{
		base.OnEnter();

		if(categoryToCompare == m_controller.GetCurrentWeaponClass())
		{
			Fsm.Event(eventOnEqual);
		}
		else
		{
			Fsm.Event(eventOnNotEqual);
		}

		if(!everyFrame)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		if(categoryToCompare == m_controller.GetCurrentWeaponClass())
		{
			Fsm.Event(eventOnEqual);
		}
		else
		{
			Fsm.Event(eventOnNotEqual);
		}
	}

	/// <summary>
	/// The error is reported only when both events are unset.
	/// </summary>
	public override String ErrorCheck()
	{
		if(FsmEvent.IsNullOrEmpty(eventOnEqual) && FsmEvent.IsNullOrEmpty(eventOnNotEqual))
		{
			return "Action sends no events!";
		}
		
		return string.Empty;
	}
}
