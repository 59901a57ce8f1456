using com.branevia.ballistic.notification.model;
using LitJson;
using System;
namespace com.branevia.ballistic.notification.model
{
    /// <summary>
    /// Represents an Arsenal notification.
    /// </summary>
    public class ArsenalNotification : Notification
    {

        /// <summary>
        /// For debuging purpose only.
        /// Helps to identify which tab can receive this notification type.
        /// </summary>
        public enum ArsenalWindow
        {
            General,
            Strike,
            Tactical,
            Marksman,
            Heavy
        }
        private ArsenalWindow m_window;
        private int m_bonusLevel;
        /// <summary>
        /// Constructs an Arsenal notification.
        /// </summary>
        /// <param name="window">Indicates to which window the notification should be assigned.</param>
        /// <param name="bonusLevel">Identifies the bonus gate.</param>
        public ArsenalNotification(ArsenalWindow window, int bonusLevel)
        {
            Window = window;
            BonusLevel = bonusLevel;
        }
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public ArsenalNotification(JsonData p_jsonData)
            : base(p_jsonData)
        {
            // Enum.Parse throws on an unknown name. The parser catches this and drops the
            // notification.
            Window = (ArsenalWindow)Enum.Parse(typeof(ArsenalWindow), p_jsonData["Window"].ToString());
            BonusLevel = int.Parse(p_jsonData["BonusLevel"].ToString());
        }
        /// <summary>
        /// Gets or sets the window to which the notification will be assigned.
        /// </summary>
        /// <value>The window.</value>
        public ArsenalWindow Window
        {
            get { return m_window; }
            set { m_window = value; }
        }
        /// <summary>
        /// Gets or sets the bonus level.
        /// </summary>
        /// <value>The bonus level.</value>
        public int BonusLevel
        {
            get { return m_bonusLevel; }
            set { m_bonusLevel = value; }
        }
        /// <summary>
        /// Indicates whether or not this notification is active.
        /// If its count is zero or greater then this notification is considered active.
        /// </summary>
        /// <returns><c>true</c>, if the notification is active, <c>false</c> if it's not.</returns>
        public Boolean isNotificationActive()
        {
            return Count >= 0;
        }
        /// <summary>
        /// Sets the notification active or not.
        /// If true the count is one, if false the count is minus one.
        /// Please note that the notification wont be ever 0.
        /// </summary>
        /// <param name="value">If set to <c>true</c> the count is one, if <c>false</c> it's value will be minus one.</param>
        public void setNotificationActive(Boolean value)
        {
            if (value)
            {
                Count = 1;
            }
            else
            {
                Count = -1;
            }
        }
    }
}
