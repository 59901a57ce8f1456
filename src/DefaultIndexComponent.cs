using UnityEngine;
using System.Collections.Generic;

public class DefaultIndexComponent : MonoBehaviour 
{
	// List of buttons in the next screens
	public List< UIButtonColorMultiTarget > 		ListOfButtons;
	
	// Mandatory to have bounce effect etc;
	private List< UIButtonScaleToggle > 			m_scaleList;
	private List< UIButtonOffsetToggle > 			m_offsetToggle;
	/// <summary>
	/// Set once the per button toggle lists have been built, so they are filled only on first use.
	/// </summary>
	protected bool 								m_listsFilled = false;

	// index of the default value
	public int Index = 0;
	
	// Flag for start
	protected bool 								m_hasStarted = false;
	
	// flag to remember wich one we are disbling, so we save the status on next enable.
	public bool 									RemembersLastSelection = false;
	
	// Needs to know the default index.
	private int 									m_defaultIndex;
	/// <summary>
	/// Set-only; the value is used by ResetIndex, and Start overwrites it with Index on first
	/// start.
	/// </summary>
	public int DefaultIndex
	{
		set{ m_defaultIndex = value; }
	}
	
	public void ResetIndex()
	{
		Index = m_defaultIndex;
		
		if ( m_hasStarted )
		{
			SetupButtons();
		}
	}

	public bool StartsSelected = true;
    
	bool m_enablingFirstTime = true;

	// On enable, just selects the index
	public virtual void OnEnable()
    {
		if ( m_enablingFirstTime )
		{
			m_enablingFirstTime = false;
			if ( StartsSelected == false )
			{
				// Index is set to the count, which is past the end, so no button is preselected
				// until it is set again.
				Index = ListOfButtons.Count;
				return;
			}
		}
		
        SetupButtons();
	}
	
	protected void SetupButtons()
	{
	    // An out of range Index selects nothing.
	    if( ListOfButtons.Count > 0 && Index < ListOfButtons.Count )
	    {
	        if ( !m_listsFilled )
            {
	            FillLists();
            }

	        ListOfButtons[ Index ].ActiveToggle();
	        // The lists match ListOfButtons by position and hold null where a button lacks the
	        // component.
	        if( null != m_scaleList[ Index ] )
	        {
	            m_scaleList[ Index ].ActiveToggle();
	        }
			
			if( null != m_offsetToggle[ Index ] )
	        {
	            m_offsetToggle[ Index ].ActiveToggle();
	        }
	    }
	}
	
	//On disable we need to know wich one way off.
	public virtual void OnDisable()
    {
		// Without remembering, Index is kept so the same button is selected again on the next
		// enable.
		if( false == RemembersLastSelection )
		{
			return;
		}
				
        for( int i = 0; i < ListOfButtons.Count; ++i ) 
        {
			if( ListOfButtons[ i ].IsToggleActive ) 
			{
				Index = i;
				break;
			}//if
		}//for
	}
    
	protected virtual void FillLists()
	{
        // OnEnable can run before Start, so Start is called here to create the lists first.
        if ( !m_hasStarted )
        {
            Start();
        }
        
	    m_scaleList.Clear();
		m_offsetToggle.Clear();
	
        for( int i = 0; i < ListOfButtons.Count; ++i ) 
        {
			m_scaleList.Add( ListOfButtons[ i ].GetComponent< UIButtonScaleToggle >() );
			m_offsetToggle.Add( ListOfButtons[ i ].GetComponent< UIButtonOffsetToggle >() );
		}//for
		
		m_listsFilled = true;
	}
	
	protected virtual void Start()
	{
		// Guards against running twice, since FillLists may already have called it.
		if( m_hasStarted ) 
		{
			return;
		}//if
		
		m_defaultIndex = Index;
		m_scaleList = new List< UIButtonScaleToggle >();
		m_offsetToggle = new List< UIButtonOffsetToggle >();
		
		m_hasStarted = true;
	}
}
