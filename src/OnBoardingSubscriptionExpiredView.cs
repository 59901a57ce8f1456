/*
 * Expired-subscription screen that only exposes its controller cast as
 * OnBoardingSubscriptionController.
 */
using UnityEngine;

public class OnBoardingSubscriptionExpiredView : BallisticScreen
{
    protected OnBoardingSubscriptionController m_controller
    {
        get
        {
            return base.m_controller as OnBoardingSubscriptionController;
        }
    }
}
