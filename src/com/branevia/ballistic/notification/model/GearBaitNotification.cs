/*
 * Describes a shop-bait notification for gear that adds nothing to ShopBaitNotification. Its own
 * type name is what a saved entry records to be rebuilt as this class.
 */
using System;
using com.branevia.ballistic.model.item.game.hero;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class GearBaitNotification : ShopBaitNotification
    {
        public GearBaitNotification(string p_itemId, DateTime p_date) : base(p_itemId, p_date)
        {
            
        }

        public GearBaitNotification(JsonData p_jsonData) : base(p_jsonData)
        {
        }
    }
}
