/*
 * Checks a list of player states through the controller once on entry and optionally every frame.
 * It sends sendEvent and stores true when none of them hold, and stores false as soon as one does.
 */
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Tests if all the Bool Variables are False.\nSend an event or store the result.")]
public class CheckMultipleStatesNone : CustomActionModifier
{
	[RequiredField]
	[UIHint(UIHint.Variable)]
	[Tooltip("The states to check.")]
	public PlayerState.State[] states;

	
	[Tooltip("Event to send if none of the Bool variables are True.")]
	public FsmEvent sendEvent;
	
	[Tooltip("Store the result in a Bool variable.")]
	[UIHint(UIHint.Variable)]
	public FsmBool storeResult;
	
	[Tooltip("Repeat every frame while the state is active.")]
	public bool everyFrame;
	
	public override void Reset()
	{
		states = null;
		sendEvent = null;
		storeResult = null;
		everyFrame = false;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		DoNoneTrue();
		
		if (!everyFrame)
		{
			Finish();
		}
	}
	
	public override void OnUpdate()
	{
		DoNoneTrue();
	}
	
	void DoNoneTrue()
	{
		// An empty list leaves storeResult unchanged and sends nothing.
		if (states.Length == 0)
		{
			return;
		}

		bool NoneTrue = true;

		// For example, with states A and B where only B is active, the loop reaches B, sets
		// NoneTrue to false and stops, so no event is sent.
		for (int i = 0; i < states.Length; i++)
		{
			if(m_controller.CheckState(states[i]))
			{
				NoneTrue = false;
				break;
			}
		}

		if (NoneTrue)
		{
			Fsm.Event(sendEvent);
		}
		
		storeResult.Value = NoneTrue;
	}
}
