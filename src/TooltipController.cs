/*
 * Shows and hides the tooltip screen for a hovered owner object. ShowTooltip clears old content
 * when the owner changes, and it fills content only for game-item content. For those it picks the
 * view type and component through FillGameItemContent, then positions and shows the view. Hide
 * waits 0.2 seconds and hides only if no ShowTooltip has run in the meantime, so moving between
 * owners does not make the tooltip flicker. The shared m_flickerFlag links the two paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;


public class TooltipController : BallisticScreenController
{
    private bool m_flickerFlag;
    private GameObject m_previousOwner;

    protected override string Path { get { return "_tooltip"; } }

    /// <summary>
    /// Uses "as", so this is null whenever the base view is not a TooltipView.
    /// </summary>
    protected TooltipView m_view { get { return (base.m_view as TooltipView); } }

    public void ShowTooltip(ITooltipContent p_content, GameObject p_owner, Transform p_boundsDefiner)
    {
        //Clear
        if (m_previousOwner != null && m_previousOwner != p_owner)
        {
            // The clear happens only on an owner change, so showing the same owner again keeps its
            // content active.
            m_view.ClearContents();
        }

        m_previousOwner = p_owner;

        // Other content types skip the filling step, and the view then shows whatever Content was
        // set last.
        if (p_content is GameItemTooltipContent)
        {
            FillGameItemContent((GameItemTooltipContent)p_content);
        }

        // Marks that a show happened, which cancels any pending delayed hide.
        m_flickerFlag = true;
        m_view.Show(p_owner, p_boundsDefiner);
    }

    public override void Hide()
    {
        // Stops any earlier pending hide, so only the latest Hide call's timer counts.
        StopAllCoroutines();
        m_flickerFlag = false;
        StartCoroutine(FlickerPreventionRoutine());
    }

    private IEnumerator FlickerPreventionRoutine()
    {
        yield return new WaitForSeconds(.2f);
        // Example: Hide runs at 0 s and ShowTooltip at 0.1 s, so the flag is true at 0.2 s and the
        // view stays visible.
        if (!m_flickerFlag)
        {
            m_view.Hide();
        }
    }

    private void FillGameItemContent(GameItemTooltipContent p_content)
    {
        GameItem item = p_content.Item;

        // The first matching branch wins. An item that matches none of these types leaves the
        // view's type and Content unchanged.
        if (item is com.branevia.ballistic.model.item.game.hero.Hero)
        {
            // SetType must run before the cast, because it replaces m_view.Content with the
            // component configured for that type.
            m_view.SetType(TooltipView.TooltipType.Class);
            ((HeroTooltipComponent)m_view.Content).SetupContent((com.branevia.ballistic.model.item.game.hero.Hero)item);
        }
        else if (item is Weapon)
        {
            m_view.SetType(TooltipView.TooltipType.Weapon);
            Weapon weapon = item as Weapon;
            ((WeaponTooltipComponent)m_view.Content).SetupContent(weapon, GetWeaponBonus(weapon), p_content.IsLockbox);
        }
        else if (item is LockboxGameItem)
        {
            m_view.SetType(TooltipView.TooltipType.Lockbox);
            ((LockboxTooltipComponent)m_view.Content).SetupContent((LockboxGameItem)item);
        }
        else if (item is com.branevia.ballistic.model.item.game.boost.Boost)
        {
            m_view.SetType(TooltipView.TooltipType.Boost);
            Boost boost = (Boost)item;

            int requiredLevel = boost.GetLowestLevelRequirement();
            // Locked only when the boost's lowest level requirement exceeds the best hero level. A
            // requirement of 10 against a level of 8 is locked, while 10 against 10 is not.
            bool locked = requiredLevel > PlayerItemUtils.GetHighestLevelAmongHeroes();

            ((BoostTooltipComponent)m_view.Content).SetupContent(boost, locked, requiredLevel);
        }
        else if (item is HeroSkin)
        {
            m_view.SetType(TooltipView.TooltipType.Skin);
            ((HeroSkinTooltipComponent)m_view.Content).SetupContent((HeroSkin)item);
        }
        else if (item is VanityItem)
        {
            m_view.SetType(TooltipView.TooltipType.Vanity);
            ((VanityItemTooltipComponent)m_view.Content).SetupContent((VanityItem)item);
        }
    }

    private float GetWeaponBonus(Weapon p_weapon)
    {
        // Stays 0 unless the weapon has the XP bonus available and at least one WeaponInfoSettings
        // entry exists.
        float value = 0;
        if (p_weapon.IsBonusAvailable((int)WeaponBoost.Type.XPBonus) && SettingsContainer.Instance.GetSettingsOfType<com.branevia.ballistic.model.settings.WeaponInfoSettings>() != null
            && SettingsContainer.Instance.GetSettingsOfType<com.branevia.ballistic.model.settings.WeaponInfoSettings>().Count > 0)
        {
            // Only the first settings entry is consulted.
            value = SettingsContainer.Instance.GetSettingsOfType<com.branevia.ballistic.model.settings.WeaponInfoSettings>()[0].GetWeaponBonusInfo(WeaponBoost.Type.XPBonus);
        }
        return value;
    }
}
