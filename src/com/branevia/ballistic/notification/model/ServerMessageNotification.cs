/*
 * Describes a notification holding a server message text. The local persistence never writes it,
 * since MustSave returns false.
 */
using LitJson;

namespace com.branevia.ballistic.notification.model
{
    public class ServerMessageNotification : Notification
    {
        public string m_message;
        public ServerMessageNotification(string p_message)
        {
            m_message = p_message;
        }

        public ServerMessageNotification(JsonData p_jsonData)
            : base(p_jsonData)
        {
            // The base constructor has already read Count from the same JSON before Message is
            // read here.
            Message = p_jsonData["Message"].ToString();
        }

        public string Message

        {
            get { return m_message; }
            set { m_message = value; }
        }

        public override bool MustSave()
        {
            return false;
        }
    }
}
