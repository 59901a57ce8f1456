/*
 * Controller for the "graphics" screen that forwards user choices elsewhere. The quality preset
 * goes to the application's options handler, and vsync, anti-aliasing and motion blur are set as
 * static OptionController properties. Resolution changes go through the utility bar. Applying a
 * resolution also opens the display-settings modal, from which KeepResolution or RevertResolution
 * follows.
 */
using UnityEngine;

public class GraphicsController : BallisticScreenController
{

    // ---------------
    // Protected
    // ---------------

    protected override string Path
    {
        get
        {
            return "graphics";
        }
    }

    protected GraphicsView m_view
    {
        get
        {
            return base.m_view as GraphicsView;
        }
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
    }

    public void SetNewQualitySetting(OptionPresetLevel quality)
    {
        QCApplication.Instance.Options.OnQualityLevelChangedByUser(quality);
    }

    public void ToggleVsync(bool isOn)
    {
        OptionController.VSync = isOn;
    }

    public void ToggleAA(bool isOn)
    {
        OptionController.AntiAliasing = isOn;
    }

    public void ToggleMotionBlur(bool isOn)
    {
        OptionController.MotionBlur = isOn;
    }

    public void ApplyResolution(Resolution p_resolution)
    {
        // The confirmation modal is shown before the new resolution is applied.
        QCApplication.Instance.UI.Modal.DisplaySettings.DisplayView();
        QCApplication.Instance.UI.UtilityBar.ApplyResolution(p_resolution);
    }

    public Resolution GetSavedResolution()
    {
        return QCApplication.Instance.UI.UtilityBar.GetSavedResolution();
    }

    public void RevertResolution()
    {
        QCApplication.Instance.UI.UtilityBar.RevertResolution();
    }

    public void KeepResolution()
    {
        QCApplication.Instance.UI.UtilityBar.KeepResolution();
        // After the resolution is kept, the view rebuilds its resolution list.
        m_view.SetResolutions();
    }
}
