/*
 * Holds a non-negative min/max pair that the setters keep ordered, and blends between them by a
 * ratio.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelBasedProperty
{
	[HideInInspector][SerializeField]
	private float m_minValue;

	[HideInInspector][SerializeField]
	private float m_maxValue;

	public LevelBasedProperty()
	{
	}


	public float MaxValue
	{
		get
		{
			return m_maxValue;
		}
		set
		{
            m_maxValue = Mathf.Max(value, 0);

			// Pulls the minimum down to match; the MinValue setter then sees equal values, so the
			// recursion stops.
			if(m_maxValue < m_minValue)
			{
				MinValue = m_maxValue;
			}
		}
	}

	public float MinValue
	{
		get
		{
			return m_minValue;
		}
		set
		{
            m_minValue = Mathf.Max(value, 0);

			if (m_minValue > m_maxValue)
			{
				MaxValue = m_minValue;
			}
		}
	}

	public float GetValue(float p_ratio)
	{
		// Mathf.Lerp clamps the ratio to 0–1, so min 2, max 4 and ratio 0.5 give 3.
		return Mathf.Lerp(m_minValue, m_maxValue, p_ratio);
	}

	public float GetHighestPossibleValue()
	{
		return Mathf.Max (MinValue, MaxValue);
	}
	
}
