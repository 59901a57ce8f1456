// Stand-in for the game engine's scripting API (UnityEngine): Bounds, an axis-aligned box.
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned box given by its center and size.</summary>
	[Serializable]
	public struct Bounds
	{
		private Vector3 m_center;
		private Vector3 m_extents;

		public Bounds(Vector3 p_center, Vector3 p_size)
		{
			m_center = p_center;
			m_extents = p_size * 0.5f;
		}

		#region Shape

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public Vector3 size
		{
			get { return m_extents * 2f; }
		}

		/// <summary>Half the size.</summary>
		public Vector3 extents
		{
			get { return m_extents; }
		}

		public Vector3 min
		{
			get { return m_center - m_extents; }
		}

		public Vector3 max
		{
			get { return m_center + m_extents; }
		}

		#endregion

		#region Operations

		/// <summary>Grows the box to hold the point.</summary>
		public void Encapsulate(Vector3 p_point)
		{
			Vector3 l_min = min;
			Vector3 l_max = max;
			SetMinMax(
				new Vector3(Math.Min(l_min.x, p_point.x), Math.Min(l_min.y, p_point.y), Math.Min(l_min.z, p_point.z)),
				new Vector3(Math.Max(l_max.x, p_point.x), Math.Max(l_max.y, p_point.y), Math.Max(l_max.z, p_point.z)));
		}

		/// <summary>Grows the box to hold the other box.</summary>
		public void Encapsulate(Bounds p_bounds)
		{
			Encapsulate(p_bounds.min);
			Encapsulate(p_bounds.max);
		}

		private void SetMinMax(Vector3 p_min, Vector3 p_max)
		{
			m_extents = (p_max - p_min) * 0.5f;
			m_center = p_min + m_extents;
		}

		#endregion
	}
}
