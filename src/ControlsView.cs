/*
 * Shows and edits the player's control options: mouse sensitivity through a slider, plus/minus
 * buttons and a row of bar sprites, three on/off toggles for inverted mouse, toggle-crouch and
 * toggle-aim, and one label per bindable action showing its localized key name. Every change goes
 * to the typed controller, while the displayed sensitivity is read back from
 * OptionControls.currentControls, so the controller has to update that shared state before the
 * view redraws. Start finds the key binding popup if none was assigned, subscribes the click
 * handlers and fills the labels. OnEnable reloads the toggle states every time but sets up the
 * on/off buttons and the slider only on the first enable.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// Controls view.
/// 
/// </summary>
public class ControlsView : BallisticScreen 
{
	/// <summary>
	/// Bar sprites in display order; CalculateSensitivityBars enables the first ceil(sensitivity ×
	/// Count) of them and disables the rest.
	/// </summary>
	public List<UISprite>							SensitivityBarSprites;
	
	public UIButtonMultiTarget						MoreSensitivityButton;
	public UIButtonMultiTarget						LessSensitivityButton;
	public UIButtonMultiTarget						InvertMouseButton;
	public UIButtonColorMultiTarget					DefaultKeysButton;
    
    /// <summary>
    /// Its value is sent to the controller as the sensitivity itself; OnSliderChange keeps it at
    /// 0.01 or more.
    /// </summary>
    public UISlider 								SensitivitySlider ;
	
	// keybindings
	public UILabel keyBinding_fwd;
	public UILabel keyBinding_back;
	public UILabel keyBinding_left;
	public UILabel keyBinding_right;
	public UILabel keyBinding_jump;
	public UILabel keyBinding_sprint;
	public UILabel keyBinding_crouch;
    /// <summary>
    /// A button rather than a label: each click flips the toggle-crouch option, and its
    /// UIOnOffButton is looked up on the first enable.
    /// </summary>
    public UIButtonMultiTarget keyBinding_toggle_crouch;
	public UILabel keyBinding_shoot;
	public UILabel keyBinding_aim;
    public UIButtonMultiTarget keyBinding_toggle_aim;
	public UILabel keyBinding_primaryWeapon;
	public UILabel keyBinding_secondaryWeapon;
	public UILabel keyBinding_altFire;
	public UILabel keyBinding_grenade;
	public UILabel keyBinding_melee;
	public UILabel keyBinding_reload;
	public UILabel keyBinding_quickSwap;
	public UILabel keyBinding_teamChat;
	public UILabel keyBinding_generalChat;
	public UILabel keyBinding_scoreBoard;
	public UILabel keyBinding_menu;
	public UILabel keyBinding_suicide;
	public UILabel keyBinding_action;
	public UILabel keyBinding_toggleFullscreen;
    
    public UILabel                                  SensitivityNumber;
    
    /// <summary>
    /// If left unassigned, Start takes the first KeyBindingPopup found under the parent, inactive
    /// objects included.
    /// </summary>
    public KeyBindingPopup                          KeyBindingPopupCtl;
    
	// On/off controls
	private bool m_firstTimeScreenEnabled = true;
	/// <summary>
	/// Cached on the first OnEnable; ResetButtonsState uses these without a null check, so it
	/// relies on that first enable having run and on each button having a UIOnOffButton.
	/// </summary>
	private UIOnOffButton m_invertAimButton;
    private UIOnOffButton m_toggleCrouchButton;
    private UIOnOffButton m_toggleAimButton;
	/// <summary>
	/// Local copies of the toggle options, reloaded from OptionControls.currentControls on every
	/// enable and flipped by each click before the new value is sent to the controller.
	/// </summary>
	private bool m_invertAimState;
    private bool m_toggleCrouchState;
    private bool m_toggleAimState;
	
	/// <summary>
	/// 
	/// Getter for the controller.
	/// 
	/// </summary>
	protected ControlsController m_controller
	{
		// Yields null when the assigned controller is of another type, and every handler below
		// would then throw.
		get { return base.m_controller as ControlsController; }
	}
    
	protected override void Start()
	{
        // The lookup takes element 0 of the result, so at least one KeyBindingPopup must exist
        // under the parent or this throws; the found popup is given this view through its View
        // property.
        if( null == KeyBindingPopupCtl )
        {
            KeyBindingPopupCtl = transform.parent.GetComponentsInChildren<KeyBindingPopup>(true)[0];
            KeyBindingPopupCtl.View = this;
        }
        
		base.Start();
		
        // Each subscription here is paired with a removal in OnDestroy.
        MoreSensitivityButton.OnClickEvent += HandleMoreSensitivityButtonOnClick;
        LessSensitivityButton.OnClickEvent += HandleLessSensitivityButtonOnClick;
        InvertMouseButton.OnClickEvent += HandleInvertMouseButtonOnClick;
        keyBinding_toggle_aim.OnClickEvent += HandleToggleAimButtonOnClick;
        keyBinding_toggle_crouch.OnClickEvent += HandleToggleCrouchButtonOnClick;
		
		// Labels are filled once at start; after that SetCurrentNewBinding redraws them whenever a
		// binding is stored.
		PopulateControlLabels();
	}
	
	/// <summary>
	/// A slider moved to 0.004 snaps to 0.01 before being sent; with ten bar sprites and the
	/// controller storing that value, one bar lights and the number reads 0.01.
	/// </summary>
	public void OnSliderChange()
    {
		if( SensitivitySlider.sliderValue < 0.01f )
			SensitivitySlider.sliderValue = 0.01f;
		
        m_controller.SetSensitivity( SensitivitySlider.sliderValue );
		
        // Bars and number come from OptionControls.currentControls rather than from the slider, so
        // they show the value the controller actually stored.
        CalculateSensitivityBars();
    }	

	/// <summary>
	/// The step size lives in the controller's MoreSensitivity and LessSensitivity; the view only
	/// redraws the bars and number from the stored value afterwards.
	/// </summary>
	private void HandleMoreSensitivityButtonOnClick( UIButtonColorMultiTarget e )
	{			
        m_controller.MoreSensitivity();
        CalculateSensitivityBars();
	}
	
	private void HandleLessSensitivityButtonOnClick( UIButtonColorMultiTarget e )
	{
        m_controller.LessSensitivity();
        CalculateSensitivityBars();
	}
    
    /// <summary>
    /// Flips the cached state and sends the result, so the cache has to match the stored option;
    /// OnEnable and ResetButtonsState keep it in line by reloading it.
    /// </summary>
    private void HandleToggleAimButtonOnClick( UIButtonColorMultiTarget e )
    {
        m_toggleAimState = !m_toggleAimState;
        m_controller.ToggleAim( m_toggleAimState );
    }
    
    private void HandleToggleCrouchButtonOnClick( UIButtonColorMultiTarget e )
    {
        m_toggleCrouchState = !m_toggleCrouchState;
        m_controller.ToggleCrouch( m_toggleCrouchState );
    }
	
	private void HandleInvertMouseButtonOnClick( UIButtonColorMultiTarget e )
	{
		m_invertAimState = !m_invertAimState;
		
		m_controller.InvertMouse( m_invertAimState );
	}
	
	/// <summary>
	/// Rounds up when turning sensitivity into lit bars: with 10 sprites, 0.35 gives ceil(3.5) = 4
	/// bars and 0.30 gives 3; any value above 0 lights at least one bar, and values of 1 or more
	/// light all of them.
	/// </summary>
	private void CalculateSensitivityBars()
	{
        int bars = Mathf.CeilToInt( OptionControls.currentControls.mouseSensitivity * SensitivityBarSprites.Count );
        
        for ( int index = 0; index < SensitivityBarSprites.Count; ++index )
        {
			// Each sprite's enabled flag is written only when it differs from the wanted state.
			if ( index < bars )
			{
				if ( !SensitivityBarSprites[ index ].enabled )
				{
					SensitivityBarSprites[ index ].enabled = true;
				}		
			}
			else
			{
				if ( SensitivityBarSprites[ index ].enabled )
				{
					SensitivityBarSprites[ index ].enabled = false;
				}
            }
        }  
        
        // Two decimals, so 0.5 is shown as "0.50".
        SensitivityNumber.text = OptionControls.currentControls.mouseSensitivity.ToString( "0.00" );
	}
	
	/// <summary>
	/// Each label shows the localized name of the key bound to one action type in OptionControls;
	/// the crouch and aim toggles are buttons and have no label here.
	/// </summary>
	public void PopulateControlLabels()
	{
		keyBinding_fwd.text = 				Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Forward ) );
		keyBinding_back.text = 				Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Backward ) );
		keyBinding_left.text = 				Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Left ) );
		keyBinding_right.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Right ) );
		keyBinding_jump.text = 				Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Jump ) );
		keyBinding_sprint.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Sprint ) );
		keyBinding_crouch.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Crouch ) );
		keyBinding_shoot.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Shoot ) );
		keyBinding_aim.text = 				Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Aim ) );
		keyBinding_primaryWeapon.text = 	Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.GetPrimaryWeapon ) );
		keyBinding_secondaryWeapon.text = 	Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.GetSecondaryWeapon ) );
		keyBinding_altFire.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.WeaponSecondFunction ) );
		keyBinding_grenade.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Grenade ) );
		keyBinding_melee.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Melee ) );
		keyBinding_reload.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Reload ) );
		keyBinding_quickSwap.text = 		Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.QuickChangeWeapon ) );
		keyBinding_teamChat.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.ChatTeam ) );
		keyBinding_generalChat.text = 		Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.ChatAll ) );
		keyBinding_scoreBoard.text = 		Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Scores ) );
		keyBinding_menu.text = 				Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Menu ) );
		keyBinding_suicide.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Suicide ) );
		keyBinding_action.text = 			Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.Action ) );
		keyBinding_toggleFullscreen.text = 	Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode( OptionControls.GetKeyCode( KeyType.ToggleFullscreen ) );
	}
	
	/// <summary>
	/// 
	/// Starts the key binding popup.
	/// 
	/// </summary>
	public void StartKeyBinding( KeyType key )
	{
        // The popup is told which action type to capture a key for.
        KeyBindingPopupCtl.StartPopup( key );
	}
	
	/// <summary>
	/// 
	/// Sets the new binding.
	/// 
	/// </summary>
	public void SetCurrentNewBinding( KeyCode p_keycode, KeyType p_type )
	{
		// KeyType.None stores nothing and only logs; otherwise the binding goes to the controller
		// and every key label is rebuilt, not just the changed one.
		if( KeyType.None != p_type )
		{
			m_controller.SetKeyBinding( p_type, p_keycode );
			
			PopulateControlLabels();
		}
		else
		{
			Debug.Log( "[SetCurrentNewBinding] No key defined for new binding!" );
		}
	}
	
	/// <summary>
	/// 
	/// Plays the binding popup's finished animation.
	/// 
	/// </summary>
	private void FinishedBindingPopupAnim()
	{
        KeyBindingPopupCtl.ToggleFinishedAnimation();
	}

    /// <summary>
    /// Re-reads the three toggle options from OptionControls.currentControls and replays each
    /// on/off button with the negated state, matching OnEnable, where true is played only for
    /// options that are off; the bars and number are then redrawn.
    /// </summary>
    public void ResetButtonsState ()
    {
        m_invertAimState = OptionControls.currentControls.invertMouse;
        m_toggleAimState = OptionControls.currentControls.toggleAim;
        m_toggleCrouchState = OptionControls.currentControls.toggleCrouch;
		
        m_invertAimButton.PlayFromOutside( !m_invertAimState );
        m_toggleCrouchButton.PlayFromOutside( !m_toggleCrouchState );
        m_toggleAimButton.PlayFromOutside( !m_toggleAimState );
        
        CalculateSensitivityBars();
    }

	/// <summary>
	/// The cached states are reloaded on every enable so later clicks flip from the stored values;
	/// the button lookups and slider set-up below happen once.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		
		m_invertAimState = OptionControls.currentControls.invertMouse;
        m_toggleAimState = OptionControls.currentControls.toggleAim;
        m_toggleCrouchState = OptionControls.currentControls.toggleCrouch;

		// Only options that are off get a played button, so this relies on each on/off button
		// starting in its on position.
		if( m_firstTimeScreenEnabled )
		{
			m_invertAimButton = InvertMouseButton.GetComponent< UIOnOffButton >();
			if( null != m_invertAimButton && false == m_invertAimState )
			{
				m_invertAimButton.PlayFromOutside( true );
			}

            m_toggleCrouchButton = keyBinding_toggle_crouch.GetComponent< UIOnOffButton >();
            if( null != m_toggleCrouchButton && false == m_toggleCrouchState )
            {
                m_toggleCrouchButton.PlayFromOutside( true );
            }

            m_toggleAimButton = keyBinding_toggle_aim.GetComponent< UIOnOffButton >();
            if( null != m_toggleAimButton && false == m_toggleAimState )
            {
                m_toggleAimButton.PlayFromOutside( true );
            }

            // The slider is set from the stored sensitivity only on the first enable; later
            // enables leave it where it was.
            SensitivitySlider.sliderValue = OptionControls.currentControls.mouseSensitivity;
            CalculateSensitivityBars();                              
			
			m_firstTimeScreenEnabled = false;
		}
	}
    
	/// <summary>
	/// Removes the handlers added in Start, so the button references must still be assigned when
	/// the object is destroyed.
	/// </summary>
	protected override void OnDestroy()
	{		
		MoreSensitivityButton.OnClickEvent -= HandleMoreSensitivityButtonOnClick;
		LessSensitivityButton.OnClickEvent -= HandleLessSensitivityButtonOnClick;
		InvertMouseButton.OnClickEvent -= HandleInvertMouseButtonOnClick;
        keyBinding_toggle_aim.OnClickEvent -= HandleToggleAimButtonOnClick;
        keyBinding_toggle_crouch.OnClickEvent -= HandleToggleCrouchButtonOnClick;
	}
}
