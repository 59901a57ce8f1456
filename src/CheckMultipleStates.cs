/*
 * Tests a list of player states through the controller. By default all of them must hold; with
 * anyState set, one is enough. It stores the outcome when a variable is given and sends sendEvent
 * only when the outcome is true.
 */
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Tests if all the Bool Variables are True.\nSend an event or store the result.")]
public class CheckMultipleStates : CustomActionModifier
{
	[RequiredField]
	[UIHint(UIHint.Variable)]
	[Tooltip("The states to check.")]
	public PlayerState.State[] states;
	
	[Tooltip("Event to send if all of the Bool variables are True.")]
	public FsmEvent sendEvent;
	
	[Tooltip("Store the result in a Bool variable.")]
	[UIHint(UIHint.Variable)]
	public FsmBool storeResult;
	
	[Tooltip("Repeat every frame while the state is active.")]
	public bool everyFrame;

	[Tooltip("Fires event if ANY of the states is true, instead of all of them.")]
	public bool anyState;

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
		
		DoTrue();
		
		if (!everyFrame)
		{
			Finish();
		}
	}
	
	public override void OnUpdate()
	{
		DoTrue();
	}
	
	void DoTrue()
	{
		// An empty list stores nothing and sends no event.
		if (states.Length == 0)
		{
			return;
		}

		// The loop starts from the answer it would give if it never broke: true when all states
		// must hold, false when any one suffices. It breaks at the first state that decides the
		// result.
		bool isTrue = !anyState;
		for (int i = 0; i < states.Length; i++)
		{
			if(m_controller.CheckState(states[i]))
			{
				if(anyState)
				{
					isTrue = true;

					break;
				}
			}
			else
			{
				if(!anyState)
				{
					isTrue = false;
					break;
				}
			}
		}

		if (!storeResult.IsNone)
		{
			storeResult.Value = isTrue;
		}
		
		if (isTrue && !FsmEvent.IsNullOrEmpty(sendEvent))
		{
			Fsm.Event(sendEvent);
		}
	}
}
