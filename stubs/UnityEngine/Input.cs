// Stand-in for the game engine's scripting API (UnityEngine): Input, fed by the host (Host.PressKey, SetAxis, ...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keys, mouse and axes as the host set them. GetKeyDown/GetKeyUp hold during the first frame after the
	/// press/release; mouse button n is also KeyCode.Mouse0 + n.
	/// </summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_pressedSinceFrame = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_releasedSinceFrame = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		private static Vector3 s_mousePosition;

		#region Queries

		public static bool GetKey(KeyCode p_key)
		{
			return s_held.Contains(p_key);
		}

		/// <summary>True during the frame after the key was pressed.</summary>
		public static bool GetKeyDown(KeyCode p_key)
		{
			return s_down.Contains(p_key);
		}

		/// <summary>By key name (e.g. "f9", "space").</summary>
		public static bool GetKeyDown(string p_name)
		{
			KeyCode l_key;
			return Enum.TryParse(p_name.Replace(" ", ""), true, out l_key) && GetKeyDown(l_key);
		}

		/// <summary>True during the frame after the key was released.</summary>
		public static bool GetKeyUp(KeyCode p_key)
		{
			return s_up.Contains(p_key);
		}

		public static bool GetMouseButton(int p_button)
		{
			return GetKey(KeyCode.Mouse0 + p_button);
		}

		public static bool GetMouseButtonDown(int p_button)
		{
			return GetKeyDown(KeyCode.Mouse0 + p_button);
		}

		/// <summary>The value the host set for the axis (0 when never set).</summary>
		public static float GetAxis(string p_axis)
		{
			float l_value;
			return s_axes.TryGetValue(p_axis, out l_value) ? l_value : 0f;
		}

		public static float GetAxisRaw(string p_axis)
		{
			return GetAxis(p_axis);
		}

		/// <summary>Any key or mouse button held.</summary>
		public static bool anyKey
		{
			get { return s_held.Count > 0; }
		}

		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		#endregion

		#region Host side

		internal static void Press(KeyCode p_key)
		{
			if (s_held.Add(p_key))
			{
				s_pressedSinceFrame.Add(p_key);
			}
		}

		internal static void Release(KeyCode p_key)
		{
			if (s_held.Remove(p_key))
			{
				s_releasedSinceFrame.Add(p_key);
			}
		}

		internal static void SetAxis(string p_axis, float p_value)
		{
			s_axes[p_axis] = p_value;
		}

		internal static void SetMousePosition(Vector3 p_position)
		{
			s_mousePosition = p_position;
		}

		/// <summary>At the start of a frame: the edges seen since the last frame become this frame's down/up.</summary>
		internal static void BeginFrame()
		{
			s_down.Clear();
			s_down.UnionWith(s_pressedSinceFrame);
			s_pressedSinceFrame.Clear();
			s_up.Clear();
			s_up.UnionWith(s_releasedSinceFrame);
			s_releasedSinceFrame.Clear();
		}

		internal static void Reset()
		{
			s_held.Clear();
			s_pressedSinceFrame.Clear();
			s_releasedSinceFrame.Clear();
			s_down.Clear();
			s_up.Clear();
			s_axes.Clear();
			s_mousePosition = Vector3.zero;
		}

		#endregion
	}
}
