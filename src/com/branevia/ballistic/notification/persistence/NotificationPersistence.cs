using System.Collections.Generic;
using com.branevia.ballistic.notification.model;

namespace com.branevia.ballistic.notification.persistence
{
    /// <summary>
    /// Defines the methods used to persist in memory notifications.
    /// </summary>
    public interface NotificationPersistence
    {
        /// <summary>
        /// Starts an asynchronous operation to save a list of notifications.
        /// </summary>
        /// <param name="p_notificationList">Notification collection.</param>
        /// <param name="p_listener">Listener that will be notified once the operation is completed.</param>
        void SaveNotifications(List<Notification> p_notificationList, NotificationsSaved p_listener);
        
        /// <summary>
        /// Starts an asynchronous operation to load a list of notifications.
        /// </summary>
        /// <param name="p_listener">Listener that will be notified once the operation is complete.</param>
        void LoadNotifications(NotificationsLoaded p_listener);
    }
}
