// Stand-in for the game engine's scripting API (UnityEngine): Vector3, a 3D vector computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 3D vector or point.</summary>
	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float p_x, float p_y, float p_z)
		{
			x = p_x;
			y = p_y;
			z = p_z;
		}

		#region Constants

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		#endregion

		#region Length and direction

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		/// <summary>This vector with length 1 (zero when the vector is too short to tell a direction).</summary>
		public Vector3 normalized
		{
			get
			{
				float l_length = magnitude;
				return l_length > 1e-5f ? this / l_length : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		#endregion

		#region Static math

		public static float Dot(Vector3 p_a, Vector3 p_b)
		{
			return p_a.x * p_b.x + p_a.y * p_b.y + p_a.z * p_b.z;
		}

		public static Vector3 Cross(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_a.y * p_b.z - p_a.z * p_b.y, p_a.z * p_b.x - p_a.x * p_b.z, p_a.x * p_b.y - p_a.y * p_b.x);
		}

		public static float Distance(Vector3 p_a, Vector3 p_b)
		{
			return (p_a - p_b).magnitude;
		}

		public static float SqrMagnitude(Vector3 p_vector)
		{
			return p_vector.sqrMagnitude;
		}

		/// <summary>The angle in degrees (0..180) between two directions.</summary>
		public static float Angle(Vector3 p_from, Vector3 p_to)
		{
			float l_denominator = (float)Math.Sqrt(p_from.sqrMagnitude * p_to.sqrMagnitude);
			if (l_denominator < 1e-15f)
			{
				return 0f;
			}
			float l_cos = Mathf.Clamp(Dot(p_from, p_to) / l_denominator, -1f, 1f);
			return (float)Math.Acos(l_cos) * Mathf.Rad2Deg;
		}

		/// <summary>Linear interpolation, t clamped to 0..1.</summary>
		public static Vector3 Lerp(Vector3 p_a, Vector3 p_b, float p_t)
		{
			p_t = Mathf.Clamp01(p_t);
			return new Vector3(p_a.x + (p_b.x - p_a.x) * p_t, p_a.y + (p_b.y - p_a.y) * p_t, p_a.z + (p_b.z - p_a.z) * p_t);
		}

		#endregion

		#region Operators

		public static Vector3 operator +(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
		}

		public static Vector3 operator -(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);
		}

		public static Vector3 operator -(Vector3 p_a)
		{
			return new Vector3(-p_a.x, -p_a.y, -p_a.z);
		}

		public static Vector3 operator *(Vector3 p_a, float p_d)
		{
			return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d);
		}

		public static Vector3 operator *(float p_d, Vector3 p_a)
		{
			return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d);
		}

		public static Vector3 operator /(Vector3 p_a, float p_d)
		{
			return new Vector3(p_a.x / p_d, p_a.y / p_d, p_a.z / p_d);
		}

		/// <summary>True when the vectors are within a very small distance of each other.</summary>
		public static bool operator ==(Vector3 p_a, Vector3 p_b)
		{
			return (p_a - p_b).sqrMagnitude < 1e-10f;
		}

		public static bool operator !=(Vector3 p_a, Vector3 p_b)
		{
			return !(p_a == p_b);
		}

		public override bool Equals(object p_other)
		{
			if (!(p_other is Vector3))
			{
				return false;
			}
			Vector3 l_other = (Vector3)p_other;
			return x.Equals(l_other.x) && y.Equals(l_other.y) && z.Equals(l_other.z);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return "(" + x.ToString("F1", CultureInfo.InvariantCulture) + ", " + y.ToString("F1", CultureInfo.InvariantCulture) + ", " + z.ToString("F1", CultureInfo.InvariantCulture) + ")";
		}

		#endregion
	}
}
