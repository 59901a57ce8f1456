/*
 * Shows the kill-cam panel with the killer's name and team, class, level, weapon, and remaining
 * health and armor. ShowKillCam makes the view visible before filling it, and HideKillCam only
 * turns it off.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;

public class KillCamController : BallisticScreenController
{

    public KillCamController() : base()
    {

    }


    protected override string Path
    {
        get
        {
            return "killcam";
        }
    }


    protected KillCamView m_view
    {
        get
        {
            return base.m_view as KillCamView;
        }
    }

    public void ShowKillCam(string p_killerName, Team p_team, HeroClass p_killerClass, int p_killerLevel, WeaponCategory p_weaponCategory, string p_weaponName, string p_weaponModel,
                WeaponTier p_tier, float p_currentHealth, float p_maxHealth, float p_currentArmor, float p_maxArmor, Weapon p_weaponItem)
    {

        m_view.SetVisibility(true);
        FillKillCamInfo(p_killerName, p_team, p_killerClass, p_killerLevel, p_weaponCategory, p_weaponName, p_weaponModel, p_tier, p_currentHealth, p_maxHealth, p_currentArmor, p_maxArmor, p_weaponItem);
    }

    public void HideKillCam()
    {
        m_view.SetVisibility(false);
    }

    void FillKillCamInfo(string p_killerName, Team p_team, HeroClass p_killerClass, int p_killerLevel, WeaponCategory p_weaponCategory, string p_weaponName, string p_weaponModel,
                WeaponTier p_tier, float p_currentHealth, float p_maxHealth, float p_currentArmor, float p_maxArmor, Weapon p_weaponItem)
    {

        m_view.SetCharName(p_killerName, p_team);
        m_view.SetClass(p_killerClass);
        m_view.SetLevel(p_killerLevel);
        m_view.SetWeapon(p_weaponCategory, p_weaponName, p_weaponModel, p_tier, p_weaponItem);
        // Bars receive the fraction clamped to 0–1, while the number is the rounded raw value. For
        // example, 37.6 of 100 health gives 0.376 and 38, and overheal such as 120/100 shows a
        // full bar with 120.
        m_view.SetHealth(Mathf.Clamp(p_currentHealth / p_maxHealth, 0.0f, 1.0f), Mathf.RoundToInt(p_currentHealth));
        m_view.SetArmor(Mathf.Clamp(p_currentArmor / p_maxArmor, 0.0f, 1.0f), Mathf.RoundToInt(p_currentArmor));
    }
}
