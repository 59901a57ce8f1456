/*
 * Shows the lockbox onboarding screen until the "lockbox_completed" custom step is done. On
 * completion, or when skipped, it notifies that step and opens the end-game lockboxes screen.
 */
using com.branevia.platform;

public class OnBoardingLockboxController : BallisticScreenController
{
    private const string CUSTOM_STEP_LOCKBOX = "lockbox_completed";

	/// <summary>
	/// The m_view.
	/// </summary>
    OnBoardingLockboxView m_view
	{
		get
		{
            return base.m_view as OnBoardingLockboxView;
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
            return "_onboard_lockboxes";
		}
	}

	public override void Show()
	{
		if(m_view == null || QCApplication.Instance.OnBoarding.HasCompletedCustomStep(CUSTOM_STEP_LOCKBOX))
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
	/// Complete this instance.
	/// </summary>
	public void Complete()
	{
        // The notification runs whether the screen was shown or skipped, and is followed by the
        // end-game lockboxes screen.
        QCApplication.Instance.OnBoarding.NotifyOnBoardingLockbox(CUSTOM_STEP_LOCKBOX);

		QCApplication.Instance.UI.EndgameLockboxes.Show();
	}
}
#endregion
