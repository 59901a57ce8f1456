// Stand-in for PlayMaker (PlayMakerFSM, global namespace): the component that runs an FSM on a GameObject.
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Runs one FSM: enters its start state on Start, updates it each frame, takes events by name. The FSM is built
/// by code through Fsm (see HutongGames.PlayMaker.Fsm). An instantiated clone gets its own copy of the FSM
/// (states, actions, variables), not started.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	/// <summary>
	/// Holds the FSM. A struct, so that Instantiate (which copies a component's serialized fields, a struct by
	/// value) hands a clone the original's FSM, of which the clone then takes its own copy (see Fsm).
	/// </summary>
	private struct FsmHolder
	{
		public Fsm Fsm;
	}

	[SerializeField]
	private FsmHolder m_holder;

	/// <summary>
	/// The FSM this component runs; code builds it through it (the stand-in's entry to building by code).
	/// </summary>
	public Fsm Fsm
	{
		get
		{
			if (m_holder.Fsm == null)
			{
				m_holder.Fsm = new Fsm(this);
			}
			else if (m_holder.Fsm.Owner != this)
			{
				// An instantiated clone still holds its original's FSM: it takes a copy of its own.
				m_holder.Fsm = m_holder.Fsm.CopyFor(this);
			}
			return m_holder.Fsm;
		}
	}

	/// <summary>
	/// The events the FSM's transitions use.
	/// </summary>
	public FsmEvent[] FsmEvents
	{
		get { return Fsm.Events; }
	}

	public FsmVariables FsmVariables
	{
		get { return Fsm.Variables; }
	}

	/// <summary>
	/// Sends the event of this name to the FSM.
	/// </summary>
	public void SendEvent(string p_eventName)
	{
		Fsm.Event(p_eventName);
	}

	private void Start()
	{
		Fsm.Start();
	}

	private void Update()
	{
		Fsm.Update();
	}
}
