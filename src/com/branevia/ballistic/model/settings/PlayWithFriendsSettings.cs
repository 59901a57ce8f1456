/*
 * Holds the values for party play: whether it is active, whether invites may cross regions, and
 * the maximum party size, set once and tagged SettingType.PlayWithFriends.
 */
namespace com.branevia.ballistic.model.settings
{
    public class PlayWithFriendsSettings : BaseSettings
    {
        public PlayWithFriendsSettings(bool p_active, bool p_allowCrossRegionInvite, int p_maxPlayersPerParty) : base(SettingType.PlayWithFriends)
        {
            Active = p_active;
            AllowCrossRegionInvite = p_allowCrossRegionInvite;
            MaxPlayersPerParty = p_maxPlayersPerParty;
        }

        public bool Active { get; private set; }

        public bool AllowCrossRegionInvite { get; private set; }

        public int MaxPlayersPerParty { get; private set; }

        /// <summary>
        /// Formats the three values for logging.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PlayWithFriends[Active={0}, AllowCrossRegionInvite={1}, MaxPlayersPerParty={2}]", Active, AllowCrossRegionInvite, MaxPlayersPerParty);
        }
    }
}
