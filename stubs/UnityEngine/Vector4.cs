// Stand-in for the game engine's scripting API (UnityEngine): Vector4, a 4D vector.
using System;

namespace UnityEngine
{
	/// <summary>A 4D vector (shader parameters).</summary>
	[Serializable]
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float p_x, float p_y, float p_z, float p_w)
		{
			x = p_x;
			y = p_y;
			z = p_z;
			w = p_w;
		}

		#region Equality

		/// <summary>True when the vectors are within a very small distance of each other.</summary>
		public static bool operator ==(Vector4 p_a, Vector4 p_b)
		{
			float l_dx = p_a.x - p_b.x;
			float l_dy = p_a.y - p_b.y;
			float l_dz = p_a.z - p_b.z;
			float l_dw = p_a.w - p_b.w;
			return l_dx * l_dx + l_dy * l_dy + l_dz * l_dz + l_dw * l_dw < 1e-10f;
		}

		public static bool operator !=(Vector4 p_a, Vector4 p_b)
		{
			return !(p_a == p_b);
		}

		public override bool Equals(object p_other)
		{
			if (!(p_other is Vector4))
			{
				return false;
			}
			Vector4 l_other = (Vector4)p_other;
			return x.Equals(l_other.x) && y.Equals(l_other.y) && z.Equals(l_other.z) && w.Equals(l_other.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		#endregion
	}
}
