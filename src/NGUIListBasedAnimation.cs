using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fires an OnClick on one of two objects when the watched objects switch between active and
/// inactive.
/// </summary>
public class NGUIListBasedAnimation : MonoBehaviour 
{
	#region properties

	#region exposed-to-editor

	[SerializeField]
	private List< GameObject > m_objectsToWatch;

	[SerializeField]
	private bool m_activeIfAnyActive;

	[SerializeField]
	private bool m_initialState;

	[SerializeField]
	private GameObject m_objectToCallWhenEnabling;

	[SerializeField]
	private GameObject m_objectToCallWhenDisabling;

	#endregion

	// Private properties
	private bool m_state;

	#endregion

	#region accessors

	/// <summary>
	/// Returns the current state
	/// </summary>
	public bool State
	{
		get { return m_state; }
	}

	#endregion

	#region monobehaviour

	private void Start()
	{
		// Both checks only disable Update; the state is still set below.
		if(m_objectsToWatch == null || m_objectsToWatch.Count <= 0)
		{
			Debug.LogWarning("[" + this.gameObject.name + "] Disabling NGUIListBasedAnimation as the list of objects to watch is null or empty.");
			enabled = false;
		}

		if(m_objectToCallWhenEnabling == null || m_objectToCallWhenDisabling == null)
		{
			Debug.LogWarning("[" + this.gameObject.name + "] Disabling NGUIListBasedAnimation as the objects to call to control state are invalid (null).");
			enabled = false;
		}

		// Set initial state
		m_state = m_initialState;
	}

	private void Update()
	{
		int activeObjectsCount = 0;
		int objectsCount = 0;
		// Null entries are skipped and not counted, so they don't block the "all active" case.
		for(int i = 0; i < m_objectsToWatch.Count; i++)
		{
			if(m_objectsToWatch[i] == null)
			{
				continue;
			}
			objectsCount++;
			if(m_objectsToWatch[i].activeInHierarchy)
			{
				activeObjectsCount++;
			}
		}

		if(m_activeIfAnyActive)
		{
			if(activeObjectsCount > 0)
			{
				SetState(true);
			}
			else
			{
				SetState(false);
			}
		}
		else
		{
			// Check state from watching objects
			if(activeObjectsCount >= objectsCount)
			{
				SetState(true);
			}
			else
			{
				SetState(false);
			}
		}
	}

	#endregion

	#region private-methods

	/// <summary>
	/// Sets a new NGUI state if it differs from the current one.
	/// </summary>
	/// <param name="p_state">P_state.</param>
	private void SetState(bool p_state, bool p_force = false)
	{
		// Check if the new state is the same as the current one and no call is forced
		if(p_state == m_state && p_force == false)
		{
			return;
		}

		// Set the new state
		m_state = p_state;

		// Control the animation based on the new state
		if(m_state == true)
		{
			// SendMessage reaches every OnClick on that object, as if it were clicked.
			m_objectToCallWhenEnabling.SendMessage("OnClick");
		}
		else
		{
			m_objectToCallWhenDisabling.SendMessage("OnClick");
		}
	}

	#endregion
}
