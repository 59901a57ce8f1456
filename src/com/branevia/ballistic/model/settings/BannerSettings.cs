/*
 * Gathers DynamicBanner entries appended one by one and returns them either all at once or
 * filtered by their Location.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.settings.marketing;

namespace com.branevia.ballistic.model.settings
{
    public class BannerSettings : BaseSettings
    {
        private List<DynamicBanner> m_banners;

        public BannerSettings() : base(SettingType.BannerSetting)
        {
            m_banners = new List<DynamicBanner>();
        }

        public void AddBanner(DynamicBanner p_banner)
        {
            m_banners.Add(p_banner);
        }

        /// <summary>
        /// Builds a new list on each call and skips null entries, so the result is empty, never
        /// null, when nothing matches.
        /// </summary>
        public List<DynamicBanner> GetBannersForLocation(BannerLocation p_location)
        {
            List<DynamicBanner> l_banners = new List<DynamicBanner>();
            for (int i = 0; i < m_banners.Count; i++)
            {
                if (m_banners[i] != null && m_banners[i].Location == p_location)
                    l_banners.Add(m_banners[i]);
            }
            return l_banners;
        }

        /// <summary>
        /// Unlike the location filter, this returns null when there are no banners, and otherwise
        /// the live internal list.
        /// </summary>
        public List<DynamicBanner> GetBanners()
        {

            if (m_banners == null || m_banners.Count <= 0)
            {
                return null;
            }
            return m_banners;
        }

    }
}
