/*
 * Shows a one-line server message built from two localization keys as "first > second", and hides
 * it ten seconds after it was shown.
 */
using UnityEngine;

public class ServerMessageHUDView : BallisticScreen 
{
    [SerializeField]
    private UILabel m_label;
    public bool Test;

    protected ServerMessageHUDController m_controller
    {
        get { return base.m_controller as ServerMessageHUDController;}
    }

    public void DisplayMessage(string p_firstKey, string p_secondKey, int p_number = 0, DateTimeLeftUtil.TimeType p_time = DateTimeLeftUtil.TimeType.Days)
    {
        if (!IsVisible) Show();
        string localizedSecondKey = NGUILocalization.Localize(p_secondKey);
        // With the default Days the second text is used as is. Any other time type fills its
        // placeholder with DaysString(p_time, p_number).
        if (p_time != DateTimeLeftUtil.TimeType.Days)
            localizedSecondKey = string.Format(localizedSecondKey, DateTimeLeftUtil.DaysString(p_time, p_number));
        m_label.text = NGUILocalization.Localize(p_firstKey) + " > " + localizedSecondKey;
    }

    public void DisplayMessage(string p_firstKey, string p_secondKey, params object[] p_args)
    {
        if (!IsVisible) Show();
        string localizedSecondKey = NGUILocalization.Localize(p_secondKey);
        // p_args fill the placeholders of the localized second text.
        localizedSecondKey = string.Format(localizedSecondKey, p_args);
        m_label.text = NGUILocalization.Localize(p_firstKey) + " > " + localizedSecondKey;
    }

    public override void Show()
    {
        // Show only acts while the message is hidden. A new message that replaces one already on
        // screen does not restart the ten-second timer.
        if (!IsVisible)
        {
            base.Show();
            if (IsInvoking("Hide")) CancelInvoke("Hide");
            Invoke("Hide", 10f);
        }
    }

    public override void Hide()
    {
        if (IsVisible)
        {
            base.Hide();
        }
    }
}
