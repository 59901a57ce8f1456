/*
 * Controller for the "controls" options screen that edits OptionControls.currentControls: key
 * bindings, mouse sensitivity, mouse inversion and the aim and crouch toggle modes. Most setters
 * persist at once through OptionControls.Save. SetSensitivity only raises a flag, and that change
 * is saved once when the view is disabled.
 */
using UnityEngine;

public class ControlsController : BallisticScreenController
{
    /// <summary>
    /// Set by SetSensitivity so slider moves are written once in OnViewDisabled rather than on
    /// every change.
    /// </summary>
    bool m_sensitivityChanged;


    // ---------------
    // Protected
    // ---------------

    protected override string Path
    {
        get
        {
            return "controls";
        }
    }

    protected ControlsView m_view
    {
        get
        {
            return base.m_view as ControlsView;
        }
    }
    /// <summary>
    /// The new key is first passed to RemoveKeys on the current bindings, then assigned to p_type,
    /// written back with SetKeys and saved.
    /// </summary>
    public void SetKeyBinding(KeyType p_type, KeyCode p_code)
    {
        OptionControls lControls = OptionControls.currentControls;
        OptionControls.currentControls.RemoveKeys(p_code);
        lControls[p_type] = p_code;
        OptionControls.currentControls.SetKeys(lControls);
        OptionControls.Save();
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        if (m_view != null)
        {
            m_view.PopulateControlLabels();
        }
    }

    public void SetDefaultKeys()
    {
        // Restores the default bindings, saves them, then has the view reset its buttons to match.
        OptionControls.SetDefaultSettings(OptionControls.currentControls, true);
        OptionControls.Save();
        m_view.ResetButtonsState();
    }

    public void PopulateControlLabels()
    {
        if (m_view != null)
        {
            m_view.PopulateControlLabels();
        }
    }

    public void SetSensitivity(float p_sens)
    {
        // Clamped to 0–1, so 1.3 is stored as 1 and -0.2 as 0.
        OptionControls.currentControls.mouseSensitivity = Mathf.Clamp(p_sens, 0f, 1f);
        this.m_sensitivityChanged = true;
    }

    public void MoreSensitivity()
    {
        // Steps by 0.05 and saves immediately, unlike the slider path.
        OptionControls.currentControls.mouseSensitivity += 0.05f;
        OptionControls.Save();
    }

    public void LessSensitivity()
    {
        OptionControls.currentControls.mouseSensitivity -= 0.05f;
        OptionControls.Save();
    }

    public void InvertMouse(bool p_inverted)
    {
        OptionControls.currentControls.invertMouse = p_inverted;
        OptionControls.Save();
    }
    
	public void ToggleAim(bool p_inverted)
    {
        OptionControls.currentControls.toggleAim = p_inverted;
        OptionControls.Save();
    }
	
	public void ToggleCrouch(bool p_inverted)
    {
        OptionControls.currentControls.toggleCrouch = p_inverted;
        OptionControls.Save();
    }
    public override void OnViewDisabled()
    {
        base.OnViewDisabled();
        // Saves only if the slider changed since the last save, then clears the flag so the next
        // disable does not save again.
        if (m_sensitivityChanged)
        {
            OptionControls.Save();
            m_sensitivityChanged = false;
        }
    }
}
