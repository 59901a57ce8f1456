/*
 * Fills an onboarding screen for a seasonal event, building every localization key and icon name
 * from the event name. Show falls back to the controller's current event name when none was set.
 * If that is also empty, Show hides the screen; otherwise it calls UpdateView, which fills the
 * title block and three info sections. Each section gets a title, numbered descriptions and an
 * icon through SetInfo. The "how to enter" section then writes ticket numbers into its first two
 * descriptions. Back and Continue clicks route to the controller.
 */
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.View;
using UnityEngine;

public class OnBoardingEventView : BallisticScreen
{
    [SerializeField]
    private UILabel m_lblPreTitle;
    [SerializeField]
    private UILabel m_lblTitle;
    [SerializeField]
    private UILabel m_lblTitleDate;
    [SerializeField]
    private DynamicIconComponent m_iconTitle;

    [SerializeField]
    private UILabel m_lblHowToEnterTitle;
    [SerializeField]
    private List<UILabel> m_lblHowToEnterDescriptions;
    [SerializeField]
    private DynamicIconComponent m_iconHowToEnter;

    [SerializeField]
    private UILabel m_lblLockboxTitle;
    [SerializeField]
    private List<UILabel> m_lblLockboxDescriptions;
    [SerializeField]
    private DynamicIconComponent m_iconLockbox;

    [SerializeField]
    private UILabel m_lblCollectiblesTitle;
    [SerializeField]
    private List<UILabel> m_lblCollectiblesDescriptions;
    [SerializeField]
    private DynamicIconComponent m_iconCollectibles;

    [SerializeField]
    private UIButtonMultiTarget m_btnBack;
    [SerializeField]
    private UIButtonMultiTarget m_btnContinue;

    /// <summary>
    /// Empty until SetEventName or Show sets it; once set, later Show calls reuse it without asking
    /// the controller again.
    /// </summary>
    private string m_eventName;

    protected OnBoardingEventController m_controller
    {
        get
        {
            return base.m_controller as OnBoardingEventController;
        }
    }

    public void SetEventName(string p_eventName)
    {
        m_eventName = p_eventName;
    }

    public override void Show()
    {
        base.Show();
        // base.Show has already run at this point, so a failed lookup hides a screen that has
        // started showing.
        if (string.IsNullOrEmpty(m_eventName))
        {
            m_eventName = m_controller.GetCurrentEventName();
            if (string.IsNullOrEmpty(m_eventName))
            {
                Debug.LogError("OnBoardingEventView::Show Couldn't fetch current event name. Hiding this.");
                Hide();
                return;
            }
        }
        UpdateView();
    }

    public void EnableBackButton(bool p_value)
    {
        // Exactly one of Back and Continue is visible.
        m_btnBack.gameObject.SetActive(p_value);
        m_btnContinue.gameObject.SetActive(!p_value);
    }

    private void OnBackClick()
    {
        m_controller.OnBackClick();
    }

    private void OnContinueClick()
    {
        m_controller.OnContinueClick();
    }
    
    public void UpdateView()
    {
        SetTitle();
        SetHowToEnter();
        SetLockbox();
        SetCollectibles();
    }

    private void SetTitle()
    {
        // For event "e" the keys are "event_e_onboard_pre_title" and "event_e_onboard_title".
        m_lblPreTitle.text = NGUILocalization.Localize(string.Format("event_{0}_onboard_pre_title", m_eventName));
        m_lblTitle.text = NGUILocalization.Localize(string.Format("event_{0}_onboard_title", m_eventName));
        m_lblTitleDate.text = SeasonManager.Instance.GetLocalizedEventDuration();
        m_iconTitle.SetEventTexture(m_eventName, "icon_small");
    }

    private void SetHowToEnter()
    {
        SetInfo("how_to_enter", m_lblHowToEnterTitle, m_lblHowToEnterDescriptions, m_iconHowToEnter);
        // This must follow SetInfo because the localized description is used as the format string:
        // description 1 receives the daily ticket count and description 2 the ticket cost per
        // match. The list therefore needs at least two labels.
        SetNumberInfo(m_lblHowToEnterDescriptions[0], m_controller.GetDailyTickets());
        SetNumberInfo(m_lblHowToEnterDescriptions[1], m_controller.GetTicketCostForMatch());
    }

    private void SetLockbox()
    {
        SetInfo("lockbox", m_lblLockboxTitle, m_lblLockboxDescriptions, m_iconLockbox);
    }

    private void SetCollectibles()
    {
        SetInfo("collectibles", m_lblCollectiblesTitle, m_lblCollectiblesDescriptions, m_iconCollectibles);
    }

    private void SetInfo(string p_name, UILabel p_lblTitle, List<UILabel> p_lblDescriptions, Branevia.Ballistic.Presentation.View.DynamicIconComponent p_component)
    {
        // Descriptions are numbered from 1. For event "e", the first lockbox description uses
        // "event_e_onboard_lockbox_description_1".
        p_lblTitle.text = NGUILocalization.Localize(string.Format("event_{0}_onboard_{1}_title", m_eventName, p_name));
        for (int i = 0; i < p_lblDescriptions.Count; ++i)
        {
            p_lblDescriptions[i].text = NGUILocalization.Localize(string.Format("event_{0}_onboard_{1}_description_{2}", m_eventName, p_name, (i + 1).ToString()));
        }

        // The icon name is the section name plus "_icon", e.g. "lockbox_icon".
        p_component.SetEventTexture(m_eventName, string.Format("{0}_icon", p_name));
    }

    private void SetNumberInfo(UILabel p_label, int p_number)
    {
        // The label's current text is the format, so "Get {0} tickets" with 3 becomes "Get 3
        // tickets".
        p_label.text = string.Format(p_label.text, p_number);
    }
}
