/*
 * Drives the hero overview header. It shows the localized hero name, picks which tab the
 * edit-class button opens by default, and toggles the back-navigation indicators. Back actions are
 * forwarded to the overview controller.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

public class HeroOverviewMenu : BallisticScreen
{
	#region Properties
	/// <summary>
	/// The as cast yields null when the base controller is of another type.
	/// </summary>
	protected OverviewScreenController m_controller { get { return base.m_controller as OverviewScreenController; } }
	#endregion
	
	#region Inspector Variables
	[SerializeField]
	private UILabel m_title;

	[SerializeField]
	private DefaultIndexComponent m_editClassButton;

    [SerializeField]
    private GameObject m_backButtonOnBoarding;

    [SerializeField]
    private GameObject m_goBackToMain;

    [SerializeField]
    private GameObject m_goBackToShop;

    [SerializeField]
    private GameObject m_goBackToInviteFriends;
	#endregion
	
	#region Public Main Methods
	public void SetHero(HeroClass p_hero)
	{
		// The key is item_ plus the lower-cased enum name plus _name.
		m_title.text = NGUILocalization.Localize("item_" + p_hero.ToString().ToLower() + "_name");
	}

	public void ResetMenu()
	{
		m_editClassButton.ResetIndex();
	}

	public void ShowArsenal()
	{
		m_editClassButton.DefaultIndex = 1;
	}
	
	public void ShowSkills()
	{
		m_editClassButton.DefaultIndex = 2;
	}

	void BackToShopOverview()
	{
		m_controller.BackToShopOverview();
	}

	public void ActivateBackToInviteFriends()
	{
		// Showing the invite-friends return path hides the onboarding back hint, and OnBackClick
		// hides the return path again.
		m_goBackToInviteFriends.SetActive(true);
        m_backButtonOnBoarding.SetActive( false );
	}
	
	public void DisplayBackButtonIndication(bool p_displayBackButtonNotification)
	{
		if(m_backButtonOnBoarding != null)
		{
			m_backButtonOnBoarding.SetActive(p_displayBackButtonNotification);
		}
	}
	#endregion

	#region Button Callbacks
	private void OnBackClick()
	{
		m_controller.OnBackClick();
		m_goBackToInviteFriends.SetActive(false);
	}
	#endregion
}
