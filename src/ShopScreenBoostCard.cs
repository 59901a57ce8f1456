/*
 * Card for boost items: fills title and both prices like the base card, uses the lowercased model
 * name with "_shop" as sprite, and starts the expiry countdown.
 */
using UnityEngine;

public class ShopScreenBoostCard : ShopScreenCard
{
    public override void SetGameItem(Branevia.Ballistic.Presentation.Adapter.IItemAdapter p_gameItem)
    {
        m_gameItem = p_gameItem;
        SetTitle(NGUILocalization.Localize("item_" + p_gameItem.GetName() + "_name"));
        SetPlatinumPrice(m_gameItem.GetCheapestPrice(com.branevia.platform.InGameCurrency.Platinum));
        SetCreditPrice(m_gameItem.GetCheapestPrice(com.branevia.platform.InGameCurrency.Credits));
        SetSprite(p_gameItem.GetModel().ToLower() + "_shop");
        SetTimeLeft(p_gameItem.GetTimeLeftToExpire());
    }
}
