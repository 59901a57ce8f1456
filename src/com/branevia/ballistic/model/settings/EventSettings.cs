/*
 * Keeps the event list in its given order and also indexes it by UniqueIdentifier for lookups.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.settings.eventInfo;

namespace com.branevia.ballistic.model.settings
{
    public class EventSettings : BaseSettings
    {

        private List<EventInfo> promotionList;

        private Dictionary<int, EventInfo> promotionDictionary;

        public EventSettings(List<EventInfo> promotionList) : base(SettingType.EventInfo)
        {

            this.promotionList = promotionList;

            this.promotionDictionary = new Dictionary<int, EventInfo>();

            // Dictionary.Add throws on a repeated UniqueIdentifier, so every event id must be
            // unique, and a null list throws here as well.
            for (int i = 0; i < promotionList.Count; ++i)
            {
                this.promotionDictionary.Add(promotionList[i].UniqueIdentifier, promotionList[i]);
            }
        }

        public List<EventInfo> PromotionList
        {
            get { return promotionList; }
        }

        /// <summary>
        /// Returns null, not an exception, for an id that is not present.
        /// </summary>
        public EventInfo GetEventByUniqueIdentifier(int uniqueIdentifier)
        {
            if (promotionDictionary.ContainsKey(uniqueIdentifier))
            {
                return promotionDictionary[uniqueIdentifier];
            }

            return null;
        }
    }
}
