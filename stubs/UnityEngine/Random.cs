// Stand-in for the game engine's scripting API (UnityEngine): Random, pseudo-random numbers.
using System;

namespace UnityEngine
{
	/// <summary>Pseudo-random numbers.</summary>
	public static class Random
	{
		private static System.Random s_random = new System.Random();

		/// <summary>A float in p_min..p_max (both included).</summary>
		public static float Range(float p_min, float p_max)
		{
			return p_min + (float)s_random.NextDouble() * (p_max - p_min);
		}

		/// <summary>An int in p_min..p_max-1 (p_min when the range is empty).</summary>
		public static int Range(int p_min, int p_max)
		{
			if (p_max <= p_min)
			{
				return p_min;
			}
			return s_random.Next(p_min, p_max);
		}

		/// <summary>A float in 0..1.</summary>
		public static float value
		{
			get { return (float)s_random.NextDouble(); }
		}

		/// <summary>A random point inside the sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 l_point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (l_point.sqrMagnitude <= 1f)
					{
						return l_point;
					}
				}
			}
		}

		/// <summary>A random point on the sphere of radius 1.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 l_point = insideUnitSphere;
					if (l_point.sqrMagnitude > 1e-4f)
					{
						return l_point.normalized;
					}
				}
			}
		}
	}
}
