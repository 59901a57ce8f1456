/*
 * Main menu view whose buttons forward play, tournament and shop actions to the main menu
 * controller. It also has setters for the build label, the release-notes marker and the onboarding
 * store hint.
 */
using Branevia.Ballistic.Presentation.View;
using UnityEngine;

public class MainMenuScreenView : BallisticScreen
{
	
	#region Properties
	protected MainMenuScreenController m_controller { get { return base.m_controller as MainMenuScreenController; } }
	#endregion

	#region Inpsector Variables
    [SerializeField]
    GameObject m_callInFirstTime;
    [SerializeField]
    GameObject m_onboardingStore;
    [SerializeField]
    UILabel m_lblBuildName;

	[SerializeField]
	private GameObject m_releaseNotesNotification;
	#endregion
	
	#region UI Callbacks
	public void PlayNow()
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for MainMenuScreenView");
			return;
		}
		m_controller.PlayNow();
	}

    void Tournament()
    {
        m_controller.Tournament();
    }
	#endregion

	public void SetBuildName(string p_buildName, bool p_newRelease = false)
    {
	    // The localized build_name text is used as a format string with the build name as its
	    // argument, and p_newRelease shows the release-notes marker.
	    m_lblBuildName.text = string.Format(NGUILocalization.Localize("build_name"), p_buildName);
        m_releaseNotesNotification.SetActive(p_newRelease);
    }

    public void Show(bool p_isOnBoarding)
    {
        base.Show();
    }

    public void SetOnBoarding(bool p_onboarding)
    {
        m_onboardingStore.SetActive(p_onboarding);
    }

    void OnShopClick()
    {
        m_controller.Shop();
    }
}
