/*
 * Describes a notification with no data beyond the inherited Count, which the parameterless
 * constructor leaves at zero. It is saved locally, since MustSave is not overridden.
 */
using LitJson;

namespace com.branevia.ballistic.notification.model
{
    public class InviteFriendsNotification : Notification
    {
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public InviteFriendsNotification()
        {
        }

        public InviteFriendsNotification(JsonData p_jsonData) : base(p_jsonData)
        {
        }
    }
}
