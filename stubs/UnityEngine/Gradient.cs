// Stand-in for the game engine's scripting API (UnityEngine): Gradient, a colour ramp evaluated for real.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A colour ramp over 0..1 from colour keys and alpha keys, blended linearly between keys. A new gradient
	/// (as the engine makes one) runs from opaque white to opaque white.
	/// </summary>
	[Serializable]
	public class Gradient
	{
		[SerializeField]
		private float[] m_colorTimes = { 0f, 1f };
		[SerializeField]
		private Color[] m_colors = { Color.white, Color.white };
		[SerializeField]
		private float[] m_alphaTimes = { 0f, 1f };
		[SerializeField]
		private float[] m_alphas = { 1f, 1f };

		/// <summary>The colour at p_time (0..1).</summary>
		public Color Evaluate(float p_time)
		{
			int l_index = FindSpan(m_colorTimes, p_time);
			float l_t = SpanFraction(m_colorTimes, l_index, p_time);
			Color l_color = Color.Lerp(m_colors[l_index], m_colors[Math.Min(l_index + 1, m_colors.Length - 1)], l_t);
			int l_alphaIndex = FindSpan(m_alphaTimes, p_time);
			float l_alphaT = SpanFraction(m_alphaTimes, l_alphaIndex, p_time);
			l_color.a = Mathf.Lerp(m_alphas[l_alphaIndex], m_alphas[Math.Min(l_alphaIndex + 1, m_alphas.Length - 1)], l_alphaT);
			return l_color;
		}

		/// <summary>The index of the key at or before p_time (0 before the first key).</summary>
		private static int FindSpan(float[] p_times, float p_time)
		{
			int l_index = 0;
			while (l_index + 1 < p_times.Length && p_times[l_index + 1] <= p_time)
			{
				l_index++;
			}
			return l_index;
		}

		private static float SpanFraction(float[] p_times, int p_index, float p_time)
		{
			if (p_index + 1 >= p_times.Length)
			{
				return 0f;
			}
			return Mathf.InverseLerp(p_times[p_index], p_times[p_index + 1], p_time);
		}
	}
}
