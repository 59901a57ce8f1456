/*
 * Onboarding screen controller that shows its view unless there is no view or the store-visit step
 * is complete. Whether the view is skipped or finished, it hands over to the class level-up
 * onboarding.
 */
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;

public class FirstClassLevelUpController : BallisticScreenController
{
	/// <summary>
    /// The m_view.
    /// </summary>
	FirstClassLevelUpView m_view
	{
		get
		{
            return base.m_view as FirstClassLevelUpView;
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
            return "_onboard_skills";
		}
	}

    public override void Show()
	{
		if(m_view == null ||QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.WaitingAVisitToStore))
		{
			Complete();
		}
		else
		{
			base.Show();
		}
	}
	
#region Activity handlers
    /// <summary>
    /// Chains to the next screen without recording any onboarding step itself.
    /// </summary>
    public void Complete()
    {
        QCApplication.Instance.UI.OnBoarding.ClassLevelUp.Show();
    }
#endregion
}
