/*
 * Onboarding screen controller for the first match. It is skipped when there is no view or the
 * first-match step is complete, and Complete opens the spawn screen.
 */
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;

public class FirstMatchController : BallisticScreenController
{
	/// <summary>
	/// The m_view.
	/// </summary>
	FirstMatchView m_view
	{
		get
		{
			return base.m_view as FirstMatchView;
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
            return "_onboard_classes";
		}
	}

	public override void Show()
	{
		if(m_view == null || QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedFirstMatch))
		{
			Complete();
		}
		else
		{
			base.Show();
		}
	}

	public void Complete()
	{
		QCApplication.Instance.GameScreens.DisplaySpawnScreen(true, 0);
	}
}
