/*
 * Self-creating time component that feeds each frame's delta time into a filter, while
 * filteredDeltaTime returns Unity's raw deltaTime.
 */
using UnityEngine;

public class BraneviaTime : MonoBehaviour
{
	private static BraneviaTime m_instance;

	private TimeBasedFilter m_filteredTime;

	public static float filteredDeltaTime
	{
		get
		{
			return Time.deltaTime;
		}
	}

	private static BraneviaTime Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Created on first access to Instance.
				m_instance = new GameObject("__BraneviaTimeManager").AddComponent<BraneviaTime>();
			}
			return m_instance;
		}
	}

	private void Awake()
	{
		m_filteredTime = new TimeBasedFilter(0.7f, false);
	}

	private void Update()
	{
		m_filteredTime.Add(Time.deltaTime);
	}
}
