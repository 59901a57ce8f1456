/*
 * Subscription onboarding screen that shows itself only when m_callIn is set. Otherwise Show skips
 * display and completes the subscription step at once through the controller.
 */
using UnityEngine;

public class OnBoardingSubscriptionView : BallisticScreen
{
    protected OnBoardingSubscriptionController m_controller
    {
        get
        {
            return base.m_controller as OnBoardingSubscriptionController;
        }
    }

    public override void Show()
    {
        if(m_callIn!=null)
            base.Show();
        else
            Complete();
    }

    public void Complete()
    {
        m_controller.CompleteSubscriptionOnBoarding();
    }
}
