/*
 * Explains a suspended or banned account. Each setter fills the description, points the title,
 * questions and link labels at the matching localization keys, and stores the localized link that
 * OpenURL opens in a browser window. SetSuspension also builds the remaining-time phrase from a
 * unit and an amount.
 */
using Branevia.Unity.Web;
using Branevia.Unity.Web.Browser;

using UnityEngine;

public class SuspensionModal : BallisticScreen
{
    [SerializeField]
    private UILabel m_description;
    [SerializeField]
    private UILocalize m_titleLocalization;
    [SerializeField]
    private UILocalize m_questionsLocalization;
    [SerializeField]
    private UILocalize m_urlLocalization;

    /// <summary>
    /// Set only by SetSuspension or SetBan, so one of them must run before OpenURL.
    /// </summary>
    private string m_url;

    protected new ErrorHandlingModalController m_controller
    {
        get { return base.m_controller as ErrorHandlingModalController; }
    }

    public void SetSuspension(DateTimeLeftUtil.TimeType p_timetype, int p_amount)
    {
        string _time = string.Empty;

        switch (p_timetype)
        {
            case DateTimeLeftUtil.TimeType.Days:
                // Only amounts above one take the plural key, so both 1 and 0 use the singular
                // key.
                _time = p_amount > 1 ? NGUILocalization.Localize("x_days") : NGUILocalization.Localize("x_day");
                break;
            case DateTimeLeftUtil.TimeType.Hours:
                _time = p_amount > 1 ? NGUILocalization.Localize("x_hours") : NGUILocalization.Localize("x_hour");
                break;
            case DateTimeLeftUtil.TimeType.Minutes:
                _time = p_amount > 1 ? NGUILocalization.Localize("x_minutes") : NGUILocalization.Localize("x_minute");
                break;
            case DateTimeLeftUtil.TimeType.Seconds:
                _time = p_amount > 1 ? NGUILocalization.Localize("x_seconds") : NGUILocalization.Localize("x_second");
                break;
            case DateTimeLeftUtil.TimeType.None:
                Debug.LogError("Time is over. User should refresh page for now! TODO: auto-refresh");
                // With no time left, nothing on the screen changes and the stored link keeps its
                // previous value.
                return;
        }

        // The chosen pattern receives the amount and is lowercased before going into the
        // description; for example, Hours with 3 fills the x_hours pattern with 3.
        _time = string.Format(_time, p_amount.ToString()).ToLower();
        SetDescriptionText(string.Format(NGUILocalization.Localize("suspended_account_description"), _time));
        m_titleLocalization.key = "suspended_account_title";
        // Each UILocalize gets its key and is relocalized at once, so its label updates now rather
        // than on the next language change.
        m_titleLocalization.Localize();
        m_questionsLocalization.key = "suspended_account_questions";
        m_questionsLocalization.Localize();
        m_urlLocalization.key = "suspended_account_url";
        m_urlLocalization.Localize();

        m_url = NGUILocalization.Localize("suspended_account_url");
    }

    public void SetBan()
    {
        SetDescriptionText(NGUILocalization.Localize("banned_account_description"));
        m_titleLocalization.key = "banned_account_title";
        m_titleLocalization.Localize();
        m_questionsLocalization.key = "banned_account_questions";
        m_questionsLocalization.Localize();
        m_urlLocalization.key = "banned_account_url";
        m_urlLocalization.Localize();

        m_url = NGUILocalization.Localize("banned_account_url");
    }

    private void SetDescriptionText(string p_text)
    {
        m_description.text = p_text;
    }

    private void OpenURL()
    {
        BrowserWrapper.OpenWindow(m_url);
    }
}
