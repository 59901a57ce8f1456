/*
 * Stores notifications in PlayerPrefs as one JSON array per player id. Saving wraps each
 * notification whose MustSave is true in a JsonNotificationParser, so each element holds the type
 * name under action and the notification's properties under data. Loading reads that array back
 * and asks JsonNotificationParser to rebuild each element, dropping any that fail. Both methods
 * call the listener before returning.
 */
using System.Collections.Generic;
using com.branevia.ballistic.notification.model;
using com.branevia.platform;
using LitJson;
using UnityEngine;

namespace com.branevia.ballistic.notification.persistence 
{
    /// <summary>
    /// Local PlayerPrefs notification persistence
    /// </summary>
    public class LocalNotificationPersistence : NotificationPersistence 
    {
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public LocalNotificationPersistence()
        {
        }

        public void LoadNotifications(NotificationsLoaded p_listener)
        {
            // The key is "notifications" followed by the current player id, so each player on the
            // device has a separate list. A key never written gives an empty string and a failed
            // load.
            string json = PlayerPrefs.GetString("notifications" + UserProfile.Instance.RumPlayerId);

            if (string.IsNullOrEmpty(json))
            {
                p_listener.Invoke(false, null);
                return;
            }
            JsonData jsonData = JsonMapper.ToObject(json);
            // An empty saved array reports success with a null list, which NotificationSystem
            // treats like a failed load.
            if (jsonData.Count > 0)
            {
                List<Notification> notifications = new List<Notification>();
                for (int i = 0; i < jsonData.Count; i++)
                {
                    // Elements whose type cannot be found or constructed come back null and are
                    // skipped, so one bad entry does not stop the rest from loading.
                    Notification notification = JsonNotificationParser.GetNotificationObject(jsonData[i]);
                    if (notification != null)
                    {
                        notifications.Add(notification);
                    }
                }
                p_listener.Invoke(true, notifications);
            }
            else
            {
                p_listener.Invoke(true, null);
            }
        }
        
        public void SaveNotifications(List<Notification> p_notificationList, NotificationsSaved p_listener)
        {
            List<JsonNotificationParser> wrapperList = new List<JsonNotificationParser>();
            
            foreach (var notification in p_notificationList)
            {
            	// Entries whose MustSave is false are left out here.
            	if(notification.MustSave())
                {
                    wrapperList.Add(new JsonNotificationParser( notification));
                }
            }
               
            // Overwrites the whole saved list with the filtered one, so types that return false
            // from MustSave are absent from storage after every save.
            PlayerPrefs.SetString("notifications" + UserProfile.Instance.RumPlayerId, JsonMapper.ToJson(wrapperList));
            PlayerPrefs.Save();
            p_listener.Invoke(true);
        } 
    }
}
