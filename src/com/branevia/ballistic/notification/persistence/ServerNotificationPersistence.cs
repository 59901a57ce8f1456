/*
 * Contacts nothing. Load reports failure with a null list, and save reports failure, both before
 * returning. A NotificationSystem given this object therefore keeps its in-memory list unchanged.
 */
using System.Collections.Generic;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.persistence 
{
    /// <summary>
    /// Server notification persistence
    /// </summary>
    public class ServerNotificationPersistence : NotificationPersistence
    {
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public ServerNotificationPersistence()
        {
        }

        public void LoadNotifications(NotificationsLoaded p_listener)
        {
            p_listener.Invoke(false, null);
        }

        public void SaveNotifications(List<Notification> p_notificationList, NotificationsSaved p_listener)
        {
            p_listener.Invoke(false);
            
        }  
    }
}
