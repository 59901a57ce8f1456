/*
 * Tournament header showing date, description and a ticking hh : mm : ss countdown. SetTimer loads
 * the seconds and starts counting; Update takes one second off per whole second of frame time and,
 * once the count drops below zero, stops and asks the modal set by SetView to refresh.
 */
using UnityEngine;

public class TournamentHeaderComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel m_date;

    [SerializeField]
    private UILabel m_description;

    [SerializeField]
    private UILabel m_time;

    private bool m_isCounting;

    private TournamentModal m_modal;

    private long m_seconds;

    private float m_counter;

    public void SetView(TournamentModal p_modal)
    {
        m_modal = p_modal;
    }

    private void Update()
    {
        if (m_isCounting)
        {
            m_counter += Time.deltaTime;
            if (m_counter >= 1f)
            {
                // Subtracting one rather than zeroing keeps the fractional remainder, so frame
                // time is not lost between ticks.
                m_counter--;
                m_seconds--;
                SetCountdown();
            }
            if (m_seconds < 0)
            {
                if (m_modal != null)
                {
                    m_isCounting = false;
                    m_modal.UpdateView();
                }
                else
                {
                    Debug.LogError("TournamentHeaderComponent::Update m_modal cannot be null.");
                }
            }
        }
    }

    private void SetCountdown()
    {
        // For 3725 seconds: 3725/3600 = 1 hour, 125/60 = 2 minutes, 125%60 = 5 seconds, shown as
        // 01 : 02 : 05.
        m_time.text = string.Format("{0:00} : {1:00} : {2:00}", m_seconds / 3600, (m_seconds % 3600) / 60, (m_seconds % 3600) % 60);
    }

    public void SetTimer(long p_seconds)
    {
        Debug.Log("TournamentHeaderComponent::SetTimer " + p_seconds);
        m_seconds = p_seconds;
        m_counter = 0f;
        SetCountdown();
        m_isCounting = true;
    }

    public void SetDate(string p_date)
    {
        m_date.text = p_date;
    }

    public void SetDescription(string p_description)
    {
        m_description.text = p_description;
    }

    public void SetTime(string p_time)
    {
        m_time.text = p_time;
    }
}
