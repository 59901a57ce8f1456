/*
 * One hero row in the XP transfer modal: a slider and plus/minus buttons move XP out of the hero's
 * stored pool in fixed steps, and each change reports the total given to the modal through
 * ChangeXPGiven. SetHero must run before any input, since it sets the pool, the step and the
 * slider fraction one step covers. m_usingButton marks a slider move made by the buttons so the
 * slider handler skips it once.
 */
using System;
using UnityEngine;

public class XPTransferHeroButton : MonoBehaviour
{
    [SerializeField]
    private UILabel m_lblHero;

    [SerializeField]
    private UILabel m_lblXP;

    [SerializeField]
    private UISprite m_sprite;

    [SerializeField]
    private UISlider m_slider;

    [SerializeField]
    private UIButtonMultiTarget m_plus;

    [SerializeField]
    private UIButtonMultiTarget m_minus;

    private string m_hero;
    private int m_xp;
    private float m_xpRatio;
    private int m_xpStep;
    private int m_leftoverXP;
    private XPTransferModal m_view;
    private bool m_usingButton;

    public void SetHero(string p_string, int p_xp, int p_xpStep)
    {
        m_hero = p_string;
        m_xp = p_xp;
        m_xpStep = p_xpStep;
        m_leftoverXP = m_xp;
        // Integer division counts whole steps first: 1000 XP with a 300 step gives 3 steps, so
        // each step moves the slider by a third.
        m_xpRatio = 1f / (p_xp / p_xpStep);
        m_lblHero.text = NGUILocalization.Localize("item_" + m_hero + "_name");
        m_lblXP.text = NGUILocalization.Localize("stored_xp") + " > " + p_xp.ToString();
        m_sprite.spriteName = p_string.ToLower() + "_tb";
        m_sprite.MarkAsChanged();
        m_sprite.MakePixelPerfect();
        m_slider.sliderValue = 0f;
        m_minus.DisableButton(true);
        m_usingButton = false;
    }

    public void SetView(XPTransferModal p_view)
    {
        m_view = p_view;
    }

    private void OnAddXP()
    {
        Debug.Log("XPTransferHeroButton::OnAddXP");
        if (m_slider.sliderValue >= 1)
        {
            return;
        }

        m_usingButton = true;

        m_minus.DisableButton(false);
        
        m_slider.sliderValue += m_xpRatio;
        m_leftoverXP -= m_xpStep;
        m_lblXP.text = NGUILocalization.Localize("stored_xp") + " > " + m_leftoverXP.ToString();
        m_view.ChangeXPGiven(m_hero, m_xp - m_leftoverXP);

        // Plus turns off once less than a step remains or the slider is full; with 1000 and 300,
        // three steps leave 100 XP and stop it.
        if (m_leftoverXP < m_xpStep || m_slider.sliderValue >= 1f)
        {
            m_plus.DisableButton(true);
        }
    }

    private void OnRemoveXP()
    {
        if (m_slider.sliderValue <= 0f)
        {
            return;
        }

        m_usingButton = true;

        m_plus.DisableButton(false);
        
        m_slider.sliderValue -= m_xpRatio;
        m_leftoverXP += m_xpStep;
        m_lblXP.text = NGUILocalization.Localize("stored_xp") + " > " + m_leftoverXP.ToString();
        m_view.ChangeXPGiven(m_hero, m_xp - m_leftoverXP);

        if (m_slider.sliderValue <= 0f)
        {
            m_minus.DisableButton(true);
        }
    }

    private void OnSliderChange()
    {
        // A change caused by a button press is skipped once and the flag cleared, so the button's
        // own bookkeeping stands.
        if (m_slider.sliderValue < 0f || m_slider.sliderValue > 1f || m_usingButton)
        {
            m_usingButton = false;
            return;
        }

        // Snaps to the nearest step: at 0.6 with a third per step, 0.6/0.333 rounds to 2, so the
        // slider sits at two thirds and 1000 - 600 = 400 XP stays stored.
        int ratioAmount = Mathf.RoundToInt(m_slider.sliderValue / m_xpRatio);
        m_slider.sliderValue = m_xpRatio * ratioAmount;
        m_leftoverXP = m_xp - (ratioAmount * m_xpStep);
        m_lblXP.text = NGUILocalization.Localize("stored_xp") + " > " + m_leftoverXP.ToString();

        m_view.ChangeXPGiven(m_hero, m_xp - m_leftoverXP);

        if (m_slider.sliderValue <= 0)
        {
            m_minus.DisableButton(true);
        }
        else if (m_leftoverXP < m_xpStep || m_slider.sliderValue >= 1)
        {
            m_plus.DisableButton(true);
        }
        else
        {
            m_minus.DisableButton(false);
            m_plus.DisableButton(false);
        }
    }
}
