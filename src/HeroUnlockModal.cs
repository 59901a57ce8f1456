/*
 * Modal that offers a hero unlock item with its platinum price, sprite and localized name, and
 * forwards the purchase to PurchaseModalController. SetHeroUnlock stores the item and the hero.
 * Purchase needs a stored item and clears it afterwards, as Cancel does.
 */
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.unlock;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.platform;

using UnityEngine;

public class HeroUnlockModal : BallisticScreen
{
    [SerializeField]
    private UILabel m_priceLabel;

    [SerializeField]
    private UISprite m_heroUnlockSprite;

    [SerializeField]
    private UILabel m_lblGearName;

    [SerializeField]
    private UILabel m_lblGearDescription;

    private HeroUnlock m_unlockItem;
    private PlayerHero m_playerHero;

    protected PurchaseModalController m_controller
    {
        get
        {
            return base.m_controller as PurchaseModalController;
        }
    }

    public void SetHeroUnlock(string p_itemModel, HeroUnlock p_unlockItem, string p_unlockName, int p_biggestLevel, PlayerHero p_playerHero)
    {
        m_unlockItem = p_unlockItem;
        m_playerHero = p_playerHero;

        // The price index is p_biggestLevel - 1, so a biggest level of 5 reads the price at index
        // 4.
        int cost = GameItemUtils.GetPriceModel(p_unlockItem).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum, p_biggestLevel - 1);

        m_priceLabel.text = cost.ToString("N0");

        // The "special_armor" model has no sprite of its own here and is shown with the
        // MediumArmor sprite.
        if (p_itemModel == "special_armor")
        {
            p_itemModel = "MediumArmor";
        }

        m_heroUnlockSprite.spriteName = p_itemModel;

        // Resizes the sprite to its source size after the sprite name changes.
        m_heroUnlockSprite.MakePixelPerfect();

        m_heroUnlockSprite.MarkAsChanged();

        m_lblGearName.text = NGUILocalization.Localize(p_unlockName).ToUpper();
    }

    public void Purchase()
    {
        if (m_unlockItem == null)
        {
            return;
        }

        // Default to 3 usages for armor
        m_controller.PurchaseHeroUnlock(m_unlockItem, InGameCurrency.Credits, m_playerHero, new PurchasePeriod(PeriodMode.Match, 3));

        Clear();

        return;
    }

    public void Cancel()
    {
        Clear();
    }

    private void Clear()
    {
        // Clearing the item makes later Purchase calls return early until SetHeroUnlock runs
        // again.
        m_unlockItem = null;
        return;
    }
}
