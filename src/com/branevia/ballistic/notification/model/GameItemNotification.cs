/*
 * Serves as the base for notifications about a single game item, storing its id as a string. The
 * JSON constructor reads ItemId after the base reads Count, and the id constructor starts Count at
 * zero.
 */
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class GameItemNotification : Notification
    {
        protected string m_itemId;
        public GameItemNotification(string p_itemId)
        {
            ItemId = p_itemId;
        }

        public GameItemNotification(JsonData p_jsonData) : base(p_jsonData)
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
