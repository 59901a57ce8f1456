/*
 * Indexes marketing tags by Id for lookup. A null list gives an empty index, and null entries are
 * skipped.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.settings.marketing;

namespace com.branevia.ballistic.model.settings
{
    public class MarketingTagSettings : BaseSettings
    {

        private Dictionary<int, MarketingTag> m_tags;

        public MarketingTagSettings(List<MarketingTag> p_tags) : base(SettingType.MarketingTag)
        {

            m_tags = new Dictionary<int, MarketingTag>();

            if (p_tags != null)
            {
                for (int i = 0; i < p_tags.Count; ++i)
                {
                    if (p_tags[i] == null)
                    {
                        continue;
                    }
                    // Dictionary.Add throws on a repeated Id, so tag ids must be unique.
                    m_tags.Add(p_tags[i].Id, p_tags[i]);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public MarketingTag GetTagForId(int p_id)
        {
            if (!m_tags.ContainsKey(p_id))
            {
                return null;
            }

            return m_tags[p_id];
        }

    }
}
