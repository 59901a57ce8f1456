// Stand-in for PlayMaker (HutongGames.PlayMaker): the FSM variable types (float, int, bool, GameObject).
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Common base of the FSM variable types. A variable is either one of its FSM's named variables
	/// (FsmVariables) or a value held by an action field alone.
	/// </summary>
	public abstract class NamedVariable
	{
		/// <summary>
		/// True when the action field is set to "None" (bound to no variable). Settable, so code that builds
		/// actions can mark a field None as the editor would.
		/// </summary>
		public bool IsNone { get; set; }

		/// <summary>
		/// A new variable of the same type holding the same value and IsNone (used when an FSM is copied).
		/// </summary>
		internal NamedVariable Copy()
		{
			return (NamedVariable)MemberwiseClone();
		}
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }

		public static implicit operator FsmFloat(float p_value)
		{
			FsmFloat l_variable = new FsmFloat();
			l_variable.Value = p_value;
			return l_variable;
		}
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
	}
}
