/*
 * Rebuilds a list of lockbox entries by cloning a template under the same parent and letting a
 * grid lay them out. SetupItems destroys the previous clones before new AddItem calls.
 */
using UnityEngine;
using System.Collections.Generic;

using com.branevia.platform;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game.lockbox;

public class LockboxScreenView : BallisticScreen
{
	#region Properties
	protected LockboxScreenController m_controller { get { return base.m_controller as LockboxScreenController; } }
	#endregion
	
	#region Inspector Variables
	[SerializeField]
	private UIGrid m_grid;
	
	[SerializeField]
	private LockboxListItemTemplate m_refItem;
	#endregion
	
	
	#region Private Variables
	private List<LockboxListItemTemplate> m_items;
	/// <summary>
	/// Set in Awake; any call made before then does nothing.
	/// </summary>
	private bool m_initialized = false;
	#endregion
	
	#region Unity Callbacks
	protected override void Awake ()
	{
		base.Awake();
		
		m_initialized = true;
		m_items = new List<LockboxListItemTemplate>();
	}
	#endregion
	
	#region Public Main Methods
	
	public void SetupItems()
	{
		if(!m_initialized)
			return;
		
		for(int i = 0; i < m_items.Count; ++i)
		{
			// Only clones are tracked, so the template itself survives.
			Destroy(m_items[i].gameObject);
		}
		
		m_items.Clear();
	}
	
	public void AddItem(LockboxGameItem p_item, LockboxCardInfo p_info)
	{
		if(!m_initialized)
			return;
		
		LockboxListItemTemplate l_item = Instantiate(m_refItem) as LockboxListItemTemplate;
		l_item.transform.parent = m_refItem.transform.parent;
		l_item.gameObject.SetActive(true);
		// Copying the local position and scale keeps each reparented clone matching the template.
		l_item.transform.localPosition = m_refItem.transform.localPosition;
		l_item.transform.localScale = m_refItem.transform.localScale;
		
		m_items.Add(l_item);

		// Asks the grid to lay out its children again.
		m_grid.repositionNow = true;

		l_item.Setup(p_item, p_info);
	}
	#endregion
}
