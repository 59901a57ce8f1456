// Stand-in for the game engine's scripting API (UnityEngine): Ray, an origin and a direction.
using System;

namespace UnityEngine
{
	/// <summary>A half-line from an origin along a direction (normalized on construction).</summary>
	public struct Ray
	{
		private Vector3 m_origin;
		private Vector3 m_direction;

		public Ray(Vector3 p_origin, Vector3 p_direction)
		{
			m_origin = p_origin;
			m_direction = p_direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_origin; }
			set { m_origin = value; }
		}

		/// <summary>The ray's direction, length 1.</summary>
		public Vector3 direction
		{
			get { return m_direction; }
		}
	}
}
