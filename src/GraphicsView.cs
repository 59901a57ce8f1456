/*
 * Shows graphics options: on/off buttons for vsync, anti-aliasing and motion blur, a scrollable
 * quality preset panel, and a scrollable list of screen resolutions with an apply button. Toggle
 * clicks flip locally cached flags and pass them to the controller, and scrolling the quality
 * panel sends its step index as a preset level. Every OnEnable reloads the flags from
 * OptionController and rebuilds the resolution labels from the list captured in Awake, while the
 * on/off buttons and the quality position are set only on the first enable. The apply button is
 * enabled only while the scrolled resolution differs from the saved one found when the list was
 * built.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// Option view.
/// 
/// </summary>
public class GraphicsView : BallisticScreen 
{	
	/// <summary>
	/// Local copies of the options, reloaded on each enable and flipped on each click.
	/// </summary>
	private bool m_vsync;
	private bool m_antiAliasing;
	private bool m_motionBlur;
	
	public UIButtonMultiTarget VsyncButton;
	public UIButtonMultiTarget AntiAliasingButton;
	public UIButtonMultiTarget MotionBlurButton;
	private UIOnOffButton m_vsyncButton;
	private UIOnOffButton m_antiAliasingButton;
	private UIOnOffButton m_motionBlurButton;
	private bool m_firstTimeScreenEnabled = true;

    [SerializeField]
    private ScrollablePanel m_qualityPanel;
    
    [SerializeField]
    private ScrollablePanel m_resolutionPanel;
		
	/// <summary>
	/// 
	/// Getter for the controller.
	/// 
	/// </summary>
	protected GraphicsController m_controller
	{
		get { return base.m_controller as GraphicsController; }
	}
	
    /// <summary>
    /// Maps panel index to resolution; SetResolutions refills it together with the labels, and
    /// ApplyResolution reads it by the current scroll index.
    /// </summary>
    private System.Collections.Generic.Dictionary< int, Resolution > m_resolutionDictionary;
    /// <summary>
    /// One cloned label object per resolution, destroyed by ClearLists.
    /// </summary>
    private List< GameObject >                          m_labelList;
    
    /// <summary>
    /// Hidden template label; each resolution entry is a clone placed under the same parent with
    /// the same scale.
    /// </summary>
    [SerializeField]
    private UILabel                                     m_resolutionReference;
    
    private Resolution                                  m_currentResolution;
    private int                                         m_currentResolutionIndex;
    /// <summary>
    /// Index of the saved resolution at build time; scrolling back to it disables the apply button
    /// again.
    /// </summary>
    private int                                         m_defaultResolutionIndex;
    private List< Resolution >                          m_resolutionList;
    
    [SerializeField]
    private UIButtonMultiTarget                         m_applyResolutionButton;
    
    /// <summary>
    /// Resolutions are captured once here, so every rebuild on enable shows the same list for the
    /// lifetime of this object.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        GetResolutionList();
        
        m_labelList = new List< GameObject >();
        
        m_resolutionDictionary = new Dictionary< int, Resolution >();
        m_currentResolution = new Resolution();
        
        // Hiding the template leaves only its clones visible in the list.
        m_resolutionReference.gameObject.SetActive( false );
    }
	
	protected override void Start()
	{
		base.Start();
        
		VsyncButton.OnClickEvent += HandleVsyncButtonOnClick;
		AntiAliasingButton.OnClickEvent += HandleAntiAliasingButtonOnClick;
		MotionBlurButton.OnClickEvent += HandleMotionBlurButtonOnClick;
        // HandleStepUpdate casts the scroll index straight to OptionPresetLevel, so the panel's
        // step order must match the enum order.
        m_qualityPanel.onScroll += HandleStepUpdate;
	}
    
    private void GetSavedResolution()
    {
        m_currentResolution = m_controller.GetSavedResolution();
		Debug.Log("GraphicsView::GetSavedResolution " + m_currentResolution.width);
    }

    private void GetResolutionList()
    {
        m_resolutionList = new List< Resolution >();
        
        for( int i = 0; i < Screen.resolutions.Length; ++i )
        {
            m_resolutionList.Add( Screen.resolutions[ i ] );
        }
    }

    /// <summary>
    /// True only when width, height and refresh rate all match.
    /// </summary>
    private bool CompareResolutions( Resolution p_resolution1, Resolution p_resolution2 )
    {
        return p_resolution1.width == p_resolution2.width
        && p_resolution1.height == p_resolution2.height
        && p_resolution1.refreshRate == p_resolution2.refreshRate;
    }    
    
    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the old labels still exist for the
    /// rest of the current frame.
    /// </summary>
    public void ClearLists()
    {
        m_resolutionDictionary.Clear();
        m_currentResolutionIndex = 0;
        m_resolutionPanel.JumpTo( 0, false );
        
        for ( int i = 0; i < m_labelList.Count; ++i )
        {
            Destroy( m_labelList[i] );
        }
        m_labelList.Clear();
    }
    
    /// <summary>
    /// Rebuilds the list: each resolution gets a clone with "width x height" text placed at x =
    /// m_qualityPanel.Step × i, so with a step of 100 the entry at i = 2 sits at x 200; if no entry
    /// equals the saved resolution the current index stays 0.
    /// </summary>
    public void SetResolutions()
    {
        ClearLists();
        
        GetSavedResolution();
        
        for ( int i = 0; i < m_resolutionList.Count; ++i )
        {
            // Struct Equals compares every field, so a saved resolution differing only in refresh
            // rate does not match; if several entries match, the last one wins.
            if ( m_resolutionList[ i ].Equals( m_currentResolution ) )
            {
                m_currentResolutionIndex = i;
            }
            
            GameObject labelGameObject = Instantiate( m_resolutionReference.gameObject ) as GameObject;

            string text = m_resolutionList[ i ].width + " x " + m_resolutionList[ i ].height;
            labelGameObject.GetComponent< UILabel >().text = text;
            labelGameObject.transform.parent = m_resolutionReference.transform.parent;

            labelGameObject.transform.localScale = m_resolutionReference.transform.localScale;
            labelGameObject.transform.localRotation = Quaternion.identity;
            labelGameObject.transform.localPosition = new Vector3( m_qualityPanel.Step * i, 2.0f, -2.0f );
            labelGameObject.SetActive( true );
            
            m_labelList.Add( labelGameObject );

            m_resolutionDictionary.Add( i, m_resolutionList[ i ] );
        }

        // The panel learns the count and jumps to the saved entry, which becomes the default, and
        // apply starts disabled since nothing has changed yet.
        m_resolutionPanel.SetNumberOfElements( m_resolutionList.Count );
        m_resolutionPanel.JumpTo( m_currentResolutionIndex, false );
        m_defaultResolutionIndex = m_currentResolutionIndex;
        m_applyResolutionButton.DisableButton( true );
        
        m_resolutionPanel.onScroll += HandleResolutionOnScroll;
    }
    
    /// <summary>
    /// With a default index of 3, scrolling to 5 enables apply and scrolling back to 3 disables it
    /// again.
    /// </summary>
    private void HandleResolutionOnScroll( ScrollablePanel p_sender, int p_index )
    {
        m_currentResolutionIndex = p_index;

        m_applyResolutionButton.DisableButton( m_currentResolutionIndex == m_defaultResolutionIndex );
    }

	/// <summary>
	/// Each reference is checked before its handler is removed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( null != VsyncButton )
		{
			VsyncButton.OnClickEvent -= HandleVsyncButtonOnClick;
		}
		if( null != AntiAliasingButton )
		{
			AntiAliasingButton.OnClickEvent -= HandleAntiAliasingButtonOnClick;
		}
		if( null != MotionBlurButton )
		{
			MotionBlurButton.OnClickEvent -= HandleMotionBlurButtonOnClick;
		}
        if( null != m_qualityPanel )
        {
            m_qualityPanel.onScroll -= HandleStepUpdate;
        }
	}

	/// <summary>
	/// SetResolutions runs on every enable, so the list reopens at the currently saved resolution.
	/// </summary>
	protected override void OnEnable()
	{
        base.OnEnable();
        
		m_vsync = OptionController.VSync;
		m_motionBlur = OptionController.MotionBlur;
		m_antiAliasing = OptionController.AntiAliasing;
        
        SetResolutions();
		
		if( m_firstTimeScreenEnabled )
		{
			m_vsyncButton = VsyncButton.gameObject.GetComponent< UIOnOffButton >();
			m_antiAliasingButton = AntiAliasingButton.gameObject.GetComponent< UIOnOffButton >();
			m_motionBlurButton = MotionBlurButton.gameObject.GetComponent< UIOnOffButton >();
		
			if( null != m_vsyncButton && false == m_vsync )
			{
				m_vsyncButton.PlayFromOutside( true );
			}
			if( null != m_motionBlurButton && false == m_motionBlur )
			{
				m_motionBlurButton.PlayFromOutside( true );
			}
			if( null != m_antiAliasingButton && false == m_antiAliasing )
			{
				m_antiAliasingButton.PlayFromOutside( true );
			}
			
			m_firstTimeScreenEnabled = false;
            // The quality level cast to int serves as the panel index, the reverse of the cast in
            // HandleStepUpdate.
            m_qualityPanel.JumpTo( (int)OptionController.CurrentQualityLevel, false );
		}
	}

    /// <summary>
    /// Looks up the resolution at the scrolled index; a missing key, such as before SetResolutions
    /// has filled the map, is logged as an error and nothing is applied.
    /// </summary>
    private void ApplyResolution()
    {
        Resolution resolution;
        
        if ( m_resolutionDictionary.TryGetValue( m_currentResolutionIndex, out resolution ) )
        {
            m_controller.ApplyResolution( resolution );
        }
        else
        {
            Debug.LogError( "GraphicsView::Couldn't fetch resolutions of index: " + m_currentResolutionIndex );
        }
    }

	private void HandleMotionBlurButtonOnClick( UIButtonColorMultiTarget e )
	{
		m_motionBlur = !m_motionBlur;
		m_controller.ToggleMotionBlur( m_motionBlur );
	}

	private void HandleAntiAliasingButtonOnClick( UIButtonColorMultiTarget e )
	{
		m_antiAliasing = !m_antiAliasing;
		m_controller.ToggleAA( m_antiAliasing );
	}

	private void HandleVsyncButtonOnClick( UIButtonColorMultiTarget e )
	{
		m_vsync = !m_vsync;
		m_controller.ToggleVsync( m_vsync );
	}

    /// <summary>
    /// Index 0 maps to the first OptionPresetLevel value, index 1 to the second, and so on.
    /// </summary>
    private void HandleStepUpdate( ScrollablePanel p_sender, int index )
    {
        m_controller.SetNewQualitySetting( (OptionPresetLevel)index );
    }
}
