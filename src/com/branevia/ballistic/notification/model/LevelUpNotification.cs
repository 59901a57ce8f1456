/*
 * Describes a notification that a hero class reached a level. It is saved and restored through
 * JSON with HeroClass and Level next to the inherited Count.
 */
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.notification.model;
using LitJson;
using System;
namespace com.branevia.ballistic.notification.model
{
    public class LevelUpNotification : Notification
    {
        //--------------------------------------
        // MEMBERS
        //--------------------------------------
        protected HeroClass m_heroClass;
        protected Int32 m_level; 
        //--------------------------------------
        // CONSTRUCTOR METHODS
        //--------------------------------------
        public LevelUpNotification(HeroClass p_heroClass, Int32 p_level)
        {
            // The fields are set directly here, while the JSON constructor goes through the
            // properties. Both give the same result because the properties only read and write the
            // fields.
            m_heroClass = p_heroClass;
            m_level = p_level;
        }
        public LevelUpNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            // Enum.Parse accepts either the member name or its numeric value as text. An unknown
            // value throws, and GetNotificationObject's catch then drops the whole entry.
            HeroClass = (HeroClass) Enum.Parse(typeof(HeroClass), p_jsonData["HeroClass"].ToString());
            // The value must be integer text within Int32 range, or the entry is dropped the same
            // way.
            Level = Int32.Parse(p_jsonData["Level"].ToString());
        }
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------
        public HeroClass HeroClass
        {
            get { return m_heroClass; }
            set { m_heroClass = value; }
        }

        public Int32 Level
        {
            get { return m_level; }
            set { m_level = value; }
        }        
    }
}
