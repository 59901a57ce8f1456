/*
 * Describes a notification counting chat messages from one player id, kept only in memory.
 */
using System;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class XmppChatMessageNotification : Notification
    {
        //--------------------------------------
        // MEMBERS
        //--------------------------------------
        protected string m_playerId;
        protected Int32 m_messageCount; 
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public XmppChatMessageNotification(string p_playerId, Int32 p_messageCount)
        {
            PlayerId = p_playerId;
            MessageCount = p_messageCount;
        }

        public XmppChatMessageNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            PlayerId = p_jsonData["PlayerId"].ToString();
            // MessageCount is separate from the inherited Count. The JSON constructor reads both,
            // but DecrementCount lowers only Count.
            MessageCount = Int32.Parse(p_jsonData["MessageCount"].ToString());
        }
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------
        public string PlayerId
        {
            get { return m_playerId; }
            set { m_playerId = value; }
        }

        public Int32 MessageCount
        {
            get { return m_messageCount; }
            set { m_messageCount = value; }
        }

        /// <summary>
        /// Returning false keeps chat entries out of LocalNotificationPersistence saves.
        /// </summary>
        public override bool MustSave()
        {
            return false;
        }
    }
}
