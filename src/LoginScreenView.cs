/*
 * Shows login progress as one item per configured step, each with an icon that is blank, rotating
 * or checked. Awake builds the items from m_stepsList, and SetCurrentState maps the current step
 * number onto them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoginScreenView : BallisticScreen
{
	#region Properties
	protected LoginScreenController m_controller { get { return base.m_controller as LoginScreenController; } }
	#endregion
	
	#region Private Variables
	private bool m_initialized = false;
	#endregion
	
	#region Inspector Variables
	[SerializeField]
	private List<LoginStepInfo> m_stepsList;
	[SerializeField]
	private UIGrid m_grid;
	
	[SerializeField]
	private LoginStepItem m_refItem;
	
	private List<LoginStepItem> m_items;
	#endregion
	
	#region Public Main Methods
	public void SetCurrentState(int p_currentStep, int p_stepCount)
	{
		if(!m_initialized)
			return;
		
		for(int i = 0; i < m_stepsList.Count; ++i)
		{
			bool l_hasNextStep = i < (m_stepsList.Count - 1);
			
			LoginStepInfo l_nextInfo = l_hasNextStep ? m_stepsList[i + 1] : null;
			LoginStepInfo l_stepInfo = m_stepsList[i];
			
			// Steps not yet reached keep the blank icon.
			LoginStepItem.IconState l_state = LoginStepItem.IconState.NONE;
			
			if(p_currentStep >= l_stepInfo.InitialStep)
			{
				// A step spans from its InitialStep up to the next step's InitialStep, or up to
				// p_stepCount for the last step. With steps starting at 0, 2 and 5, a step count
				// of 7 and current step 3, the first is CHECK, the second ROTATE and the third
				// NONE; at step 7 the last turns CHECK.
				if((l_hasNextStep && p_currentStep < l_nextInfo.InitialStep) || (!l_hasNextStep && p_currentStep < p_stepCount))
				{
					l_state = LoginStepItem.IconState.ROTATE;
				}
				else
				{
					l_state = LoginStepItem.IconState.CHECK;
				}	
			}
			
			UpdateItem(i, l_stepInfo, l_state);
		}
	}
	#endregion
	
	#region Unity Callbacks
	protected override void Awake ()
	{
		base.Awake();
		
		m_initialized = true;
		m_items = new List<LoginStepItem>();
		
		CreateItems();
	}
	#endregion
	
	#region Private Main Methods
	private void CreateItems()
	{
		m_items.Clear();
		for(int i = 0; i < m_stepsList.Count; ++i)
		{	
			AddItem(m_stepsList[i]);
		}
	}
	
	private void AddItem(LoginStepInfo p_stepInfo)
	{
		if(!m_initialized)
			return;
		
		// The first step reuses the template itself; later steps are clones placed under the same
		// parent.
		if(m_items.Count == 0)
		{
			m_items.Add(m_refItem);
		}
		else
		{
			LoginStepItem l_item = (LoginStepItem)GameObject.Instantiate(m_refItem);
			l_item.transform.parent = m_refItem.transform.parent;
			l_item.gameObject.SetActive(true);
			l_item.transform.localPosition = m_refItem.transform.localPosition;
			l_item.transform.localScale = m_refItem.transform.localScale;
			
			m_items.Add(l_item);
		}
		
		m_grid.repositionNow = true;
		
		UpdateItem(m_items.Count -1, p_stepInfo, LoginStepItem.IconState.NONE);
	}
	
	private void UpdateItem(int p_index, LoginStepInfo p_stepInfo, LoginStepItem.IconState p_iconState)
	{
		if(!m_initialized)
			return;
		
		// Out-of-range indexes log a warning and change nothing.
		if(p_index >= m_items.Count)
		{
			Debug.LogWarning("Index out of bounds!");
			return;
		}
		m_items[p_index].Refresh(p_stepInfo.LocalizationKey, p_iconState);
	}
	#endregion
	
	#region Inner Classes
	[Serializable]
	public class LoginStepInfo
	{
		/// <summary>
		/// Step number at which this entry becomes current.
		/// </summary>
		public int InitialStep;
		public string LocalizationKey;
	}
	#endregion
}
