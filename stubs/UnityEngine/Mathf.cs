// Stand-in for the game engine's scripting API (UnityEngine): Mathf, float math helpers.
using System;

namespace UnityEngine
{
	/// <summary>Float math helpers.</summary>
	public static class Mathf
	{
		#region Constants

		public const float PI = (float)Math.PI;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		#endregion

		#region Basic functions

		public static float Abs(float p_value)
		{
			return Math.Abs(p_value);
		}

		public static int Abs(int p_value)
		{
			return Math.Abs(p_value);
		}

		public static float Max(float p_a, float p_b)
		{
			return p_a > p_b ? p_a : p_b;
		}

		public static int Max(int p_a, int p_b)
		{
			return p_a > p_b ? p_a : p_b;
		}

		public static float Min(float p_a, float p_b)
		{
			return p_a < p_b ? p_a : p_b;
		}

		public static int Min(int p_a, int p_b)
		{
			return p_a < p_b ? p_a : p_b;
		}

		public static float Clamp(float p_value, float p_min, float p_max)
		{
			if (p_value < p_min)
			{
				return p_min;
			}
			return p_value > p_max ? p_max : p_value;
		}

		public static int Clamp(int p_value, int p_min, int p_max)
		{
			if (p_value < p_min)
			{
				return p_min;
			}
			return p_value > p_max ? p_max : p_value;
		}

		public static float Clamp01(float p_value)
		{
			return Clamp(p_value, 0f, 1f);
		}

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign(float p_value)
		{
			return p_value >= 0f ? 1f : -1f;
		}

		public static float Sqrt(float p_value)
		{
			return (float)Math.Sqrt(p_value);
		}

		public static float Pow(float p_value, float p_power)
		{
			return (float)Math.Pow(p_value, p_power);
		}

		public static float Sin(float p_radians)
		{
			return (float)Math.Sin(p_radians);
		}

		public static float Tan(float p_radians)
		{
			return (float)Math.Tan(p_radians);
		}

		public static float Atan(float p_value)
		{
			return (float)Math.Atan(p_value);
		}

		#endregion

		#region Rounding

		/// <summary>Rounds to the nearest integer (halves to even).</summary>
		public static float Round(float p_value)
		{
			return (float)Math.Round(p_value);
		}

		/// <summary>Rounds to the nearest integer (halves to even).</summary>
		public static int RoundToInt(float p_value)
		{
			return (int)Math.Round(p_value);
		}

		public static int CeilToInt(float p_value)
		{
			return (int)Math.Ceiling(p_value);
		}

		public static int FloorToInt(float p_value)
		{
			return (int)Math.Floor(p_value);
		}

		#endregion

		#region Interpolation

		/// <summary>Linear interpolation, t clamped to 0..1.</summary>
		public static float Lerp(float p_a, float p_b, float p_t)
		{
			return p_a + (p_b - p_a) * Clamp01(p_t);
		}

		/// <summary>Where p_value lies between p_a and p_b, as 0..1.</summary>
		public static float InverseLerp(float p_a, float p_b, float p_value)
		{
			if (p_a == p_b)
			{
				return 0f;
			}
			return Clamp01((p_value - p_a) / (p_b - p_a));
		}

		/// <summary>Moves p_current toward p_target by at most p_maxDelta.</summary>
		public static float MoveTowards(float p_current, float p_target, float p_maxDelta)
		{
			if (Math.Abs(p_target - p_current) <= p_maxDelta)
			{
				return p_target;
			}
			return p_current + Sign(p_target - p_current) * p_maxDelta;
		}

		/// <summary>Wraps p_value into 0..p_length.</summary>
		public static float Repeat(float p_value, float p_length)
		{
			return Clamp(p_value - (float)Math.Floor(p_value / p_length) * p_length, 0f, p_length);
		}

		/// <summary>True when the two values differ by no more than float rounding noise.</summary>
		public static bool Approximately(float p_a, float p_b)
		{
			return Math.Abs(p_b - p_a) < Math.Max(1e-6f * Math.Max(Math.Abs(p_a), Math.Abs(p_b)), float.Epsilon * 8f);
		}

		#endregion
	}
}
