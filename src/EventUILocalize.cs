using UnityEngine;

/// <summary>
/// Localize the widget on enable, whether it's a UILabel or UISprite.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class EventUILocalize : MonoBehaviour
{
    public string key;
    string mLanguage;
    /// <summary>
    /// Keeps OnEnable from localizing before Start on the first activation.
    /// </summary>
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

        // The key itself is overwritten, so the event name fills {0} only once. Later calls keep
        // the first event's name.
        key = string.Format(key, SeasonManager.Instance.GetCurrentEventName());

        // If we still don't have a key, leave the value as blank
        string val = string.IsNullOrEmpty(key) ? string.Empty : loc.Get(key);

        if (lbl != null)
        {
            // If this is a input field, also set the default text value
            UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

            if (input != null && input.label == lbl)
                input.defaultText = val;
            else
                lbl.text = val;
        }
        else if (sp != null)
        {
            // For a sprite, the localized value is a sprite name, and the sprite is then resized
            // to its pixel size.
            sp.spriteName = val;
            sp.MakePixelPerfect();
        }

        // Lets OnLocalize skip broadcasts for the language already shown.
        mLanguage = loc.currentLanguage;
    }
}
