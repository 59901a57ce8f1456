/*
 * Holds locale settings: a country, maps of available locales and regions, and the current
 * choices. The maps are copied in on construction and copied out on every read, so no caller can
 * change the stored maps, and a null map stays null both ways. GetAvailableLanguages turns the
 * locale map into language objects.
 */
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.localization;
using Electrotank.Electroserver5.Api;

namespace Branevia.Integration.Rumble.Data {
    internal sealed class RAPILocalization {
        private Dictionary<string, string> m_availableLocales;
        private Dictionary<string, string> m_availableRegions;

        internal RAPILocalization(string p_country, Dictionary<string, string> p_availableLocales, Dictionary<string, string> p_availableRegions, string p_currentLocale, string p_currentRegion) {
            this.Country = p_country;

            if (p_availableLocales != null) {
                this.m_availableLocales = new Dictionary<string, string>(p_availableLocales);
            }

            if (p_availableRegions != null) {
                this.m_availableRegions = new Dictionary<string, string>(p_availableRegions);
            }

            this.CurrentLocale = p_currentLocale;
            this.CurrentRegion = p_currentRegion;
        }

        internal string Country { get; private set; }

        /// <summary>
        /// Each read builds a new dictionary, so repeated calls allocate and edits made to the
        /// result are not stored.
        /// </summary>
        internal Dictionary<string, string> AvailableLocales {
            get {
                return (this.m_availableLocales == null) ?
                    null : new Dictionary<string, string>(this.m_availableLocales);
            }
        }

        internal Dictionary<string, string> AvailableRegions {
            get {
                return (this.m_availableRegions == null) ?
                    null : new Dictionary<string, string>(this.m_availableRegions);
            }
        }

        /// <summary>
        /// Only the current locale can change after construction; the region stays as given.
        /// </summary>
        internal string CurrentLocale { get; set; }
        internal string CurrentRegion { get; private set; }

        /// <summary>
        /// Creates one BallisticLanguage per locale entry, with the key as Name and the value as
        /// DisplayName, in dictionary enumeration order.
        /// </summary>
        internal List<BallisticLanguage> GetAvailableLanguages() {
            List<BallisticLanguage> m_availableLanguages = new List<BallisticLanguage>();
            foreach(KeyValuePair<string,string> loc in m_availableLocales) {
                var bl = new BallisticLanguage();
                bl.Name = loc.Key;
                bl.DisplayName = loc.Value;
                m_availableLanguages.Add(bl);
            }
            return m_availableLanguages;
        }

        public override string ToString() {
            // Maps render as quoted pairs joined by ';'. For example, entries en→English and
            // fr→French give "en":"English";"fr":"French", and a null map renders empty.
            return string.Format("[RAPILocalization: Country={0}, AvailableLocales={1}, AvailableRegions={2}, CurrentLocale={3}, CurrentRegion={4}]", this.Country, (this.m_availableLocales == null) ? string.Empty : string.Join(";", this.m_availableLocales.Select(x => "\"" + x.Key + "\":\"" + x.Value + "\"").ToArray()), (this.m_availableRegions == null) ? string.Empty : string.Join(";", this.m_availableRegions.Select(x => "\"" + x.Key + "\":\"" + x.Value + "\"").ToArray()), this.CurrentLocale, this.CurrentRegion);
        }
    }
}
