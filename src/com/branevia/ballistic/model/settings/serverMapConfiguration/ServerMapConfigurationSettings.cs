/*
 * Holds per-map server settings as a list and as a dictionary keyed by GameMap, with the
 * dictionary built once in the constructor. Each entry stores the map, its scene name, its state,
 * the game modes it allows, and its player cap.
 */
using System.Collections.Generic;

namespace com.branevia.ballistic.model.settings.serverMapConfiguration
{
    public class ServerMapConfigurationSettings : BaseSettings
    {
        /// <summary>
        /// These are public fields, so replacing or editing MapList afterwards does not rebuild
        /// MapDictionary.
        /// </summary>
        public List<ServerMapConfigurationEntry> MapList;
        public Dictionary<GameMap, ServerMapConfigurationEntry> MapDictionary;

        public ServerMapConfigurationSettings(List<ServerMapConfigurationEntry> p_maps) : base(com.branevia.ballistic.model.settings.SettingType.ServerMapInfo)
		{
            this.MapList = p_maps;
            MapDictionary = new Dictionary<GameMap, ServerMapConfigurationEntry>();
            // Dictionary.Add throws on a repeated GameMap, so each map may appear only once, and a
            // null list throws as well.
            for (int i = 0; i < MapList.Count; i++)
            {
                MapDictionary.Add(MapList[i].GetMap(), MapList[i] );
            }
        }
    }


    public class ServerMapConfigurationEntry
    {
        private GameMap m_map;
        private string m_sceneName;
        private MapState m_mapState;
        private List<GameModeType> m_gameModes;
        private int m_maxPlayers = 16;

        public ServerMapConfigurationEntry(GameMap p_map, string p_scene, MapState p_mapState, List<GameModeType> p_modes, int p_maxPlayers )
        {
            m_map = p_map;
            m_sceneName = p_scene;
            m_mapState = p_mapState;
            // Keeps the caller's mode list by reference.
            m_gameModes = p_modes;
            m_maxPlayers = p_maxPlayers;
        }

        public GameMap GetMap()
        {
            return m_map;
        }

		public string GetSceneName()
		{
			return m_sceneName;
		}

		public MapState State()
		{
			return m_mapState;
		}

        public List<GameModeType> GetGameModes()
        {
            return m_gameModes;
        }

        public int GetMaxPlayers()
        {
            return m_maxPlayers;
        }
    }
}
