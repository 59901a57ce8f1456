/*
 * Holds game-wide switches for chat, the paywall, speed-hack detection and the profanity filter,
 * plus the AFK settings and a ping limit, all fixed at construction and tagged
 * SettingType.General.
 */
namespace com.branevia.ballistic.model.settings
{
    public class GeneralSettings : BaseSettings
    {

        private bool chatEnabled;
        private bool paywallEnabled;
        private bool speedHackDetection;
        private bool profanityFilterEnabled;
        /// <summary>
        /// Stored as passed, so AFK returns null when the caller gave null.
        /// </summary>
        private AFKSettings afkSettings;

        private int m_pingLimit;

        public GeneralSettings(bool chatEnabled, bool paywallEnabled, bool speedHackDetection, bool profanityFilterEnabled, AFKSettings afk, int p_pingLimit) : base(SettingType.General)
        {
            this.chatEnabled = chatEnabled;
            this.paywallEnabled = paywallEnabled;
            this.speedHackDetection = speedHackDetection;
            this.profanityFilterEnabled = profanityFilterEnabled;
            this.afkSettings = afk;

            // Any value of zero or below becomes 300: 0 or -5 gives 300, while 150 stays 150.
            // PingLimit is therefore always positive.
            if (p_pingLimit <= 0)
            {
                m_pingLimit = 300; // Set a default ping limit if the input value is invalid
            }
            else
            {
                m_pingLimit = p_pingLimit;
            }
        }

        public AFKSettings AFK
        {
            get { return this.afkSettings; }
        }

        public bool ChatEnabled
        {
            get { return chatEnabled; }
        }

        public bool PaywallEnabled
        {
            get { return paywallEnabled; }
        }

        public bool SpeedHackDetection
        {
            get { return speedHackDetection; }
        }

        public bool ProfanityFilterEnabled
        {
            get { return profanityFilterEnabled; }
        }

        public int PingLimit
        {
            get { return m_pingLimit; }
        }
    }
}
