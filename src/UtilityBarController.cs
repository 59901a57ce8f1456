/*
 * Drives the utility bar's mute and fullscreen controls and the screen resolution chosen for this
 * device. Update watches for fullscreen or mute changes made elsewhere, repaints the buttons, and
 * turns the fullscreen hotkey into a button click. Resolutions are kept in a map keyed by device
 * identifier and stored as JSON in persistent player prefs. ApplyResolution sets a new resolution,
 * after which KeepResolution saves it or RevertResolution returns to the previous one.
 */
using UnityEngine;

public class UtilityBarController : BallisticScreenController
{

	public const string CURRENT_RESOLUTION = "CurrentResolution";
	protected override string Path{
		get {
			return "utility_bar";
		}
	}
	protected UtilityBarView m_view {
		get {
			return base.m_view as UtilityBarView;
		}
	}

	private Resolution m_previousValidResolution;
	private Resolution m_currentResolution;
	private bool m_isFullscreen;
	private bool m_isMute;

	/// <summary>
	/// Setting true goes fullscreen at the current resolution and loads the saved one first if none
	/// is set; a width of 0 marks an unset resolution.
	/// </summary>
	private bool m_gameIsFullscreen { get{ return Screen.fullScreen; }
		set{ 
			if(m_currentResolution.width == 0)
				m_currentResolution = GetSavedResolution();

			if(value)
				Screen.SetResolution(m_currentResolution.width, m_currentResolution.height, true);
			else
				Screen.fullScreen = false;
		}
	}

	private FullScreenComponent m_fullScreenComponent;

	public override void OnViewEnabled ()
	{
		base.OnViewEnabled ();
		UpdateView();
	}

	protected override void Start(){
		base.Start();

		m_previousValidResolution = new Resolution();
		m_currentResolution = new Resolution();
		
		m_fullScreenComponent = new FullScreenComponent();
	}
	private void Update()
	{		
		if( m_view != null && m_view.gameObject.activeInHierarchy )
		{
			// Compares against the last seen state, so the view is repainted only when something
			// changed.
			if( m_isFullscreen != m_gameIsFullscreen || m_isMute != OptionController.Mute )
			{
				UpdateView();
			}
			m_isFullscreen = m_gameIsFullscreen;
			m_isMute = OptionController.Mute;
		}				
		
		if( QCApplication.Instance.UserLoggedIn && !OptionControls.ChatHasFocus && OptionControls.GetKeyDown( KeyType.ToggleFullscreen ) ) 
		{
			// The hotkey goes through the button's OnClick, so it takes the same path as a mouse
			// click.
			m_view.FullscreenButton.SendMessage("OnClick");
		}		
	}

	private void UpdateView()
	{
		// While the buttons are updated SetFullScreen returns without acting, so displaying the
		// state cannot toggle it.
		m_ignoreNextClick = true;
		m_view.SetMute( OptionController.Mute );		
		m_view.ToggleFullScreenButton( m_gameIsFullscreen );
		m_ignoreNextClick = false;		
	}
	
	public void SetSound( bool p_sound )
	{
		// Mute and its saved value change together: the stored int is 1 when Mute is set to true,
		// otherwise 0.
		OptionController.Mute = p_sound;		
		PlayerPrefs.SetInt( OptionController.GetMuteKey(), p_sound ? 1 : 0 );
	}
	private bool m_ignoreNextClick;
	public void SetFullScreen()
	{
		if( m_ignoreNextClick )
			return;

 		m_gameIsFullscreen = !m_gameIsFullscreen;			
	}

	public void ApplyResolution( Resolution p_resolution )
	{
		if(m_currentResolution.width == 0)
			m_currentResolution = GetSavedResolution();

		// Keeps the outgoing resolution so RevertResolution can restore it.
		m_previousValidResolution = m_currentResolution;
		m_currentResolution = p_resolution;
		Screen.SetResolution(m_currentResolution.width, m_currentResolution.height, true);
	}

	public void KeepResolution()
	{
		if(m_fullScreenComponent.Map.ContainsKey(com.branevia.platform.telemetry.TelemetryController.DeviceUniqueIdentifier))
			m_fullScreenComponent.Map[com.branevia.platform.telemetry.TelemetryController.DeviceUniqueIdentifier] = m_currentResolution;
		else
			m_fullScreenComponent.Map.Add(com.branevia.platform.telemetry.TelemetryController.DeviceUniqueIdentifier, m_currentResolution);

		SaveDictionaryFromJson();
	}

	public void RevertResolution()
	{		
		if(m_previousValidResolution.width != 0)
		{
			Screen.SetResolution(m_previousValidResolution.width, m_previousValidResolution.height, true);
			m_currentResolution = m_previousValidResolution;
		}else
			Screen.SetResolution(m_currentResolution.width, m_currentResolution.height, true);
	}

	public Resolution GetSavedResolution()
	{
		Resolution returnResolution = new Resolution();
		
		// JSON is read only while the map is empty, and loading replaces the whole component.
		if(m_fullScreenComponent.Map.Count == 0)
			LoadDictionaryFromJson();
		
		if(m_fullScreenComponent.Map.ContainsKey(com.branevia.platform.telemetry.TelemetryController.DeviceUniqueIdentifier))
		{
			returnResolution = m_fullScreenComponent.Map[com.branevia.platform.telemetry.TelemetryController.DeviceUniqueIdentifier];
		}else
		{
			// A device with no entry gets the screen's current resolution, which is added to the
			// map but written to prefs only when KeepResolution runs.
			m_fullScreenComponent.Map.Add(com.branevia.platform.telemetry.TelemetryController.DeviceUniqueIdentifier, Screen.currentResolution);
			returnResolution = Screen.currentResolution;
		}
		
		// A saved resolution that exceeds the screen's in width, height or refresh rate falls back
		// to the current one: a saved 2560x1440 on a 1920x1080 screen returns 1920x1080.
		if(returnResolution.width > Screen.currentResolution.width ||
		   returnResolution.height > Screen.currentResolution.height ||
		   returnResolution.refreshRate > Screen.currentResolution.refreshRate)
			returnResolution = Screen.currentResolution;

		return returnResolution;
	}
	
	private void LoadDictionaryFromJson()
	{
		string returnString = Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.GetString(CURRENT_RESOLUTION);
		if(!string.IsNullOrEmpty(returnString))
			m_fullScreenComponent = LitJson.JsonMapper.ToObject<FullScreenComponent>( returnString );
	}
	
	private void SaveDictionaryFromJson()
	{
		string toSave = LitJson.JsonMapper.ToJson(m_fullScreenComponent);
		Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.SetString(CURRENT_RESOLUTION, toSave);
		Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.Save();
	}
}
