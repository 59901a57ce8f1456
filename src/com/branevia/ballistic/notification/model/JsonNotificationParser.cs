using System;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    /// <summary>
    /// Save wrapper. LitJson writes the "action" and "data" properties, and GetNotificationObject
    /// reads them back to rebuild the right subclass.
    /// </summary>
    public class JsonNotificationParser
    {
        private Notification m_data;
        /// <summary>
        /// Initializes a new instance of the <see cref="com.branevia.ballistic.notification.model.JsonNotificationParser"/> class.
        /// </summary>
        /// <param name="p_data">P_data.</param>
        public JsonNotificationParser(Notification p_data)
        {
            m_data = p_data;
        }

        /// <summary>
        /// Gets the action, that's the class that will be parsed. With this string one can recover it's object.
        /// </summary>
        /// <value>The action.</value>
        public string action
        {
            // The full type name is resolved again with Type.GetType on load, so renaming or
            // moving a notification class makes its saved entries unreadable.
            get { return data.GetType().FullName; }
        }

        /// <summary>
        /// Gets the data, that's the actual data that was holded by that notification.
        /// </summary>
        /// <value>The data.</value>
        public Notification data
        {
            get { return m_data; }
        }

        /// <summary>
        /// Gets the notification object from shared k/v data.
        /// </summary>
        /// <returns>The notification object.</returns>
        /// <param name="jsonData">The recovered data.</param>
        public static Notification GetNotificationObject(JsonData jsonData)
        {
            String action = jsonData["action"].ToString();
            JsonData dataWrapper = jsonData["data"];
            try
            {
                Type notificationType = Type.GetType(action);
                // Rejects names that are not Notification types, so saved data cannot create other
                // classes.
                if (notificationType == null || !typeof(Notification).IsAssignableFrom(notificationType))
                {
                    return null;
                }
                // Needs a public constructor that takes a JsonData. A type without one, such as
                // LoadoutNotification, throws here and is skipped.
                return (Notification) Activator.CreateInstance(notificationType, dataWrapper);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Converts the object to a JSON string.
        /// </summary>
        /// <returns>The JS on string.</returns>
        public String JSONString()
        {
            return JsonMapper.ToJson(this);
        }
    }
}
