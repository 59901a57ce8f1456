/*
 * Describes a notification of unspent skill points for a specialization id, kept only in memory.
 */
using System;
using com.branevia.ballistic.model.item.game.hero;
using LitJson;
namespace com.branevia.ballistic.notification.model
{
    public class SkillPointNotification : Notification
    {
        protected String m_specializationId;
        protected int m_unspentPointsCount; 
        public SkillPointNotification(String p_specializationId, int p_unspentPointsCount)
        {
            SpecializationId = p_specializationId;
            UnspentPointsCount = p_unspentPointsCount;
        }

        public SkillPointNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            SpecializationId = p_jsonData["SpecializationId"].ToString();
            // Parsed as Int32, so text that is not numeric or lies outside the Int32 range throws,
            // and the loader skips the entry.
            UnspentPointsCount = Int32.Parse(p_jsonData["UnspentPointsCount"].ToString());
        }

        public String SpecializationId
        {
            get { return m_specializationId; }
            set { m_specializationId = value; }
        }

        public int UnspentPointsCount
        {
            get { return m_unspentPointsCount; }
            set { m_unspentPointsCount = value; }
        }

        /// <summary>
        /// False keeps this type out of LocalNotificationPersistence saves.
        /// </summary>
        public override bool MustSave()
        {
            return false;
        }
    }
}
