/*
 * Forwards sound and fullscreen clicks to the UtilityBarController and keeps both buttons in line
 * with state set from elsewhere, tracking mute in m_soundOff.
 */
using Branevia.Ballistic.Presentation.Controller;

public class UtilityBarView : BallisticScreen {
	
	
	
	public UIButtonMultiTarget FullscreenButton;
	public UIOnOffButton SoundButton;
	
	private bool m_soundOff = false;
	
	
	protected UtilityBarController m_controller 
	{
		get
		{
			return base.m_controller as UtilityBarController;
		}
	}
	
	public void HandleSound()
	{
		m_soundOff = !m_soundOff;
		
		m_controller.SetSound(m_soundOff);
	}
	
	
	public void HandleFullScreen()
	{
		m_controller.SetFullScreen();
	}
	
	
	public void SetMute(bool p_mute)
	{
		// Returns early when the state already matches, so the button plays its switch only on a
		// real change.
		if (m_soundOff == p_mute)
		{
			return;
		}
		
		m_soundOff = p_mute;
		
		SoundButton.PlayFromOutside(p_mute);
	}
	
	
	public void ToggleFullScreenButton(bool p_fullscreen)
	{
		if (FullscreenButton.IsToggleActive == p_fullscreen)
		{
			return;
		}
		
		FullscreenButton.SendMessage("OnClick");
	}
}
