/*
 * Holds the game server group, host, port and client URL parsed by RAPIParser.ParseGameServerData,
 * which supplies empty strings and port 0 for keys that read as null.
 */
namespace Branevia.Integration.Rumble.Data
{
    public sealed class RAPIGameServer
    {
        internal RAPIGameServer(string p_gameServerGroup, string p_gameServerHost, int p_gameServerPort, string p_gameClientUrl)
        {
            // apply the data values
            GameServerGroup = p_gameServerGroup;
            GameServerHost = p_gameServerHost;
            GameServerPort = p_gameServerPort;
            GameClientUrl = p_gameClientUrl;
        }

        internal string GameServerGroup { get; private set; }
        /// <summary>
        /// GameServerHost is the only property readable outside the assembly, matching the public
        /// RAPI.GameServer accessor.
        /// </summary>
        public string GameServerHost { get; private set; }
        internal int GameServerPort { get; private set; }
        internal string GameClientUrl { get; private set; }

        public override string ToString()
        {
            return string.Format("[RAPIGameServer: GameServerGroup={0}, GameServerHost={1}, GameServerPort={2}, GameClientUrl={3}]", GameServerGroup, GameServerHost, GameServerPort, GameClientUrl);
        }
    }
}
