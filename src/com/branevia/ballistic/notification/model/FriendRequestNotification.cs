/*
 * Describes a notification about a friend request from a player id; it is kept only in memory. The
 * id constructor leaves Count at zero through the base default constructor.
 */
using LitJson;

namespace com.branevia.ballistic.notification.model
{
    public class FriendRequestNotification : Notification
    {
        //--------------------------------------
        // MEMBERS
        //--------------------------------------
        protected string m_playerId; 
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public FriendRequestNotification(string p_playerId)
        {
            PlayerId = p_playerId;
        }

        /// <summary>
        /// Used when rebuilding from JSON: the base constructor reads Count first, then PlayerId is
        /// taken as its string form.
        /// </summary>
        public FriendRequestNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            PlayerId = p_jsonData["PlayerId"].ToString();
        } 
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------
        public string PlayerId
        {
            get { return m_playerId; }
            set { m_playerId= value; }
        }

        /// <summary>
        /// Returning false makes LocalNotificationPersistence leave this type out when saving, so
        /// friend requests are not found in the saved list on the next load.
        /// </summary>
        public override bool MustSave()
        {
            return false;
        }
        
    }
}
