// Stand-in for the game engine's scripting API (UnityEngine): GUI, GUILayout, GUILayoutOption and Gizmos (immediate-mode drawing; nothing is drawn or clicked).
namespace UnityEngine
{
	/// <summary>Immediate-mode GUI controls: nothing is drawn.</summary>
	public static class GUI
	{
		public static void Box(Rect p_position, string p_text)
		{
		}
	}

	/// <summary>A layout setting for a GUILayout control (its fixed width).</summary>
	public sealed class GUILayoutOption
	{
		internal readonly float m_width;

		internal GUILayoutOption(float p_width)
		{
			m_width = p_width;
		}
	}

	/// <summary>
	/// Immediate-mode GUI with automatic layout. Nothing is drawn and no one clicks or types: buttons return
	/// false, text fields and toggles return the value they were given.
	/// </summary>
	public static class GUILayout
	{
		public static GUILayoutOption Width(float p_width)
		{
			return new GUILayoutOption(p_width);
		}

		public static void Label(string p_text, params GUILayoutOption[] p_options)
		{
		}

		/// <summary>A button: false, as nothing is clicked.</summary>
		public static bool Button(string p_text, params GUILayoutOption[] p_options)
		{
			return false;
		}

		/// <summary>A text field: returns the text unchanged, as nothing is typed.</summary>
		public static string TextField(string p_text, params GUILayoutOption[] p_options)
		{
			return p_text;
		}

		/// <summary>A toggle: returns the value unchanged, as nothing is clicked.</summary>
		public static bool Toggle(bool p_value, string p_text, params GUILayoutOption[] p_options)
		{
			return p_value;
		}

		public static void BeginArea(Rect p_screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] p_options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] p_options)
		{
		}

		public static void EndVertical()
		{
		}
	}

	/// <summary>Editor gizmos: the colour is kept, nothing is drawn.</summary>
	public static class Gizmos
	{
		private static Color s_color = Color.white;

		public static Color color
		{
			get { return s_color; }
			set { s_color = value; }
		}

		public static void DrawLine(Vector3 p_from, Vector3 p_to)
		{
		}

		public static void DrawSphere(Vector3 p_center, float p_radius)
		{
		}
	}
}
