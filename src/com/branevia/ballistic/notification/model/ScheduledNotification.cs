using System;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class ScheduledNotification : Notification
    {
        protected DateTime m_date;
        public ScheduledNotification(DateTime p_date) 
        {
            Date = p_date;
        }

        public ScheduledNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            // DateTime.Parse uses the current culture, so a date string saved under one culture
            // may fail to parse under another.
            Date = DateTime.Parse(p_jsonData["Date"].ToString());
        }

        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        /// <summary>
        /// True once Date is now or earlier, meaning the date has been reached.
        /// </summary>
        public bool ScheduleAchieved()
        {
            return Date.CompareTo(DateTime.Now) <= 0;
        }
    }
}
