/*
 * Shows general settings: a language panel, a region list and an in-game chat on/off button.
 * Language picks and chat clicks go straight to the controller, while region picks are only kept
 * in SelectedRegion for other code to read. The controller fills the view through SetRegions,
 * SetCurrentLanguage and SetIngameChatButton; the chat state has to be set before the first
 * enable, since that is the only time the button is moved to its off look.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// Option view.
/// 
/// </summary>
public class SettingsView : BallisticScreen 
{	
	[SerializeField]
	private LanguageSelectionPanel m_languagePanel;
	
    [SerializeField]
    private RegionSelectionPanel m_regionSelectionPanel;
    
    [SerializeField]
    private UIButtonMultiTarget m_ingameChatButton;
    
	private bool m_firstTimeScreenEnabled = true;
    /// <summary>
    /// Cached chat flag, set from outside by SetIngameChatButton and flipped by each click.
    /// </summary>
    private bool m_chatEnabled;
    
    /// <summary>
    /// 
    /// Getter for the controller.
    /// 
    /// </summary>
    protected SettingsController m_controller
    {
        get { return base.m_controller as SettingsController; }
    }
	
	protected override void Start()
	{
		base.Start();
		
		m_languagePanel.onLanguageChange += HandleLanguageSelected;
        m_regionSelectionPanel.onRegionChange += HandleRegionChange;
        m_ingameChatButton.OnClickEvent += HandleChatButtonOnClick;
	}

    private void HandleChatButtonOnClick( UIButtonColorMultiTarget e )
    {
        m_chatEnabled = !m_chatEnabled;
        
        m_controller.SetChatEnabled( m_chatEnabled );
    }
    
    /// <summary>
    /// Only the cache changes here; the button's look is left as it is.
    /// </summary>
    public void SetIngameChatButton( bool p_value )
    {
        m_chatEnabled = p_value;
    }
    
    public string SelectedRegion
    {
        get;
        private set;
    }

    private void HandleRegionChange( string p_selectedRegion )
    {
        SelectedRegion = p_selectedRegion;
    }
    
    /// <summary>
    /// Clears the panel, adds each region key and name pair (none when the map is null), then
    /// selects p_selectedRegion and stores it directly instead of waiting for a change event.
    /// </summary>
    public void SetRegions( string p_selectedRegion, Dictionary< string, string > p_availableRegions )
    {
        m_regionSelectionPanel.Clear();
        
        if ( null != p_availableRegions )
        {
            foreach ( KeyValuePair< string, string > kv in p_availableRegions )
            {
                m_regionSelectionPanel.AddRegion( kv.Key, kv.Value ); 
            }
        }
        
       m_regionSelectionPanel.SelectRegion( p_selectedRegion );
       SelectedRegion = p_selectedRegion;
    }
    
	private void HandleLanguageSelected(string p_language)
	{
		m_controller.SetCurrentLanguage( p_language );
	}
    
    public void SetCurrentLanguage( string p_languageKey )
    {
        m_languagePanel.SetLanguage( p_languageKey );
    }
    
    public void LanguageSelectionInitialized()
    {
        m_controller.InitializeLanguages();
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( null != m_languagePanel )
		{
			m_languagePanel.onLanguageChange -= HandleLanguageSelected;
		}
	}
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
		if( m_firstTimeScreenEnabled )
		{
            m_firstTimeScreenEnabled = false;
            
            // Only an off state plays the button to its off position; an on state keeps the
            // button's starting look.
            if ( !m_chatEnabled )
            {
                UIOnOffButton onOffButton = m_ingameChatButton.GetComponent< UIOnOffButton >();
                if ( null != onOffButton )
                {
                    onOffButton.PlayFromOutside( true );
                }
            }
		}
    }
}
