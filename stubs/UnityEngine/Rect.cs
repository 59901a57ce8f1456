// Stand-in for the game engine's scripting API (UnityEngine): Rect, a 2D rectangle.
using System;

namespace UnityEngine
{
	/// <summary>A 2D rectangle given by its corner (x, y) and its size.</summary>
	[Serializable]
	public struct Rect
	{
		private float m_x;
		private float m_y;
		private float m_width;
		private float m_height;

		public Rect(float p_x, float p_y, float p_width, float p_height)
		{
			m_x = p_x;
			m_y = p_y;
			m_width = p_width;
			m_height = p_height;
		}

		#region Position and size

		public float x
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public float y
		{
			get { return m_y; }
			set { m_y = value; }
		}

		public float width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public float height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		/// <summary>The left edge; setting it keeps the right edge where it is.</summary>
		public float xMin
		{
			get { return m_x; }
			set { float l_xMax = xMax; m_x = value; m_width = l_xMax - m_x; }
		}

		/// <summary>The bottom edge; setting it keeps the top edge where it is.</summary>
		public float yMin
		{
			get { return m_y; }
			set { float l_yMax = yMax; m_y = value; m_height = l_yMax - m_y; }
		}

		/// <summary>The right edge; setting it changes the width.</summary>
		public float xMax
		{
			get { return m_x + m_width; }
			set { m_width = value - m_x; }
		}

		/// <summary>The top edge; setting it changes the height.</summary>
		public float yMax
		{
			get { return m_y + m_height; }
			set { m_height = value - m_y; }
		}

		#endregion

		#region Equality

		public static bool operator ==(Rect p_a, Rect p_b)
		{
			return p_a.m_x == p_b.m_x && p_a.m_y == p_b.m_y && p_a.m_width == p_b.m_width && p_a.m_height == p_b.m_height;
		}

		public static bool operator !=(Rect p_a, Rect p_b)
		{
			return !(p_a == p_b);
		}

		public override bool Equals(object p_other)
		{
			return p_other is Rect && this == (Rect)p_other;
		}

		public override int GetHashCode()
		{
			return m_x.GetHashCode() ^ (m_width.GetHashCode() << 2) ^ (m_y.GetHashCode() >> 2) ^ (m_height.GetHashCode() >> 1);
		}

		#endregion
	}
}
