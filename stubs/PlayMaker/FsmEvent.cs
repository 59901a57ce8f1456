// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmEvent, an event an FSM reacts to by name.
namespace HutongGames.PlayMaker
{
	/// <summary>
	/// A named event. Transitions are looked up by the name, so two events of the same name are the same event.
	/// </summary>
	public class FsmEvent
	{
		private readonly string m_name;

		/// <summary>
		/// Makes an event of the given name (the stand-in's way to create events by code).
		/// </summary>
		public FsmEvent(string p_name)
		{
			m_name = p_name;
		}

		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// True for a missing event or one without a name, i.e. an action field left empty.
		/// </summary>
		public static bool IsNullOrEmpty(FsmEvent p_event)
		{
			return p_event == null || string.IsNullOrEmpty(p_event.m_name);
		}
	}
}
