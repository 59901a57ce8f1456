/*
 * Describes a scheduled notification about a shop item, adding ItemId on top of the Date and Count
 * from ScheduledNotification. The gear and weapon bait types reuse it unchanged.
 */
using System;
using com.branevia.ballistic.model.item.game.weapon;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class ShopBaitNotification : ScheduledNotification
    {
        protected string m_itemId;
        public ShopBaitNotification(string p_itemId, DateTime p_date) : base(p_date)
        {
            ItemId = p_itemId;
        }

        public ShopBaitNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            ItemId = p_jsonData["ItemId"].ToString();
        }

        public string ItemId
        {
            get { return m_itemId; }
            set { m_itemId = value; }
        }
    }
}
