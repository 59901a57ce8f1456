// Stand-in for the game engine's scripting API (UnityEngine): GUI, GUILayout, GUILayoutOption and Gizmos (immediate-mode drawing; nothing is drawn; the host sees the controls asked for and may click a button).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Immediate-mode GUI controls: nothing is drawn; each control asked for in the frame's OnGUI pass is noted.</summary>
	public static class GUI
	{
		public static void Box(Rect p_position, string p_text)
		{
			GuiPass.Note("Box", p_text);
		}
	}

	/// <summary>
	/// The frame's OnGUI pass as the host sees it (the stand-in's own, read through Host): the controls asked for,
	/// as "Kind:text", and the button text the host clicks in the next pass.
	/// </summary>
	internal static class GuiPass
	{
		private static List<string> s_controls = new List<string>();
		private static List<string> s_lastControls = new List<string>();
		private static string s_click;
		private static bool s_clicked;

		/// <summary>The controls of the last pass, in order.</summary>
		internal static List<string> LastControls
		{
			get { return s_lastControls; }
		}

		internal static void Click(string p_text)
		{
			s_click = p_text;
		}

		internal static void Note(string p_kind, string p_text)
		{
			s_controls.Add(p_kind + ":" + p_text);
		}

		/// <summary>Whether the button with this text is the one clicked (true once per click).</summary>
		internal static bool Clicked(string p_text)
		{
			if (s_click != null && s_click == p_text && !s_clicked)
			{
				s_clicked = true;
				return true;
			}
			return false;
		}

		internal static void Begin()
		{
			s_controls = new List<string>();
			s_clicked = false;
		}

		/// <summary>Ends the pass: its controls become the last ones; a click that happened is done.</summary>
		internal static void End()
		{
			s_lastControls = s_controls;
			if (s_clicked)
			{
				s_click = null;
			}
		}

		internal static void Reset()
		{
			s_controls = new List<string>();
			s_lastControls = new List<string>();
			s_click = null;
			s_clicked = false;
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
	/// Immediate-mode GUI with automatic layout. Nothing is drawn and no one types: a button returns true only in
	/// the pass where the host clicks it (Host.ClickGuiButton), text fields and toggles return the value they were
	/// given. Each control is noted for the host (Host.GuiControls).
	/// </summary>
	public static class GUILayout
	{
		public static GUILayoutOption Width(float p_width)
		{
			return new GUILayoutOption(p_width);
		}

		public static void Label(string p_text, params GUILayoutOption[] p_options)
		{
			GuiPass.Note("Label", p_text);
		}

		/// <summary>A button: true in the pass where the host clicks it.</summary>
		public static bool Button(string p_text, params GUILayoutOption[] p_options)
		{
			GuiPass.Note("Button", p_text);
			return GuiPass.Clicked(p_text);
		}

		/// <summary>A text field: returns the text unchanged, as nothing is typed.</summary>
		public static string TextField(string p_text, params GUILayoutOption[] p_options)
		{
			GuiPass.Note("TextField", p_text);
			return p_text;
		}

		/// <summary>A toggle: returns the value unchanged, as nothing is clicked.</summary>
		public static bool Toggle(bool p_value, string p_text, params GUILayoutOption[] p_options)
		{
			GuiPass.Note("Toggle", p_text);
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
