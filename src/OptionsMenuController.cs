/*
 * Controller for the "_menu_options" screen. On every enable, it shows the view's back button only
 * while the CompletedFirstMatch onboarding step is incomplete.
 */
using UnityEngine;

public class OptionsMenuController : BallisticScreenController
{

    // ---------------
    // Protected
    // ---------------

    protected override string Path
    {
        get
        {
            return "_menu_options";
        }
    }

    protected OptionsMenuView m_view
    {
        get
        {
            return base.m_view as OptionsMenuView;
        }
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        bool backEnabled = !QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedFirstMatch);
        m_view.SetBackButton(backEnabled);
    }
}
