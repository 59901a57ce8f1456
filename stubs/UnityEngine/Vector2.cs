// Stand-in for the game engine's scripting API (UnityEngine): Vector2, a 2D vector computed for real.
using System;

namespace UnityEngine
{
	/// <summary>A 2D vector or point.</summary>
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float p_x, float p_y)
		{
			x = p_x;
			y = p_y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		#region Operators

		public static Vector2 operator +(Vector2 p_a, Vector2 p_b)
		{
			return new Vector2(p_a.x + p_b.x, p_a.y + p_b.y);
		}

		public static Vector2 operator *(Vector2 p_a, float p_d)
		{
			return new Vector2(p_a.x * p_d, p_a.y * p_d);
		}

		/// <summary>True when the vectors are within a very small distance of each other.</summary>
		public static bool operator ==(Vector2 p_a, Vector2 p_b)
		{
			float l_dx = p_a.x - p_b.x;
			float l_dy = p_a.y - p_b.y;
			return l_dx * l_dx + l_dy * l_dy < 1e-10f;
		}

		public static bool operator !=(Vector2 p_a, Vector2 p_b)
		{
			return !(p_a == p_b);
		}

		public override bool Equals(object p_other)
		{
			if (!(p_other is Vector2))
			{
				return false;
			}
			Vector2 l_other = (Vector2)p_other;
			return x.Equals(l_other.x) && y.Equals(l_other.y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		/// <summary>Drops z.</summary>
		public static implicit operator Vector2(Vector3 p_vector)
		{
			return new Vector2(p_vector.x, p_vector.y);
		}

		/// <summary>z becomes 0.</summary>
		public static implicit operator Vector3(Vector2 p_vector)
		{
			return new Vector3(p_vector.x, p_vector.y, 0f);
		}

		#endregion
	}
}
