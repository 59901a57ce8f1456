// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmVariables, an FSM's named variables.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// The named variables of one FSM. The FSM graphs that would declare them are not written, so a variable
	/// is made on the first ask for its name; code building an FSM gets its variables the same way and hands
	/// them to the actions' fields.
	/// </summary>
	public class FsmVariables
	{
		private readonly Dictionary<string, FsmFloat> m_floats = new Dictionary<string, FsmFloat>();
		private readonly Dictionary<string, FsmGameObject> m_gameObjects = new Dictionary<string, FsmGameObject>();

		/// <summary>
		/// The float variable of this name, made (0) on the first ask.
		/// </summary>
		public FsmFloat GetFsmFloat(string p_name)
		{
			FsmFloat l_variable;
			if (!m_floats.TryGetValue(p_name, out l_variable))
			{
				l_variable = new FsmFloat();
				m_floats.Add(p_name, l_variable);
			}
			return l_variable;
		}

		/// <summary>
		/// The GameObject variable of this name, made (null) on the first ask.
		/// </summary>
		public FsmGameObject GetFsmGameObject(string p_name)
		{
			FsmGameObject l_variable;
			if (!m_gameObjects.TryGetValue(p_name, out l_variable))
			{
				l_variable = new FsmGameObject();
				m_gameObjects.Add(p_name, l_variable);
			}
			return l_variable;
		}

		/// <summary>
		/// A copy holding copies of every variable; p_map receives each original with its copy.
		/// </summary>
		internal FsmVariables Copy(Dictionary<NamedVariable, NamedVariable> p_map)
		{
			FsmVariables l_copy = new FsmVariables();
			foreach (KeyValuePair<string, FsmFloat> l_pair in m_floats)
			{
				FsmFloat l_variable = (FsmFloat)l_pair.Value.Copy();
				l_copy.m_floats.Add(l_pair.Key, l_variable);
				p_map.Add(l_pair.Value, l_variable);
			}
			foreach (KeyValuePair<string, FsmGameObject> l_pair in m_gameObjects)
			{
				FsmGameObject l_variable = (FsmGameObject)l_pair.Value.Copy();
				l_copy.m_gameObjects.Add(l_pair.Key, l_variable);
				p_map.Add(l_pair.Value, l_variable);
			}
			return l_copy;
		}
	}
}
