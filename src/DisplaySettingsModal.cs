/*
 * Confirmation popup shown after a display change. It counts down once per second and, unless Keep
 * or Revert is chosen first, reverts through the controller and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model;
using com.branevia.platform;
using UnityEngine;

public class DisplaySettingsModal : BallisticScreen
{
    #region Editor

    [SerializeField]
    UILabel m_label;

    #endregion

    protected DisplaySettingsModalController m_controller
    {
        get { return base.m_controller as DisplaySettingsModalController; }
    }

    private bool m_hasDecided;

    public void Show(float p_timer)
    {
        // Ignored while already visible, so a second call doesn't start a second countdown.
        if (IsVisible)
        {
            return;
        }

        base.Show();

        m_hasDecided = false;

        StartCoroutine(StartCountdown(p_timer));
    }

    /// <summary>
    /// Shows the whole seconds left. A value of 15 shows 15 down to 1 and reverts about fifteen
    /// seconds later, while 2.5 shows 2, 1, then 0. Keep and Revert set m_hasDecided, which ends
    /// the loop at the next tick without a second revert.
    /// </summary>
    IEnumerator StartCountdown(float p_timer)
    {
        float t_timer = p_timer;

        while (t_timer > 0 && !m_hasDecided)
        {
            this.DisplayText((int) t_timer);
            t_timer--;
            yield return new WaitForSeconds(1);
        }

        if (!m_hasDecided)
        {
            this.m_controller.Revert();
            this.Hide();
        }
    }

    void DisplayText(int p_seconds)
    {
        this.m_label.text = string.Format(NGUILocalization.Localize("reverting_display_settings"),p_seconds.ToString());
    }

    void Keep()
    {
        m_hasDecided = true;
        this.m_controller.Keep();
    }

    void Revert()
    {
        m_hasDecided = true;
        this.m_controller.Revert();
    }
}
