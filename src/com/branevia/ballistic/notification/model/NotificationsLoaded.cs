using System.Collections.Generic;

namespace com.branevia.ballistic.notification.model
{
    /// <summary>
    /// Delegate used when loading notification.
    /// </summary>
    /// <param name="p_success">Indicates if the request was successful.</param>
    /// <param name="p_notifications">Returned list of notifications.</param>
    public delegate void NotificationsLoaded(bool p_success, List<Notification> p_notifications);
}
