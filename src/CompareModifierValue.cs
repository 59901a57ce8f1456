/*
 * Compares the controller's current value for one modifier type against float2 and sends equal,
 * lessThan or greaterThan, once on entry or every frame. The tolerance test runs first, so equal
 * is sent whenever the two lie within tolerance of each other.
 */
using System;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Compares modifier value. You must store the comparing value on a FSM float variable.")]
public class CompareModifierValue : CustomActionModifier
{
	[RequiredField]
	[Tooltip("The modifier type.")]
	public SkillEnums.ModifierType modifierType;
	
	[RequiredField]
	[Tooltip("The second float variable.")]
	public FsmFloat float2;
	
	[RequiredField]
	[Tooltip("Tolerance for the Equal test (almost equal).")]
	public FsmFloat tolerance;
	
	[Tooltip("Event sent if Float 1 equals Float 2 (within Tolerance)")]
	public FsmEvent equal;
	
	[Tooltip("Event sent if Float 1 is less than Float 2")]
	public FsmEvent lessThan;
	
	[Tooltip("Event sent if Float 1 is greater than Float 2")]
	public FsmEvent greaterThan;

	[Tooltip("Repeat every frame. Useful if the variables are changing and you're waiting for a particular result.")]
	public bool everyFrame;
	
	public override void Reset()
	{
		float2 = 0f;
		tolerance = 0f;
		equal = null;
		lessThan = null;
		greaterThan = null;
		everyFrame = false;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();

		DoCompare();

		if (!everyFrame)
		{
			Finish();
		}
	}
	
	public override void OnUpdate()
	{
		DoCompare();
	}

	private void DoCompare()
	{
		// firstFloat is the Float 1 that the tooltips refer to.
		float firstFloat = m_controller.GetModifierValue(modifierType);
		
		// For example, a modifier value of 1.5 against float2 1.0 with tolerance 0.25 differs by
		// 0.5, which exceeds 0.25. The later tests then run and greaterThan is sent.
		if (UnityEngine.Mathf.Abs(firstFloat - float2.Value) <= tolerance.Value)
		{
			Fsm.Event(equal);
			return;
		}

		if (firstFloat < float2.Value)
		{
			Fsm.Event(lessThan);
			return;
		}
		
		if (firstFloat > float2.Value)
		{
			Fsm.Event(greaterThan);
		}
	}
	
	/// <summary>
	/// The editor shows an error only when all three events are unset; one set event is enough.
	/// </summary>
	public override string ErrorCheck()
	{
		
		if (FsmEvent.IsNullOrEmpty(equal) && 
		    FsmEvent.IsNullOrEmpty(lessThan) && 
		    FsmEvent.IsNullOrEmpty(greaterThan))
		{
			return "Action sends no events!";
		}
		
		return string.Empty;
	}
}
