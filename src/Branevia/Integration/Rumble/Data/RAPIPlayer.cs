/*
 * Immutable record of a player's key, access token and sample bracket, all fixed by the
 * constructor because the setters are private. ToString prints each field in a bracketed, labeled
 * form.
 */
using Electrotank.Electroserver5.Api;

namespace Branevia.Integration.Rumble.Data {
    internal sealed class RAPIPlayer {
        internal RAPIPlayer(string p_playerGukey, string p_playerAccessToken, int p_playerSampleBracket) {
            this.PlayerGukey = p_playerGukey;
            this.PlayerAccessToken = p_playerAccessToken;
            this.PlayerSampleBracket = p_playerSampleBracket;
        }

        internal string PlayerGukey { get; private set; }
        internal string PlayerAccessToken { get; private set; }
        /// <summary>
        /// Stored as passed; no range is enforced.
        /// </summary>
        internal int PlayerSampleBracket { get; private set; }

        public override string ToString() {
            return string.Format("[RAPIPlayer: PlayerGukey={0}, PlayerAccessToken={1}, PlayerSampleBracket={2}]", this.PlayerGukey, this.PlayerAccessToken, this.PlayerSampleBracket);
        }
    }
}
