using com.branevia.platform;
using UnityEngine;

/// <summary>
/// Localize the widget on enable, whether it's a UILabel or UISprite.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class EventUITicketCost : MonoBehaviour
{
    public enum TicketType
    {
        None,
        TicketCost,
        TicketCount
    }

    /// <summary>
    /// Picks which number fills {0} of the localized label text.
    /// </summary>
    public TicketType type;

    public string key;
    string mLanguage;
    bool mStarted = false;

    /// <summary>
    /// This function is called by the Localization manager via a broadcast SendMessage.
    /// </summary>
    void OnLocalize(NGUILocalization loc) { if (mLanguage != loc.currentLanguage) Localize(); }

    /// <summary>
    /// Localize the widget on enable.
    /// </summary>
    void OnEnable() { if (mStarted && NGUILocalization.instance != null) Localize(); }

    /// <summary>
    /// Localize the widget on start.
    /// </summary>
    void Start() { mStarted = true; if (NGUILocalization.instance != null) Localize(); }

    /// <summary>
    /// Force-localize the widget.
    /// </summary>
    public void Localize()
    {
        NGUILocalization loc = NGUILocalization.instance;
        UIWidget w = GetComponent<UIWidget>();
        UILabel lbl = w as UILabel;
        UISprite sp = w as UISprite;

        // If no localization key has been specified, use the label's text as the key
        if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

        // The key itself is overwritten, so its {0} gets the event name only on the first call.
        // The localized text then takes the ticket number at its own {0}.
        key = string.Format(key, SeasonManager.Instance.GetCurrentEventName());

        // If we still don't have a key, leave the value as blank
        string val = string.IsNullOrEmpty(key) ? string.Empty : loc.Get(key);

        if (lbl != null)
        {
            // If this is a input field, also set the default text value
            UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
            // Read for every label, even one whose input only receives the default text.
            int ticketValue = GetTicketValue();

            // An input's default text is left unformatted, without the ticket number.
            if (input != null && input.label == lbl)
                input.defaultText = val;
            else
                lbl.text = string.Format(val, ticketValue);
        }
        else if (sp != null)
        {
            sp.spriteName = val;
            sp.MakePixelPerfect();
        }

        mLanguage = loc.currentLanguage;
    }

    private int GetTicketValue()
    {
        switch (type)
        {
            case TicketType.TicketCost:
                return SeasonManager.Instance.GetMatchEventEnterCost();
            case TicketType.TicketCount:
                // The cast narrows the EventToken balance to int.
                return (int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.EventToken);
            default:
                // None and any unlisted type show 0.
                return 0;
        }
    }
}
