/*
 * Bundles the seven sections that RAPIParser.Parse builds from the platform data into one object,
 * created through the internal constructor. PlatformCanvas keeps the result in its RAPI property,
 * and ToString prints each section through that section's own ToString.
 */
namespace Branevia.Integration.Rumble.Data
{
    public sealed class RAPI
    {
        internal RAPI(RAPIGeneral p_general, RAPILocalization p_localization, RAPIPlayer p_player, RAPIGameServer p_gameServer,
                      RAPIChat p_chat, RAPIFacebook p_facebook, RAPIFeatureFlags p_featureFlags)
        {
            General = p_general;
            Localization = p_localization;
            Player = p_player;
            GameServer = p_gameServer;
            Chat = p_chat;
            Facebook = p_facebook;
            FeatureFlags = p_featureFlags;
        }

        internal RAPIGeneral General { get; private set; }
        internal RAPILocalization Localization { get; private set; }
        internal RAPIPlayer Player { get; private set; }
        /// <summary>
        /// Unlike the other sections, GameServer is public with a public setter, so code outside
        /// the assembly can read it and replace it after construction.
        /// </summary>
        public RAPIGameServer GameServer { get; set; }
        internal RAPIChat Chat { get; private set; }
        internal RAPIFacebook Facebook { get; private set; }
        internal RAPIFeatureFlags FeatureFlags { get; private set; }

        public override string ToString()
        {
            return string.Format("[RAPI: General={0}, Localization={1}, Player={2}, GameServer={3}, Chat={4}, Facebook={5}, FeatureFlags={6}]", General, Localization, Player, GameServer, Chat, Facebook, FeatureFlags);
        }
    }
}
