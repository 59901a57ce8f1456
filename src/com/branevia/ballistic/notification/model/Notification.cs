/*
 * Serves as the base for every notification, holding a Count that subclass JSON constructors read
 * first through this class. Overriding MustSave decides whether local saves keep an entry.
 */
using System;
using LitJson;
using UnityEngine;
namespace com.branevia.ballistic.notification.model
{
    public class Notification
    {
        //--------------------------------------
        // MEMBERS
        //--------------------------------------
        protected Int32 m_count; 
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public Notification()
        {
            Count = 0;
        }
        
        public Notification(Int32 p_count)
        {
            Count = p_count;
        }

        public Notification(JsonData p_jsonData)
        {
            Count = Int32.Parse(p_jsonData["Count"].ToString());
        }     
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------
        public Int32 Count
        {
            get { return m_count; }
            set { m_count = value; }
        }

        /// <summary>
        /// Lowers Count by one and reports whether it reached zero or below. From a count of 1 it
        /// returns true. From 3 it returns false and leaves 2.
        /// </summary>
        public virtual bool DecrementCount()
        {
            Count--;
            return Count <= 0;
        }

        /// <summary>
        /// Subclasses return false to stay out of LocalNotificationPersistence saves.
        /// </summary>
        public virtual bool MustSave()
        {
            return true;
        }
    }
}
