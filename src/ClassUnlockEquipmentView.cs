/*
 * Fills a level-up screen that announces an unlocked armor or gear item for a hero class.
 * SetUnlockedArmor and SetUnlockedGear both choose the close or next button, write the reached
 * level, then call SetData with the lowercased enum name, which builds the localization keys and
 * texture paths. NextClass waits half the refresh animation's length and then asks the controller
 * for the next class. Continue hands completion to the controller. The typed m_controller property
 * casts the base controller with "as", so it yields null when the base controller is another type.
 */
using System.Collections;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using System;

public class ClassUnlockEquipmentView : BallisticScreen
{
    [SerializeField]
    private GameObject m_btnClose;
    [SerializeField]
    private GameObject m_btnNext;

    [SerializeField]
    private AnimationClip m_refreshAnimation;
    [SerializeField]
    private UITexture m_sprEquipmentScreenPrint;
    [SerializeField]
    private UITexture m_sprEquipmentIcon;

    [SerializeField]
    private UILabel m_lblLevelTitle;
    [SerializeField]
    private UILabel m_lblEquipmentDescription;
    [SerializeField]
    private UILabel m_lblEquipmentRemember;
    [SerializeField]
    private UILabel m_lblEquipmentActivate;

    protected ClassUnlockEquipmentController m_controller
    {
        get
        {
            return base.m_controller as ClassUnlockEquipmentController;
        }
    }

    /// <summary>
    /// DisplayNextClass runs halfway through the clip, so a 1.2 s clip gives a 0.6 s wait; with no
    /// clip assigned the controller is called on the coroutine's first step.
    /// </summary>
    private IEnumerator WaitAnimationAndShowNext()
    {
        if (m_refreshAnimation != null)
        {
            yield return new WaitForSeconds(m_refreshAnimation.length * 0.5f);
        }
        m_controller.DisplayNextClass();
    }

    /// <summary>
    /// Exactly one of the two buttons is visible: Next while p_hasNext is true, Close otherwise.
    /// </summary>
    private void SetHasNext(bool p_hasNext)
    {
        m_btnClose.SetActive(!p_hasNext);
        m_btnNext.SetActive(p_hasNext);
    }

    private void SetLevel(int p_level)
    {
        m_lblLevelTitle.text = string.Format(NGUILocalization.Localize("onboard_reached_level"), p_level);
    }

    /// <summary>
    /// p_key selects the text entries. For key "x" they are "onboard_unlock_x_description",
    /// "onboard_unlock_x_activate" and "onboard_unlock_x_remember", and the description's {0}
    /// receives the localized lowercase hero class name.
    /// </summary>
    private void SetData(HeroClass p_hero, string p_key, Texture p_printScreen, Texture p_equipmentIcon)
    {
        m_lblEquipmentDescription.text = string.Format(NGUILocalization.Localize("onboard_unlock_" + p_key + "_description"), NGUILocalization.Localize(p_hero.ToString().ToLower()));
        m_lblEquipmentActivate.text = NGUILocalization.Localize("onboard_unlock_" + p_key + "_activate");
        m_lblEquipmentRemember.text = NGUILocalization.Localize("onboard_unlock_" + p_key + "_remember");

        // Each texture is sized to its native pixel size and marked changed so the widget redraws
        // with the new image.
        m_sprEquipmentScreenPrint.mainTexture = p_printScreen;
        m_sprEquipmentScreenPrint.MakePixelPerfect();
        m_sprEquipmentScreenPrint.MarkAsChanged();
        m_sprEquipmentIcon.mainTexture = p_equipmentIcon;
        m_sprEquipmentIcon.MakePixelPerfect();
        m_sprEquipmentIcon.MarkAsChanged();
    }

    public void SetUnlockedArmor(HeroClass p_hero, ArmorType p_armorType, int p_level, bool p_hasNext)
    {
        SetHasNext(p_hasNext);
        SetLevel(p_level);
        // Armor always uses the shared "print_armor" screenshot, while the icon path is
        // "equipment_" plus the lowercase armor type.
        SetData(p_hero, p_armorType.ToString().ToLower(), Resources.Load<Texture>("print_armor"), Resources.Load<Texture>("equipment_" + p_armorType.ToString().ToLower()));
    }

    public void SetUnlockedGear(HeroClass p_hero, HeroGear p_gearType, int p_level, bool p_hasNext)
    {
        SetHasNext(p_hasNext);
        SetLevel(p_level);
        // Unlike armor, both the screenshot path ("print_" + name) and the icon path are built
        // from the lowercase gear name.
        SetData(p_hero, p_gearType.ToString().ToLower(), Resources.Load<Texture>("print_" + p_gearType.ToString().ToLower()), Resources.Load<Texture>("equipment_" + p_gearType.ToString().ToLower()));
    }

    public void NextClass()
    {
        // Stopping any running wait first means repeated clicks restart the delay instead of
        // queueing several DisplayNextClass calls.
        StopAllCoroutines();
        StartCoroutine(WaitAnimationAndShowNext());
    }

    public void Continue()
    {
        m_controller.Complete();
    }
}
