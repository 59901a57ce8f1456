// Stand-in for PlayMaker (HutongGames.PlayMaker): the attributes that mark actions and their fields for the editor.
namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Stock action categories named by the actions in the tree.
	/// </summary>
	public enum ActionCategory
	{
		Logic,
		Math
	}

	/// <summary>
	/// Puts an action in a category of the editor's action browser; a category is a stock one or any name.
	/// </summary>
	public class ActionCategoryAttribute : System.Attribute
	{
		public ActionCategoryAttribute(string p_category)
		{
		}

		public ActionCategoryAttribute(ActionCategory p_category)
		{
		}
	}

	/// <summary>
	/// Editor tooltip for an action or one of its fields.
	/// </summary>
	public class TooltipAttribute : System.Attribute
	{
		public TooltipAttribute(string p_text)
		{
		}
	}

	/// <summary>
	/// Kinds of editor hint for an action field.
	/// </summary>
	public enum UIHint
	{
		/// <summary>The field must be bound to an FSM variable.</summary>
		Variable
	}

	/// <summary>
	/// Tells the editor how to show an action field.
	/// </summary>
	public class UIHintAttribute : System.Attribute
	{
		public UIHintAttribute(UIHint p_hint)
		{
		}
	}

	/// <summary>
	/// Marks an action field the editor wants filled in.
	/// </summary>
	public class RequiredFieldAttribute : System.Attribute
	{
	}
}
