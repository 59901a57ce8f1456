/*
 * Keeps the in-memory list of notifications and moves it to and from a persistence object. Callers
 * add, remove and query entries directly. LoadNotifications and SaveNotifications create a
 * LocalNotificationPersistence on first use and pass it one of the private overloads as a
 * callback. The load callback appends whatever comes back to the list, and the save callback does
 * nothing.
 */
using System.Collections.Generic;
using com.branevia.ballistic.notification.model;
using com.branevia.ballistic.notification.persistence;
using System.Linq;
namespace com.branevia.ballistic.notification
{
/// <summary>
/// Notification system controller
/// </summary>
    public class NotificationSystem
    {
        private NotificationPersistence m_notificationPersistence;
        private List<Notification> m_notifications;
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public NotificationSystem()
        {
            m_notifications = new List<Notification>();
        }
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------
        public void Add(Notification p_notification)
        {
            m_notifications.Add(p_notification);
        }
        public bool Remove(Notification p_notification)
        {
            return m_notifications.Remove(p_notification);
        }
        public List<T> GetNotificationOfType<T>() where T:Notification
        {
            // OfType matches on the runtime type including subclasses, so asking for
            // GearNotification also returns HeadGear, MiscItem and Soldier notifications.
            return Enumerable.OfType<T>(m_notifications).ToList();
        }        
        public List<Notification> ListAllNotifications()
        {
            // Returns the internal list itself, so changes a caller makes to it change this
            // system's state.
            return m_notifications;
        }
        /**
        * Load notifications using the persistence object
        */
        public void LoadNotifications()
        {
            if (m_notificationPersistence == null)
            {
                m_notificationPersistence = new LocalNotificationPersistence();
            }
            // The method group binds to the private two-argument overload, which the persistence
            // invokes with its result.
            m_notificationPersistence.LoadNotifications(this.LoadNotifications);
        }
        /**
        * Save notifications using the persistence object
        */
        public void SaveNotifications()
        {
            if (m_notificationPersistence == null)
            {
                m_notificationPersistence = new LocalNotificationPersistence();
            }
            m_notificationPersistence.SaveNotifications(m_notifications, this.SaveNotifications);
        }
        //--------------------------------------
        // PRIVATE METHODS
        //-------------------------------------- 
        private void LoadNotifications(bool p_success, List<Notification> p_notifications)
        {
            // A failed or empty load leaves the list as it is. Results are appended, not swapped
            // in, so loading twice adds the saved entries twice.
            if (!p_success || p_notifications == null)
            {
                return;
            }
            m_notifications.AddRange(p_notifications);
        }
        /// <summary>
        /// The save result is ignored.
        /// </summary>
        private void SaveNotifications(bool success)
        {
            
        }
    }
}
