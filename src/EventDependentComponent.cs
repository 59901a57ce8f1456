/*
 * Each time it is enabled, shows a notice with the current event's localized text and icon. It
 * does so only when the season manager reports an event match or the inspector flag skips that
 * check, and the event name is not empty; otherwise the notice stays hidden.
 */
using Branevia.Ballistic.Presentation.View;
using Branevia.Ballistic.Utils.Localization;
using UnityEngine;

public class EventDependentComponent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_go;
    [SerializeField]
    private UILabel m_label;
    [SerializeField]
    private DynamicIconComponent m_icon;
    [SerializeField]
    private bool m_skipEventCheck;
    [SerializeField]
    private string m_imageName;
    private string m_eventName;

    public void OnEnable()
    {
        // Hidden first so that a notice from an earlier enable does not linger when there is no
        // event.
        m_go.SetActive(false);

        if (SeasonManager.Instance.IsEventMatch || m_skipEventCheck)
        {
            string _eventName = SeasonManager.Instance.GetCurrentEventName();
            if (!string.IsNullOrEmpty(_eventName))
                FillInfo(_eventName);
        }
    }

    private void FillInfo(string p_eventName)
    {
        m_label.text = NGUILocalization.Localize(string.Format("event_{0}_match_notification", p_eventName));
        // The default image name is written back to the field, so later enables reuse it.
        if (string.IsNullOrEmpty(m_imageName))
            m_imageName = "icon_smallest";
        m_icon.SetEventTexture(p_eventName, m_imageName);
        m_go.SetActive(true);
    }
}
