/*
 * Reads the controller's current health and stores it in variableToStore. It then compares that
 * health with threshold and sends equal, lessThan or greaterThan, once on entry or every frame.
 * The tolerance test comes first, so equal wins whenever health lies inside the band.
 */
using System;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Adds a skill bonus value. WARNING: If there is a greater bonus, this bonus is just added to a list!")]
public class CheckHealth : CustomActionModifier
{
	[RequiredField]
	public FsmFloat variableToStore;

	public FsmFloat threshold;
	public FsmFloat tolerance;

	[Tooltip("Repeat every frame. Useful if the variables are changing and you're waiting for a particular result.")]
	public bool everyFrame;

	[Tooltip("Event sent if Health equals Threshold (within Tolerance)")]
	public FsmEvent equal;
	
	[Tooltip("Event sent if Health is less than Threshold")]
	public FsmEvent lessThan;
	
	[Tooltip("Event sent if Health is greater than Threshold")]
	public FsmEvent greaterThan;

	public override void Reset()
	{
		variableToStore = 0f;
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
		float health = m_controller.GetCurrentHealth();

		variableToStore.Value = health;

		// For example, health 48 with threshold 50 and tolerance 2 gives a difference of 2, which
		// is within tolerance, so equal is sent. With tolerance 1, lessThan is sent instead.
		if (UnityEngine.Mathf.Abs(health - threshold.Value) <= tolerance.Value)
		{
			Fsm.Event(equal);
			return;
		}

		if (health < threshold.Value)
		{
			Fsm.Event(lessThan);
			return;
		}
		
		// This is reached only when neither test above matched. If health or threshold is NaN,
		// every comparison is false and no event is sent.
		if (health > threshold.Value)
		{
			Fsm.Event(greaterThan);
		}
	}
	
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
