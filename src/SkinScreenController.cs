/*
 * Builds a hero-class screen that lists skins or vanity items, and passes the player's picks to
 * the platform and to the shared 3D soldier. On enable it reads the current hero, hero class and
 * player hero from the hero overview. It sets preview mode when the player holds no owned or
 * rented copy of that hero. That flag then picks which catalog items the filters return, how the
 * equipped state is found and whether the shop button shows. Vanity picks also go to the 3D
 * controller so the model follows them.
 */
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.utils;
using com.branevia.ballistic.factory;
using com.branevia.ballistic.filter;
using com.branevia.platform;
using Branevia.Ballistic.Business.Notification;
using UnityEngine;
using System.Collections.Generic;

public class SkinScreenController : BallisticScreenController
{
    private SkinFilter m_skinFilter;
    private VanityItemFilter m_vanityFilter;

    private HeroClass m_heroClass;
    private PlayerHero m_playerHero;
    private Hero m_hero;
    private bool m_isPreview;

    protected override string Path { get { return "class_skins"; } }
    protected new SkinScreenView m_view { get { return base.m_view as SkinScreenView; } }
    private Soldier3dController m_soldier3d { get { return QCApplication.Instance.UI.Hero3d; } }

    public void HandleMoreSkinsClick()
    {
        QCApplication.Instance.UI.Shop.OpenShop(this, ShopType.Skins, m_heroClass);
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        m_soldier3d.SetRequestOrigin(Soldier3dController.RequestOrigin.OverviewSkins);

        m_playerHero = QCApplication.Instance.UI.HeroOverview.GetCurrentPlayerHero();
        // A missing player hero counts as preview, and the fill methods read m_playerHero only
        // when preview is off.
        m_isPreview = m_playerHero == null || !PlayerItemUtils.IsItemOwnedOrRented(m_playerHero);

        m_heroClass = QCApplication.Instance.UI.HeroOverview.GetCurrentHeroClass();
        m_hero = QCApplication.Instance.UI.HeroOverview.GetCurrentHero();

        m_view.PopulateView(m_isPreview);
        FillWithSkins();
        // Runs after filling so the shared 3D soldier shows only the hero's equipped vanity items
        // and drops any item tried on earlier; disabling does the same so a tried-on item does not
        // linger.
        ResetSoldier();
    }

    public override void OnViewDisabled()
    {
        base.OnViewDisabled();

        ResetSoldier();
    }

    public void FillWithSkins()
    {
        m_view.Clear();

        List<HeroSkin> skins = GetSkins();
        for (int i = 0; i < skins.Count; ++i)
        {
            bool isEquipped = false;
            long timeLeft = 0;
            
            List<PlayerHeroSkin> playerSkin = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHeroSkin>(skins[i].ItemId);
            // Only the first player copy is read; the skin counts as equipped when the hero's
            // equipped skin id matches that copy's player item id, not the catalog id.
            if (!m_isPreview && playerSkin != null && playerSkin.Count > 0)
            {
                isEquipped = m_playerHero.EquippedSkinId == playerSkin[0].ItemId;

                // A positive expiry on an item that is not owned marks a rental; the remaining
                // milliseconds become whole seconds, so 90,500 ms left shows as 90.
                if(playerSkin[0].ExpireDate > 0 && !PlayerItemUtils.IsItemOwned(playerSkin[0]))
                {
                    timeLeft = (playerSkin[0].ExpireDate - NetworkManager.networkManager.clock.ServerTime) / TimeUtils.ONE_SECOND_MILLISECONDS;
                }
            }
            else
            {
                // In preview, or if the player lacks this skin, the hero's default skin is shown
                // as equipped.
                isEquipped = skins[i].ItemId == m_hero.DefaultSkinId;
            }

            m_view.AddSkin(skins[i], isEquipped, timeLeft);
        }

        m_view.ShowMoreSkinsButton(!m_isPreview);
    }

    /// <summary>
    /// Same rebuild as FillWithSkins, but with no class filter and no default item, so in preview
    /// nothing is marked equipped and the shop button stays hidden.
    /// </summary>
    public void FillWithVanityItems()
    {
        m_view.Clear();

        List<VanityItem> items = GetVanityItems();
        for (int i = 0; i < items.Count; ++i)
        {
            bool isEquipped = false;
            long timeLeft = 0;

            List<PlayerVanityItem> playerVanity = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerVanityItem>(items[i].ItemId);
            if (!m_isPreview && playerVanity != null  && playerVanity.Count > 0)
            {
                // Equipped when any slot in the hero's equipped vanity map holds this player
                // item's id.
                isEquipped = m_playerHero.EquippedVanityItems.ContainsValue(playerVanity[0].ItemId);

                if (playerVanity[0].ExpireDate > 0 && !PlayerItemUtils.IsItemOwned(playerVanity[0]))
                {
                    timeLeft = (playerVanity[0].ExpireDate - NetworkManager.networkManager.clock.ServerTime) / TimeUtils.ONE_SECOND_MILLISECONDS;
                }
            }

            m_view.AddVanityItem(items[i], isEquipped, timeLeft);
        }

        m_view.ShowMoreSkinsButton(false);
    }

    public void LoadSelectedSkin(HeroSkin p_skin)
    {
        m_soldier3d.LoadHero(p_skin, Soldier3dController.RequestOrigin.OverviewSkins);
    }
    public void LoadSelectedVanity(VanityItem p_vanity)
    {
        m_soldier3d.LoadVanity(p_vanity);
    }

    /// <summary>
    /// Only sends the equip request with the first player copy; the 3D model is changed separately
    /// through LoadSelectedSkin.
    /// </summary>
    public void EquipSkin(HeroSkin p_skin)
    {
        List<PlayerHeroSkin> playerSkins = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHeroSkin>(p_skin.ItemId);
        if (playerSkins != null && playerSkins.Count > 0)
        {
            PlatformManager.Instance.EquipSkin(m_playerHero.ItemId, playerSkins[0].ItemId);
        }
        else
        {
            Debug.LogError("SkinScreenController::EquipSkin Current skin has no player item: " + p_skin.ItemName);
        }
    }

    public void EquipVanityItem(VanityItem p_item)
    {
        List<PlayerVanityItem> playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerVanityItem>(p_item.ItemId);

        if (playerItems != null && playerItems.Count > 0)
        {
            PlatformManager.Instance.EquipVanityItem(m_playerHero.ItemId, playerItems[0].ItemId);
        }
        else
        {
            Debug.LogError("SkinScreenController::EquipVanityItem Current vanity item has no player item: " + p_item.ItemName);
        }

        // Runs even when no player item was found, so the preview shows the item although nothing
        // was equipped.
        m_soldier3d.LoadVanity(p_item);
    }

    public void UnequipVanityItem(VanityItem p_item)
    {
        List<PlayerVanityItem> playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerVanityItem>(p_item.ItemId);

        if(playerItems != null && playerItems.Count > 0)
        {
            PlatformManager.Instance.UnequipVanityItem(m_playerHero.ItemId, playerItems[0].ItemId);
        }
        else
        {
            Debug.LogError("SkinScreenController::EquipVanityItem Current vanity item has no player item: " + p_item.ItemName);
        }

        // As with equipping, the slot is cleared on the model whether or not a request was sent.
        m_soldier3d.UnloadVanity(p_item);
    }

    public void ResetSoldier()
    {
        m_soldier3d.ResetVanityItems();
    }

    /// <summary>
    /// The filter is built once and cleared on later calls so earlier criteria do not pile up;
    /// owned or rented skins are kept outside preview, and available ones in preview.
    /// </summary>
    private List<HeroSkin> GetSkins()
    {
        if (m_skinFilter == null)
        {
            m_skinFilter = FilterFactory.GetSkinFilter();
        }
        else
        {
            m_skinFilter.Clear();
        }

        m_skinFilter.FilterByClass(m_heroClass);

        if (!m_isPreview)
        {
            m_skinFilter.FilterOwnedOrRentedByValue(true);
        }
        else
        {
            m_skinFilter.FilterAvailableByValue(true);
        }

        return m_skinFilter.GetResult();
    }

    private List<VanityItem> GetVanityItems()
    {
        if (m_vanityFilter == null)
        {
            m_vanityFilter = FilterFactory.GetVanityItemFilter();
        }
        else
        {
            m_vanityFilter.Clear();
        }

        if (!m_isPreview)
        {
            m_vanityFilter.FilterOwnedOrRentedByValue(true);
        }
        else
        {
            m_vanityFilter.FilterAvailableByValue(true);
        }

        return m_vanityFilter.GetResult();
    }
}
