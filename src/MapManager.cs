/*
 * Scene-wide registry of maps, reached through the static Instance set in Awake. When server
 * settings arrive, RetrievedSettingsFromServer takes the first ServerMapConfigurationSettings
 * entry. RebuildMapSettings then replaces MapConfiguration with one MapInfo per server entry and
 * gives each a loading texture from Resources or a fallback. SupportedMaps and SupportedGameModes
 * are worked out from MapConfiguration on their first read and cached after that.
 */
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.model.settings.serverMapConfiguration;
using com.branevia.fps.maps;
using com.branevia.platform;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    public Texture2D DefaultLoadingTexture;
    public Texture2D AlphaLoadingTexture;
    public Texture2D BetaLoadingTexture;
    public List<MapInfo> MapConfiguration;
    private List<MapInfo> m_supportedMaps;
    private List<GameModeType> m_modes;
    private ServerMapConfigurationSettings m_mapSettings;

    /// <summary>
    /// The last instance to run Awake wins. The value is null until some Awake has run.
    /// </summary>
    private static MapManager m_instance;

    public static MapManager Instance
    {
        get { return m_instance; }
    }

    public List<MapInfo> SupportedMaps
    {
        get
        {
            // Built once only. RebuildMapSettings does not reset this cache, so a list built
            // before the rebuild keeps the earlier maps.
            if (m_supportedMaps == null)
            {
                m_supportedMaps = new List<MapInfo>();
                foreach (var map in MapConfiguration)
                {
                    // Alpha and beta testing maps are left out here, but SupportedGameModes still
                    // counts their modes.
                    if (map.State == MapState.INTERNAL_TESTING_ALPHA || map.State == MapState.INTERNAL_TESTING_BETA)
                        continue;
                    
                    m_supportedMaps.Add(map);
                }
            }
            return m_supportedMaps;
        }
    }

    public List<GameModeType> SupportedGameModes
    {
        get
        {
            if (m_modes == null)
            {
                m_modes = new List<GameModeType>();
                foreach (var map in MapConfiguration)
                {
                    foreach (var gameModeType in map.SupportedModes)
                    {
                        // Each mode is kept once, in the order first seen. For example, maps with
                        // [A,B] and [B,C] give [A,B,C].
                        if (!m_modes.Contains(gameModeType))
                        {
                            m_modes.Add(gameModeType);
                        }
                    }
                }
            }

            return m_modes;
        }
    }
    
    private void Awake()
    {
        m_instance = this;
    }

    public void RetrievedSettingsFromServer()
    {
        // Indexing [0] throws if no settings of this type are stored.
        m_mapSettings = SettingsContainer.Instance.GetSettingsOfType<ServerMapConfigurationSettings>()[0];
        RebuildMapSettings();
    }

    public void RebuildMapSettings()
    {
        MapConfiguration = new List<MapInfo>();
        foreach (var serverMapConfigurationEntry in m_mapSettings.MapList)
        {
            var mapInfo = new MapInfo
            {
                Map = serverMapConfigurationEntry.GetMap(),
                Scene = serverMapConfigurationEntry.GetSceneName(),
                SupportedModes = new List<GameModeType>(),
                State = serverMapConfigurationEntry.State(),
                MaxPlayers = serverMapConfigurationEntry.GetMaxPlayers()
            };

            foreach (var gameModeType in serverMapConfigurationEntry.GetGameModes())
            {
                mapInfo.SupportedModes.Add(gameModeType);
            }

            LoadMapTextureFromResources(mapInfo);
            MapConfiguration.Add(mapInfo);
        }
    }

    void LoadMapTextureFromResources(MapInfo p_info)
    {
        // Looks for Resources/Maps/<scene>; for example, a scene named "Dock" loads "Maps/Dock".
        var texture = (Texture2D)Resources.Load("Maps/" + p_info.Scene, typeof (Texture2D));
        if (texture != null)
        {
            p_info.LoadingTexture = texture;
        }
        else
        {
            // If both flags are set, the alpha texture takes precedence over the beta one.
            if (p_info.IsAlpha)
            {
                p_info.LoadingTexture = AlphaLoadingTexture;
            }
            else if (p_info.IsBeta)
            {
                p_info.LoadingTexture = BetaLoadingTexture;
            }
            else
            {
                p_info.LoadingTexture = DefaultLoadingTexture;
            }
        }
    }

    public MapInfo GetMap(GameMap p_map)
    {
        // Linear search that returns the first match, or null when none matches, so callers must
        // check for null.
        for (var i = 0; i < MapConfiguration.Count; i++)
        {
            if (MapConfiguration[i].Map.Equals(p_map))
            {
                return MapConfiguration[i];
            }
        }
        return null;
    }
}
