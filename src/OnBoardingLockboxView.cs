/*
 * Lockbox onboarding screen whose Continue action tells its controller to complete the step.
 */
using UnityEngine;

public class OnBoardingLockboxView : BallisticScreen
{

    protected OnBoardingLockboxController m_controller
    {
        get
        {
            return base.m_controller as OnBoardingLockboxController;
        }
    }

    public void Continue()
    {
        m_controller.Complete();
    }
}
