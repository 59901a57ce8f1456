/*
 * Holds three read-only feature switches parsed by RAPIParser.ParseFeatureFlags, where a key that
 * reads as null becomes false. FriendsV2Enabled comes from the snake-case key friends_v2_enabled,
 * while the other two use camel-case keys named like their properties.
 */
namespace Branevia.Integration.Rumble.Data
{
    internal sealed class RAPIFeatureFlags
    {
        internal RAPIFeatureFlags(bool p_inviteFriendsEnabled, bool p_paywallEnabled, bool p_friendsV2Enabled)
        {
            // apply the data values
            InviteFriendsEnabled = p_inviteFriendsEnabled;
            PaywallEnabled = p_paywallEnabled;
            FriendsV2Enabled = p_friendsV2Enabled;
        }

        internal bool InviteFriendsEnabled { get; private set; }
        internal bool PaywallEnabled { get; private set; }
        internal bool FriendsV2Enabled { get; private set; }

        public override string ToString()
        {
            return string.Format("[RAPIFeatureFlags: InviteFriendsEnabled={0}, PaywallEnabled={1}, FriendsV2Enabled={2}]", InviteFriendsEnabled, PaywallEnabled, FriendsV2Enabled);
        }
    }
}
