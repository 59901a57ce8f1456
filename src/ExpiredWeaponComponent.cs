/*
 * One row in the expired-items modal: setters fill the icon, name, quality and hero labels, and
 * the row keeps a weapon id the modal can read back. A click is forwarded to the modal set through
 * SetView, passing this row so the modal can tell which one was pressed.
 */
using System;
using UnityEngine;

public class ExpiredWeaponComponent: MonoBehaviour, IExpiredComponent
{
    private ExpiredItemsModal m_view;

    [SerializeField]
    private Branevia.Ballistic.Presentation.View.DynamicIconComponent m_icon;

    [SerializeField]
    private UILabel m_weapon;

    [SerializeField]
    private UILabel m_tier;

    [SerializeField]
    private UILabel m_hero;

    [SerializeField]
    private GameObject m_background;

    private string m_id;

    public void SetView(ExpiredItemsModal p_view)
    {
        m_view = p_view;
    }

    public void SetSprite(string p_model, string p_skin, string p_quality)
    {
        m_icon.SetWeaponTexture(p_model, p_skin);
        // The background sprite is arsenal_ plus the lower-cased quality string, so Epic gives
        // arsenal_epic.
        m_icon.SetBgSprite(string.Format("arsenal_{0}", p_quality.ToLower()), false);
    }

    public void SetWeapon(string p_weapon, string p_category)
    {
        m_weapon.text = string.Format("{0} ({1})", p_weapon, p_category);
    }

    public void SetQuality(string p_quality)
    {
        m_tier.text = p_quality;
    }

    public void SetHero(string p_hero)
    {
        // A row without a hero label skips the text instead of failing.
        if (m_hero != null)
        {
            m_hero.text = p_hero;
        }
    }

    private void OnButtonClick()
    {
        if (m_view != null)
        {
            m_view.OnButtonClick(this);
        }
        else
        {
            Debug.LogError("ExpiredWeaponComponent::OnButtonClick View was not set for this component: " + name + ".");
        }
    }

    public void EnableBackGround(bool p_value)
    {
        m_background.SetActive(p_value);
    }

    public void SetWeaponId(string p_id)
    {
        m_id = p_id;
    }

    public string GetWeaponId()
    {
        return m_id;
    }
};
