using UnityEngine;

/// <summary>
/// The DefaultKeys shown when clicking Use Default Keys
/// on the settings menu.
/// </summary>
public class DefaultKeysModalController : BallisticScreenController
{
    protected new DefaultKeysModal m_view {
        get { return base.m_view as DefaultKeysModal; }
    }

    protected override string Path {
        get { return "_poupup_default_keys"; }
    }

    /// <summary>
    /// Hands the reset to the key bindings screen; this popup keeps no key state of its own.
    /// </summary>
    public void SetDefaultKeys()
    {
        QCApplication.Instance.UI.KeyBindings.SetDefaultKeys();
    }

    /// <summary>
    /// Refreshes the labels so they match the bindings after a reset.
    /// </summary>
    public void PopulateControlLabels()
    {
        QCApplication.Instance.UI.KeyBindings.PopulateControlLabels();
    }
}
