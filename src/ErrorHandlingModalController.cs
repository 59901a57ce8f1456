/*
 * Chooses and shows the error popup for an ErrorType and reacts to its continue button. Most types
 * go through DisplayError, which hides every popup and all other modals, sets the localized title
 * and description on the main view, and force-closes the lockbox and purchase dialogs. High ping,
 * inactivity, suspension and ban use their own views, which are looked up by name on first use and
 * cached. m_type records the last error shown, so OnContinueButtonOnClick knows whether to refresh
 * the platform canvas, return to the menu or switch region.
 */
using Branevia.Integration.Rumble;
using com.branevia.platform;
using UnityEngine;

/// <summary>
/// Error handling modal controller.
/// </summary>
public class ErrorHandlingModalController : BallisticScreenController
{
    public enum ErrorType
    {
        None,
        ConnectionFailed,
        DisconnectedFromServer,
        CannotProcessPurchase,
        PayWallDown,
        PingTooHigh,
        AFK,
        Suspension,
        Ban,
        EmptyGame,
        WrongBracket,
        CannotJoinParty
    }

    /// <summary>
    /// The last error type shown; only OnContinueButtonOnClick reads it.
    /// </summary>
    private ErrorType m_type;
    private SuspensionModal _suspension;
    private ErrorHandlingModal _afk;
    private ErrorHandlingModal _ping;
    public bool Test;
    public int TestCount = 1;

    /// <summary>
    /// Override to use generic View type.
    /// </summary>
    protected new ErrorHandlingModal m_view {
        get { return base.m_view as ErrorHandlingModal; }
    }

    protected override string Path
    {
        get { return "_poupup_error"; }
    }

    /// <summary>
    /// Counts as visible when the suspension popup, the inactivity popup or the base view is
    /// visible.
    /// </summary>
    public override bool IsVisible
    {
        get
        {
            return (_suspension != null && _suspension.IsVisible) ||
                (_afk != null && _afk.IsVisible) ||
                (_view != null && _view.IsVisible);
        }
    }

    private SuspensionModal m_suspension
    {
        // The lookup runs whenever the cached field is null, so a lookup that finds nothing is
        // tried again on the next access.
        get { return (_suspension == null) ? _suspension = GetView("_poupup_suspended", null) as SuspensionModal : _suspension; }
    }

    private ErrorHandlingModal m_afk
    {
        get { return (_afk == null) ? _afk = GetView("_poupup_inactive_user", null) as ErrorHandlingModal : _afk; }
    }

    private ErrorHandlingModal m_ping
    {
        get { return (_ping == null) ? _ping = GetView("_poupup_high_latency", null) as ErrorHandlingModal : _ping; }
    }

    /// <summary>
    /// Reading each property runs its lazy lookup, so this can load views by name before hiding
    /// them.
    /// </summary>
    private void HideViews()
    {
        if (m_suspension != null)
            m_suspension.Hide();

        if (m_afk != null)
            m_afk.Hide();

        if (m_ping != null)
            m_ping.Hide();

        if (m_view != null)
            m_view.Hide();
    }

    /// <summary>
    /// Returns before changing anything when the main view is missing, even for types that use
    /// their own view.
    /// </summary>
    public void DisplayError(ErrorType p_type, string p_description = "")
    {
        if (m_view == null)
        {
            Debug.LogError("Couldn't find ErrorHandlingModal");
            return;
        }

        HideViews();
        QCApplication.Instance.UI.Modal.HideAllModals();

        m_type = p_type;

        string l_titleLocKey = string.Empty;
        string l_descriptionLocKey = string.Empty;

        // Each case maps to a title key and a description key, e.g. AFK gives inactive_user_title
        // and inactive_user_description.
        switch (p_type)
        {
            case ErrorType.ConnectionFailed:
                l_titleLocKey = "connection_failed_title";
                l_descriptionLocKey = "connection_failed_description";
                break;
            case ErrorType.DisconnectedFromServer:
                l_titleLocKey = "disconnected_from_server_title";
                l_descriptionLocKey = "disconnected_from_server_description";
                break;
            // High ping fills its own view with the current and available regions and the caller's
            // text. It returns before the lockbox and purchase dialogs are closed and before the
            // main view is shown.
            case ErrorType.PingTooHigh:
                l_titleLocKey = "ping_too_high_title";
                Debug.Log("ErrorHandlingModalController::DisplayError " + p_description);
                m_ping.SetController(this);
                m_ping.SetRegions(PlatformCanvas.Instance.RAPI.Localization.CurrentRegion, PlatformCanvas.Instance.RAPI.Localization.AvailableRegions);
                m_ping.SetTitleKey(l_titleLocKey);
                m_ping.SetDescriptionText(p_description);
                m_ping.Show(p_type);
                return;
            case ErrorType.AFK:
                l_titleLocKey = "inactive_user_title";
                l_descriptionLocKey = "inactive_user_description";
                break;
            case ErrorType.EmptyGame:
                l_titleLocKey = "empty_game_title";
                l_descriptionLocKey = "empty_game_description";
                break;
            case ErrorType.CannotProcessPurchase:
                l_titleLocKey = "cannot_process_purchase_title";
                l_descriptionLocKey = "cannot_process_purchase_description";
                break;
            case ErrorType.PayWallDown:
                l_titleLocKey = "paywall_down_title";
                l_descriptionLocKey = "paywall_down_description";
                break;
            case ErrorType.WrongBracket:
                l_titleLocKey = "wrong_bracket_title";
                l_descriptionLocKey = "wrong_bracket_description";
                break;
            case ErrorType.CannotJoinParty:
                l_titleLocKey = "cannot_join_party_title";
                l_descriptionLocKey = "cannot_join_party_description";
                break;
            // Types without a case, such as None, Suspension or Ban, are logged and shown with
            // empty keys.
            default:
                Debug.LogError("ErrorHandlingModalController::DisplayError Unable to find an specific description for this error: " + p_type);
                l_titleLocKey = string.Empty;
                l_descriptionLocKey = string.Empty;
                break;
        }

        m_view.SetTitleKey(l_titleLocKey);
        // Text from the caller takes priority over the localized description; an empty string
        // falls back to the key.
        if (!string.IsNullOrEmpty(p_description))
            m_view.SetDescriptionText(p_description);
        else
            m_view.SetDescriptionKey(l_descriptionLocKey);

        // Force-closes an open lockbox or purchase dialog before the error view is shown.
        if (QCApplication.Instance.UI.LockboxPopup != null)
        {
            if (QCApplication.Instance.UI.LockboxPopup.IsVisible)
                QCApplication.Instance.UI.LockboxPopup.ForceClose();
        }

        if (QCApplication.Instance.UI.Modal.UnifiedPurchase != null && QCApplication.Instance.UI.Modal.UnifiedPurchase.IsVisible)
            QCApplication.Instance.UI.Modal.UnifiedPurchase.ForceClose();

        m_view.Show(p_type);
    }

    public void DisplaySuspension(DateTimeLeftUtil.TimeType p_timetype, int p_amount)
    {
        if (m_suspension == null)
        {
            Debug.LogError("Couldn't find SuspensionModal");
            return;
        }

        m_type = ErrorType.Suspension;
        m_suspension.SetController(this);
        m_suspension.SetSuspension(p_timetype, p_amount);
        // The suspension length is updated even when the popup is already up; only Show is
        // skipped.
        if(!m_suspension.IsVisible)
            m_suspension.Show();
    }

    internal void DisplayWrongBracket()
    {
        DisplayError(ErrorType.WrongBracket, string.Empty);
    }

    internal void DisplayCannotJoinParty()
    {
        DisplayError(ErrorType.CannotJoinParty, string.Empty);
    }

    public void DisplayAfk()
    {
        if (m_afk == null)
        {
            Debug.LogError("ErrorHandlingModalController::DisplayAfk Afk popup couldn't be found. This should only be called ingame");
            return;
        }

        m_type = ErrorType.AFK;
        m_afk.SetController(this);
        // The inactivity popup is shown with ErrorType.None, while m_type keeps AFK for the
        // continue button.
        m_afk.Show(ErrorType.None); 
    }

    public void DisplayBan()
    {
        if (m_suspension == null)
        {
            Debug.LogError("Couldn't find SuspensionModal");
            return;
        }

        m_type = ErrorType.Ban;
        m_suspension.SetController(this);
        m_suspension.SetBan();
        if (!m_suspension.IsVisible)
            m_suspension.Show();
    }

    /// <summary>
    /// Acts on the last recorded type. Connection errors refresh the platform canvas, inactivity
    /// and empty games load the menu, and high ping applies the region chosen in the ping view;
    /// other types do nothing.
    /// </summary>
    public void OnContinueButtonOnClick()
    {
        switch (m_type)
        {
            case ErrorType.ConnectionFailed:
            case ErrorType.DisconnectedFromServer:
                PlatformManager.Instance.RefreshCanvas();
                break;
            case ErrorType.AFK:
            case ErrorType.EmptyGame:
                MapLoader.Instance.LoadMenu(true);
                break;
            case ErrorType.PingTooHigh:
                QCApplication.Instance.Region.SetRegion(m_ping.SelectedRegion);
                break;
            default:
                break;
        }
    }
}
