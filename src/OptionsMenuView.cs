using UnityEngine;

/// <summary>
/// 
/// Option menu view.
/// 
/// </summary>
public class OptionsMenuView : BallisticScreen 
{
    [SerializeField]
    private GameObject  m_backOnBoarding;
    [SerializeField]
    private GameObject  m_backNormal;

	/// <summary>
	/// 
	/// Getter for the controller.
	/// 
	/// </summary>
	protected OptionsMenuController m_controller
	{
		get { return base.m_controller as OptionsMenuController; }
	}
    
    /// <summary>
    /// p_firstTime shows the onboarding back button and hides the normal one; exactly one is
    /// active.
    /// </summary>
    public void SetBackButton( bool p_firstTime )
    {
        m_backOnBoarding.SetActive( p_firstTime );
        m_backNormal.SetActive( !p_firstTime );
    }

}
