// Stand-in for the game engine's scripting API (UnityEngine): AnimationCurve and Keyframe, evaluated for real.
using System;

namespace UnityEngine
{
	/// <summary>A key of an AnimationCurve: a value at a time, with the curve's slopes into and out of it.</summary>
	[Serializable]
	public struct Keyframe
	{
		private float m_time;
		private float m_value;
		private float m_inTangent;
		private float m_outTangent;

		internal Keyframe(float p_time, float p_value, float p_inTangent, float p_outTangent)
		{
			m_time = p_time;
			m_value = p_value;
			m_inTangent = p_inTangent;
			m_outTangent = p_outTangent;
		}

		public float time
		{
			get { return m_time; }
		}

		internal float value
		{
			get { return m_value; }
		}

		internal float inTangent
		{
			get { return m_inTangent; }
		}

		internal float outTangent
		{
			get { return m_outTangent; }
		}
	}

	/// <summary>
	/// A curve through keys: between two keys it follows the cubic Hermite spline given by the keys' values and
	/// tangents; before the first key it holds the first value, after the last the last value; no keys give 0.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		private Keyframe[] m_keys;

		internal AnimationCurve()
		{
			m_keys = new Keyframe[0];
		}

		/// <summary>A curve through the keys (sorted by time).</summary>
		internal AnimationCurve(params Keyframe[] p_keys)
		{
			m_keys = (Keyframe[])p_keys.Clone();
			Array.Sort(m_keys, (l_a, l_b) => l_a.time.CompareTo(l_b.time));
		}

		/// <summary>A straight line from (p_timeStart, p_valueStart) to (p_timeEnd, p_valueEnd).</summary>
		public static AnimationCurve Linear(float p_timeStart, float p_valueStart, float p_timeEnd, float p_valueEnd)
		{
			float l_tangent = (p_valueEnd - p_valueStart) / (p_timeEnd - p_timeStart);
			return new AnimationCurve(new Keyframe(p_timeStart, p_valueStart, 0f, l_tangent), new Keyframe(p_timeEnd, p_valueEnd, l_tangent, 0f));
		}

		#region Keys

		/// <summary>A copy of the keys, by time.</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_keys.Clone(); }
		}

		public int length
		{
			get { return m_keys.Length; }
		}

		public Keyframe this[int p_index]
		{
			get { return m_keys[p_index]; }
		}

		#endregion

		/// <summary>The curve's value at p_time.</summary>
		public float Evaluate(float p_time)
		{
			if (m_keys.Length == 0)
			{
				return 0f;
			}
			if (p_time <= m_keys[0].time)
			{
				return m_keys[0].value;
			}
			int l_last = m_keys.Length - 1;
			if (p_time >= m_keys[l_last].time)
			{
				return m_keys[l_last].value;
			}
			int l_index = 0;
			while (m_keys[l_index + 1].time < p_time)
			{
				l_index++;
			}
			Keyframe l_a = m_keys[l_index];
			Keyframe l_b = m_keys[l_index + 1];
			float l_span = l_b.time - l_a.time;
			if (l_span <= 0f || float.IsInfinity(l_a.outTangent) || float.IsInfinity(l_b.inTangent))
			{
				return l_a.value;
			}
			float l_s = (p_time - l_a.time) / l_span;
			float l_s2 = l_s * l_s;
			float l_s3 = l_s2 * l_s;
			float l_h00 = 2f * l_s3 - 3f * l_s2 + 1f;
			float l_h10 = l_s3 - 2f * l_s2 + l_s;
			float l_h01 = -2f * l_s3 + 3f * l_s2;
			float l_h11 = l_s3 - l_s2;
			return l_h00 * l_a.value + l_h10 * l_span * l_a.outTangent + l_h01 * l_b.value + l_h11 * l_span * l_b.inTangent;
		}
	}
}
