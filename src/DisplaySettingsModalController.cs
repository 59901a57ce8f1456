using UnityEngine;

/// <summary>
/// Display settings modal controller.
/// </summary>
public class DisplaySettingsModalController : BallisticScreenController
{
    protected new DisplaySettingsModal m_view {
        get { return base.m_view as DisplaySettingsModal; }
    }

    protected override string Path {
        get { return "_poupup_display_settings"; }
    }

    /// <summary>
    /// The view is shown with 21 seconds; its own handling of that time is not shown here.
    /// </summary>
    public void DisplayView()
    {
        m_view.Show(21f);
    }

    /// <summary>
    /// Used to keep the current resolution
    /// </summary>
    public void Keep()
    {
        // Confirms the resolution that has just been applied.
        QCApplication.Instance.UI.Graphic.KeepResolution();
    }

    /// <summary>
    /// Used to revert to the previous resolution
    /// </summary>
    public void Revert()
    {
        // Goes back to the resolution that was set before the change.
        QCApplication.Instance.UI.Graphic.RevertResolution();
    }
}
