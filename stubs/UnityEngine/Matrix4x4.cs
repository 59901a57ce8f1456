// Stand-in for the game engine's scripting API (UnityEngine): Matrix4x4, a transformation matrix.
using System;

namespace UnityEngine
{
	/// <summary>A 4x4 transformation matrix (translation, rotation, scale).</summary>
	public struct Matrix4x4
	{
		// Row-major: m_rc is row r, column c. Only the upper 3x4 part is kept (the last row of a TRS is 0 0 0 1).
		private float m_00, m_01, m_02, m_03;
		private float m_10, m_11, m_12, m_13;
		private float m_20, m_21, m_22, m_23;

		/// <summary>The matrix that scales, then rotates, then translates.</summary>
		public static Matrix4x4 TRS(Vector3 p_position, Quaternion p_rotation, Vector3 p_scale)
		{
			Vector3 l_x = p_rotation * new Vector3(p_scale.x, 0f, 0f);
			Vector3 l_y = p_rotation * new Vector3(0f, p_scale.y, 0f);
			Vector3 l_z = p_rotation * new Vector3(0f, 0f, p_scale.z);
			Matrix4x4 l_m = new Matrix4x4();
			l_m.m_00 = l_x.x; l_m.m_01 = l_y.x; l_m.m_02 = l_z.x; l_m.m_03 = p_position.x;
			l_m.m_10 = l_x.y; l_m.m_11 = l_y.y; l_m.m_12 = l_z.y; l_m.m_13 = p_position.y;
			l_m.m_20 = l_x.z; l_m.m_21 = l_y.z; l_m.m_22 = l_z.z; l_m.m_23 = p_position.z;
			return l_m;
		}

		/// <summary>Transforms a direction (no translation).</summary>
		public Vector3 MultiplyVector(Vector3 p_vector)
		{
			return new Vector3(
				m_00 * p_vector.x + m_01 * p_vector.y + m_02 * p_vector.z,
				m_10 * p_vector.x + m_11 * p_vector.y + m_12 * p_vector.z,
				m_20 * p_vector.x + m_21 * p_vector.y + m_22 * p_vector.z);
		}
	}
}
