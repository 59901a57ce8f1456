// Stand-in for the game engine's scripting API (UnityEngine): Quaternion, rotations computed for real.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A rotation. Euler angles follow the engine's order: z, then x, then y (degrees), and eulerAngles returns
	/// values in 0..360.
	/// </summary>
	[Serializable]
	public struct Quaternion
	{
		/// <summary>
		/// The components are internal in this stub, unlike Unity, where x, y, z and w are public
		/// fields that any script can read and write.
		/// </summary>
		internal float x;
		internal float y;
		internal float z;
		internal float w;

		/// <summary>
		/// This four-float constructor is internal in this stub, unlike Unity, where it is public
		/// and game code can build a quaternion from its components.
		/// </summary>
		internal Quaternion(float p_x, float p_y, float p_z, float p_w)
		{
			x = p_x;
			y = p_y;
			z = p_z;
			w = p_w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		#region Euler angles

		/// <summary>The rotation as Euler angles in degrees (each 0..360).</summary>
		public Vector3 eulerAngles
		{
			// Only a getter in this stub; in Unity eulerAngles can also be set, which rebuilds the
			// rotation from the given angles.
			get
			{
				// Rotation matrix entries of R = Ry * Rx * Rz.
				float l_m12 = 2f * (y * z - x * w);
				float l_sinX = Mathf.Clamp(-l_m12, -1f, 1f);
				double l_ex = Math.Asin(l_sinX);
				double l_ey;
				double l_ez;
				if (Math.Abs(l_sinX) < 0.9999f)
				{
					float l_m02 = 2f * (x * z + y * w);
					float l_m22 = 1f - 2f * (x * x + y * y);
					float l_m10 = 2f * (x * y + z * w);
					float l_m11 = 1f - 2f * (x * x + z * z);
					l_ey = Math.Atan2(l_m02, l_m22);
					l_ez = Math.Atan2(l_m10, l_m11);
				}
				else
				{
					float l_m20 = 2f * (x * z - y * w);
					float l_m00 = 1f - 2f * (y * y + z * z);
					l_ey = Math.Atan2(-l_m20, l_m00);
					l_ez = 0.0;
				}
				return new Vector3(WrapDegrees(l_ex), WrapDegrees(l_ey), WrapDegrees(l_ez));
			}
		}

		private static float WrapDegrees(double p_radians)
		{
			float l_degrees = (float)(p_radians * 180.0 / Math.PI);
			l_degrees %= 360f;
			if (l_degrees < 0f)
			{
				l_degrees += 360f;
			}
			// Also turns -0 into 0.
			return l_degrees >= 360f || l_degrees == 0f ? 0f : l_degrees;
		}

		/// <summary>Rotates z degrees around z, then x around x, then y around y.</summary>
		public static Quaternion Euler(float p_x, float p_y, float p_z)
		{
			return AngleAxis(p_y, Vector3.up) * AngleAxis(p_x, Vector3.right) * AngleAxis(p_z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 p_euler)
		{
			return Euler(p_euler.x, p_euler.y, p_euler.z);
		}

		#endregion

		#region Construction

		/// <summary>A rotation of p_angle degrees around p_axis.</summary>
		public static Quaternion AngleAxis(float p_angle, Vector3 p_axis)
		{
			Vector3 l_axis = p_axis.normalized;
			if (l_axis.sqrMagnitude < 0.5f)
			{
				return identity;
			}
			double l_half = p_angle * Math.PI / 360.0;
			float l_sin = (float)Math.Sin(l_half);
			return new Quaternion(l_axis.x * l_sin, l_axis.y * l_sin, l_axis.z * l_sin, (float)Math.Cos(l_half));
		}

		/// <summary>The rotation whose forward is p_forward and whose up is as close to p_up as it can be.</summary>
		public static Quaternion LookRotation(Vector3 p_forward, Vector3 p_up)
		{
			Vector3 l_z = p_forward.normalized;
			if (l_z.sqrMagnitude < 0.5f)
			{
				// A zero forward gives identity without any message in this stub, whereas Unity
				// also returns identity but logs that the look rotation viewing vector is zero.
				return identity;
			}
			Vector3 l_x = Vector3.Cross(p_up, l_z);
			if (l_x.sqrMagnitude < 1e-12f)
			{
				return FromToRotation(Vector3.forward, l_z);
			}
			l_x = l_x.normalized;
			Vector3 l_y = Vector3.Cross(l_z, l_x);
			return FromBasis(l_x, l_y, l_z);
		}

		public static Quaternion LookRotation(Vector3 p_forward)
		{
			return LookRotation(p_forward, Vector3.up);
		}

		/// <summary>The shortest rotation that turns direction p_from into direction p_to.</summary>
		public static Quaternion FromToRotation(Vector3 p_from, Vector3 p_to)
		{
			Vector3 l_from = p_from.normalized;
			Vector3 l_to = p_to.normalized;
			float l_dot = Vector3.Dot(l_from, l_to);
			if (l_dot > 0.999999f)
			{
				return identity;
			}
			if (l_dot < -0.999999f)
			{
				Vector3 l_axis = Vector3.Cross(Vector3.right, l_from);
				if (l_axis.sqrMagnitude < 1e-6f)
				{
					l_axis = Vector3.Cross(Vector3.up, l_from);
				}
				return AngleAxis(180f, l_axis);
			}
			return AngleAxis(Vector3.Angle(l_from, l_to), Vector3.Cross(l_from, l_to));
		}

		/// <summary>The quaternion of the rotation matrix with columns p_x, p_y, p_z (orthonormal).</summary>
		private static Quaternion FromBasis(Vector3 p_x, Vector3 p_y, Vector3 p_z)
		{
			float l_m00 = p_x.x, l_m01 = p_y.x, l_m02 = p_z.x;
			float l_m10 = p_x.y, l_m11 = p_y.y, l_m12 = p_z.y;
			float l_m20 = p_x.z, l_m21 = p_y.z, l_m22 = p_z.z;
			float l_trace = l_m00 + l_m11 + l_m22;
			Quaternion l_q;
			if (l_trace > 0f)
			{
				float l_s = (float)Math.Sqrt(l_trace + 1f) * 2f;
				l_q = new Quaternion((l_m21 - l_m12) / l_s, (l_m02 - l_m20) / l_s, (l_m10 - l_m01) / l_s, 0.25f * l_s);
			}
			else if (l_m00 > l_m11 && l_m00 > l_m22)
			{
				float l_s = (float)Math.Sqrt(1f + l_m00 - l_m11 - l_m22) * 2f;
				l_q = new Quaternion(0.25f * l_s, (l_m01 + l_m10) / l_s, (l_m02 + l_m20) / l_s, (l_m21 - l_m12) / l_s);
			}
			else if (l_m11 > l_m22)
			{
				float l_s = (float)Math.Sqrt(1f + l_m11 - l_m00 - l_m22) * 2f;
				l_q = new Quaternion((l_m01 + l_m10) / l_s, 0.25f * l_s, (l_m12 + l_m21) / l_s, (l_m02 - l_m20) / l_s);
			}
			else
			{
				float l_s = (float)Math.Sqrt(1f + l_m22 - l_m00 - l_m11) * 2f;
				l_q = new Quaternion((l_m02 + l_m20) / l_s, (l_m12 + l_m21) / l_s, 0.25f * l_s, (l_m10 - l_m01) / l_s);
			}
			return Normalized(l_q);
		}

		#endregion

		#region Math

		private static float Dot(Quaternion p_a, Quaternion p_b)
		{
			return p_a.x * p_b.x + p_a.y * p_b.y + p_a.z * p_b.z + p_a.w * p_b.w;
		}

		/// <summary>The angle in degrees between two rotations.</summary>
		public static float Angle(Quaternion p_a, Quaternion p_b)
		{
			float l_dot = Math.Min(Math.Abs(Dot(p_a, p_b)), 1f);
			return l_dot > 0.999999f ? 0f : (float)(Math.Acos(l_dot) * 2.0 * 180.0 / Math.PI);
		}

		public static Quaternion Inverse(Quaternion p_rotation)
		{
			float l_norm = Dot(p_rotation, p_rotation);
			if (l_norm <= 0f)
			{
				return identity;
			}
			return new Quaternion(-p_rotation.x / l_norm, -p_rotation.y / l_norm, -p_rotation.z / l_norm, p_rotation.w / l_norm);
		}

		/// <summary>Spherical interpolation, t clamped to 0..1, along the shorter arc.</summary>
		public static Quaternion Slerp(Quaternion p_a, Quaternion p_b, float p_t)
		{
			p_t = Mathf.Clamp01(p_t);
			float l_dot = Dot(p_a, p_b);
			if (l_dot < 0f)
			{
				p_b = new Quaternion(-p_b.x, -p_b.y, -p_b.z, -p_b.w);
				l_dot = -l_dot;
			}
			if (l_dot > 0.9995f)
			{
				return Blend(p_a, p_b, 1f - p_t, p_t);
			}
			double l_theta = Math.Acos(l_dot);
			double l_sin = Math.Sin(l_theta);
			float l_wa = (float)(Math.Sin((1.0 - p_t) * l_theta) / l_sin);
			float l_wb = (float)(Math.Sin(p_t * l_theta) / l_sin);
			return Blend(p_a, p_b, l_wa, l_wb);
		}

		/// <summary>Linear interpolation (normalized), t clamped to 0..1, along the shorter arc.</summary>
		public static Quaternion Lerp(Quaternion p_a, Quaternion p_b, float p_t)
		{
			p_t = Mathf.Clamp01(p_t);
			if (Dot(p_a, p_b) < 0f)
			{
				p_b = new Quaternion(-p_b.x, -p_b.y, -p_b.z, -p_b.w);
			}
			return Blend(p_a, p_b, 1f - p_t, p_t);
		}

		private static Quaternion Blend(Quaternion p_a, Quaternion p_b, float p_wa, float p_wb)
		{
			return Normalized(new Quaternion(p_a.x * p_wa + p_b.x * p_wb, p_a.y * p_wa + p_b.y * p_wb, p_a.z * p_wa + p_b.z * p_wb, p_a.w * p_wa + p_b.w * p_wb));
		}

		private static Quaternion Normalized(Quaternion p_q)
		{
			float l_length = (float)Math.Sqrt(Dot(p_q, p_q));
			if (l_length < 1e-8f)
			{
				return identity;
			}
			return new Quaternion(p_q.x / l_length, p_q.y / l_length, p_q.z / l_length, p_q.w / l_length);
		}

		#endregion

		#region Operators

		/// <summary>Combines rotations: p_rhs first, then p_lhs.</summary>
		public static Quaternion operator *(Quaternion p_lhs, Quaternion p_rhs)
		{
			return new Quaternion(
				p_lhs.w * p_rhs.x + p_lhs.x * p_rhs.w + p_lhs.y * p_rhs.z - p_lhs.z * p_rhs.y,
				p_lhs.w * p_rhs.y + p_lhs.y * p_rhs.w + p_lhs.z * p_rhs.x - p_lhs.x * p_rhs.z,
				p_lhs.w * p_rhs.z + p_lhs.z * p_rhs.w + p_lhs.x * p_rhs.y - p_lhs.y * p_rhs.x,
				p_lhs.w * p_rhs.w - p_lhs.x * p_rhs.x - p_lhs.y * p_rhs.y - p_lhs.z * p_rhs.z);
		}

		/// <summary>Rotates a vector.</summary>
		public static Vector3 operator *(Quaternion p_rotation, Vector3 p_point)
		{
			float l_x2 = p_rotation.x * 2f;
			float l_y2 = p_rotation.y * 2f;
			float l_z2 = p_rotation.z * 2f;
			float l_xx = p_rotation.x * l_x2;
			float l_yy = p_rotation.y * l_y2;
			float l_zz = p_rotation.z * l_z2;
			float l_xy = p_rotation.x * l_y2;
			float l_xz = p_rotation.x * l_z2;
			float l_yz = p_rotation.y * l_z2;
			float l_wx = p_rotation.w * l_x2;
			float l_wy = p_rotation.w * l_y2;
			float l_wz = p_rotation.w * l_z2;
			return new Vector3(
				(1f - (l_yy + l_zz)) * p_point.x + (l_xy - l_wz) * p_point.y + (l_xz + l_wy) * p_point.z,
				(l_xy + l_wz) * p_point.x + (1f - (l_xx + l_zz)) * p_point.y + (l_yz - l_wx) * p_point.z,
				(l_xz - l_wy) * p_point.x + (l_yz + l_wx) * p_point.y + (1f - (l_xx + l_yy)) * p_point.z);
		}

		/// <summary>True when both describe (almost) the same rotation.</summary>
		public static bool operator ==(Quaternion p_a, Quaternion p_b)
		{
			return Dot(p_a, p_b) > 0.999999f;
		}

		public static bool operator !=(Quaternion p_a, Quaternion p_b)
		{
			return !(p_a == p_b);
		}

		public override bool Equals(object p_other)
		{
			if (!(p_other is Quaternion))
			{
				return false;
			}
			Quaternion l_other = (Quaternion)p_other;
			return x.Equals(l_other.x) && y.Equals(l_other.y) && z.Equals(l_other.z) && w.Equals(l_other.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		#endregion
	}
}
