/*
 * Describes a shop-bait notification for weapons that adds nothing to ShopBaitNotification. Its
 * type name alone tells a saved entry apart from gear bait.
 */
using System;
using com.branevia.ballistic.model.item.game.weapon;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class WeaponBaitNotification : ShopBaitNotification
    {
        public WeaponBaitNotification(string p_itemId, DateTime p_date) : base(p_itemId, p_date)
        {
            
        }

        public WeaponBaitNotification(JsonData p_jsonData) : base(p_jsonData)
        {
        }
    }
}
