/*
 * Controls the onboarding screen for the current season event and remembers which controller to
 * return to. The Show overloads record a callback, and the back button is enabled when a callback
 * exists unless the caller sets it explicitly. Back and Continue both run Complete, hide the view,
 * reopen the callback screen and drop the callback. Ticket figures come from SeasonManager.
 */
using UnityEngine;
using com.branevia.platform;

public class OnBoardingEventController : BallisticScreenController
{
    BallisticScreenController m_callBack;
	/// <summary>
	/// The m_view.
	/// </summary>
    OnBoardingEventView m_view
	{
		get
		{
            return base.m_view as OnBoardingEventView;
        }
	}

	/// <summary>
	/// Gets the path.
	/// </summary>
	/// <value>The path.</value>
    protected override string Path
    {
		get
		{
            return "_onboard_events";
		}
	}

    public void Show(BallisticScreenController p_callback)
    {
        m_callBack = p_callback;
        Show();
    }

    public void Show(BallisticScreenController p_callback, bool p_showBackButton)
    {
        m_callBack = p_callback;
        // Calls base.Show rather than the override, so the explicit flag is not overwritten by the
        // callback check.
        base.Show();
        m_view.EnableBackButton(p_showBackButton);
    }

    public override void Show()
    {
        base.Show();
        m_view.EnableBackButton(m_callBack != null);
    }

    public void Complete()
    {
        // The lockbox notification is sent only while the current event's custom step, keyed by
        // the event name, is incomplete.
        if (!QCApplication.Instance.OnBoarding.HasCompletedCustomStep(GetCurrentEventName()))
        {
            QCApplication.Instance.OnBoarding.NotifyOnBoardingLockbox(GetCurrentEventName());
        }
    }

    public string GetCurrentEventName()
    {
        return SeasonManager.Instance.GetCurrentEventName();
    }

    public void OnBackClick()
    {
        Complete();
        m_view.Hide();
        if (m_callBack != null)
        {
            m_callBack.Show();
        }
        // Dropping the callback means a later plain Show disables the back button until a new
        // callback is supplied.
        m_callBack = null;
    }

    public void OnContinueClick()
    {
        Complete();
        m_view.Hide();
        if (m_callBack != null)
        {
            m_callBack.Show();
        }
        m_callBack = null;
    }

    public int GetDailyTickets()
    {
        return SeasonManager.Instance.GetDailyTickets();
    }

    public int GetTicketCostForMatch()
    {
        return SeasonManager.Instance.GetMatchEventEnterCost();
    }
}
