// Stand-in for PlayMaker (HutongGames.PlayMaker): Fsm, the state machine a PlayMakerFSM runs, with the stand-in's own API to build it by code.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// A state machine: named states, each with its actions and its transitions by event name, plus global
	/// transitions that apply in any state. The graphs PlayMaker keeps as editor assets are not in the tree, so
	/// the stand-in runs what code builds with its own API (region "Building by code", not PlayMaker API):
	/// AddState, AddTransition, AddGlobalTransition, StartState; ActiveStateName tells the current state.
	/// Running: the start state is entered when the PlayMakerFSM starts. Entering a state calls each action's
	/// OnEnter in order; each frame the actions not finished get OnUpdate; when every action of the state has
	/// called Finish the FINISHED event is sent. An event follows the active state's transition of that name,
	/// else the global one, else does nothing; it takes effect at once: the active state's entered actions
	/// get OnExit, the target is entered, and the actions of the left state that have not run yet this pass
	/// are skipped.
	/// </summary>
	public class Fsm
	{
		private const string c_finishedEvent = "FINISHED";

		/// <summary>
		/// A state: its actions and its transitions (event name to target state name).
		/// </summary>
		private class State
		{
			public string Name;
			public FsmStateAction[] Actions;
			public readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();
			/// <summary>How many actions got OnEnter in the current stay.</summary>
			public int Entered;
		}

		private readonly PlayMakerFSM m_owner;
		private readonly FsmVariables m_variables;
		private readonly Dictionary<string, State> m_states = new Dictionary<string, State>();
		private readonly Dictionary<string, string> m_globalTransitions = new Dictionary<string, string>();
		private readonly List<FsmEvent> m_events = new List<FsmEvent>();
		private string m_startState;
		private State m_active;
		/// <summary>Counts state entries, so a pass over a state's actions can tell that an action left it.</summary>
		private int m_entries;

		internal Fsm(PlayMakerFSM p_owner) : this(p_owner, new FsmVariables())
		{
		}

		private Fsm(PlayMakerFSM p_owner, FsmVariables p_variables)
		{
			m_owner = p_owner;
			m_variables = p_variables;
		}

		/// <summary>
		/// Name of the GameObject the FSM is on (read when asked, so a renamed object gives its new name).
		/// </summary>
		public string GameObjectName
		{
			get { return m_owner.gameObject.name; }
		}

		public FsmVariables Variables
		{
			get { return m_variables; }
		}

		/// <summary>
		/// Sends the event to this FSM. A null event (an action field left empty) does nothing.
		/// </summary>
		public void Event(FsmEvent p_event)
		{
			if (p_event != null)
			{
				Event(p_event.Name);
			}
		}

		#region Building by code (the stand-in's own API)

		/// <summary>
		/// Adds a state with its actions, run in the given order. The first state added is the start state
		/// unless StartState says otherwise.
		/// </summary>
		public void AddState(string p_name, params FsmStateAction[] p_actions)
		{
			State l_state = new State();
			l_state.Name = p_name;
			l_state.Actions = p_actions;
			foreach (FsmStateAction l_action in p_actions)
			{
				l_action.Bind(this);
			}
			m_states.Add(p_name, l_state);

			if (m_startState == null)
			{
				m_startState = p_name;
			}
		}

		/// <summary>
		/// In state p_fromState, the event named p_eventName leads to state p_toState.
		/// </summary>
		public void AddTransition(string p_fromState, string p_eventName, string p_toState)
		{
			m_states[p_fromState].Transitions[p_eventName] = p_toState;
			AddEvent(p_eventName);
		}

		/// <summary>
		/// In any state, the event named p_eventName leads to state p_toState (unless the state has its own
		/// transition for it).
		/// </summary>
		public void AddGlobalTransition(string p_eventName, string p_toState)
		{
			m_globalTransitions[p_eventName] = p_toState;
			AddEvent(p_eventName);
		}

		/// <summary>
		/// The state entered when the FSM starts; by default the first state added.
		/// </summary>
		public string StartState
		{
			get { return m_startState; }
			set { m_startState = value; }
		}

		/// <summary>
		/// Name of the state the FSM is in, or null before it starts.
		/// </summary>
		public string ActiveStateName
		{
			get { return m_active == null ? null : m_active.Name; }
		}

		#endregion

		#region Used by PlayMakerFSM

		internal PlayMakerFSM Owner
		{
			get { return m_owner; }
		}

		/// <summary>
		/// The events the FSM's transitions use, in the order they were first named.
		/// </summary>
		internal FsmEvent[] Events
		{
			get { return m_events.ToArray(); }
		}

		internal void Event(string p_eventName)
		{
			string l_target = null;
			if (m_active == null || !m_active.Transitions.TryGetValue(p_eventName, out l_target))
			{
				m_globalTransitions.TryGetValue(p_eventName, out l_target);
			}

			if (l_target != null)
			{
				Enter(m_states[l_target]);
			}
		}

		/// <summary>
		/// Enters the start state, unless an event already brought the FSM into a state.
		/// </summary>
		internal void Start()
		{
			if (m_active == null && m_startState != null)
			{
				Enter(m_states[m_startState]);
			}
		}

		/// <summary>
		/// One frame: OnUpdate for the active state's actions that have not finished, then FINISHED if that
		/// finished them all.
		/// </summary>
		internal void Update()
		{
			State l_state = m_active;
			if (l_state == null || AllFinished(l_state))
			{
				return;
			}

			int l_entry = m_entries;
			foreach (FsmStateAction l_action in l_state.Actions)
			{
				if (!l_action.IsFinished)
				{
					l_action.OnUpdate();
					if (m_entries != l_entry)
					{
						return;
					}
				}
			}

			if (AllFinished(l_state))
			{
				Event(c_finishedEvent);
			}
		}

		/// <summary>
		/// A copy for another PlayMakerFSM (an instantiated clone): same states, transitions and start state,
		/// copies of the variables and actions, not started.
		/// </summary>
		internal Fsm CopyFor(PlayMakerFSM p_owner)
		{
			Dictionary<NamedVariable, NamedVariable> l_map = new Dictionary<NamedVariable, NamedVariable>();
			Fsm l_copy = new Fsm(p_owner, m_variables.Copy(l_map));
			foreach (State l_state in m_states.Values)
			{
				FsmStateAction[] l_actions = new FsmStateAction[l_state.Actions.Length];
				for (int i = 0; i < l_actions.Length; i++)
				{
					l_actions[i] = l_state.Actions[i].CopyFor(l_copy, l_map);
				}
				l_copy.AddState(l_state.Name, l_actions);
				foreach (KeyValuePair<string, string> l_transition in l_state.Transitions)
				{
					l_copy.m_states[l_state.Name].Transitions.Add(l_transition.Key, l_transition.Value);
				}
			}
			foreach (KeyValuePair<string, string> l_transition in m_globalTransitions)
			{
				l_copy.m_globalTransitions.Add(l_transition.Key, l_transition.Value);
			}
			l_copy.m_events.AddRange(m_events);
			l_copy.m_startState = m_startState;
			return l_copy;
		}

		#endregion

		private void AddEvent(string p_eventName)
		{
			foreach (FsmEvent l_event in m_events)
			{
				if (l_event.Name == p_eventName)
				{
					return;
				}
			}
			m_events.Add(new FsmEvent(p_eventName));
		}

		private void Enter(State p_state)
		{
			if (m_active != null)
			{
				State l_left = m_active;
				for (int i = 0; i < l_left.Entered; i++)
				{
					l_left.Actions[i].OnExit();
				}
			}

			m_active = p_state;
			int l_entry = ++m_entries;
			p_state.Entered = 0;
			foreach (FsmStateAction l_action in p_state.Actions)
			{
				l_action.Begin();
			}

			foreach (FsmStateAction l_action in p_state.Actions)
			{
				p_state.Entered++;
				l_action.OnEnter();
				if (m_entries != l_entry)
				{
					return;
				}
			}

			if (AllFinished(p_state))
			{
				Event(c_finishedEvent);
			}
		}

		private static bool AllFinished(State p_state)
		{
			foreach (FsmStateAction l_action in p_state.Actions)
			{
				if (!l_action.IsFinished)
				{
					return false;
				}
			}
			return true;
		}
	}
}
