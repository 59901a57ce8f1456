/*
 * Lets the player cycle through maps and game modes, both starting at the "any" value, and reports
 * each change to the modal view. Start builds the map list from the map manager with ANY appended
 * if absent, builds the mode list the same way, then refreshes the labels and thumbnails; OnEnable
 * and SetMapAndMode run Start first if it has not run. Changing the map rebuilds the supported
 * modes for that map and resets the mode to Any when the current mode is not among them.
 */
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.View;
using UnityEngine;

public class MapModeSelectionComponent : MonoBehaviour
{
	[SerializeField]
	private UILabel						m_lblMap			= null;
	[SerializeField]
	private UILabel						m_lblMode			= null;
	[SerializeField]
	private DynamicIconComponent		m_iconMap			= null;
	[SerializeField]
	private DynamicIconComponent		m_iconMode			= null;
	[SerializeField]
	private InviteFriendsModal			m_view				= null;

	private GameMap						m_currentMap;
	private GameModeType				m_currentMode;
	private List<GameModeType>			m_supportedModes	= null;
	private List<GameMap>				m_maps				= null;
	private bool						m_started			= false;
	private void Start ()
	{
		// Guard needed because OnEnable and SetMapAndMode can call Start before Unity does.
		if( m_started ) return;

		SetDefaultMaps();

		SetSupportedModes();

		SetDefaultInfo();

		SetLabels();
		SetTextures();
		m_started = true;
	}

	private void OnEnable()
	{
		if( !m_started )
		{
			Start();
		}
		else
		{
			SetLabels();
			SetTextures();
		}
	}

	public void SetMapAndMode( GameMap p_map, GameModeType p_mode )
	{
		if( !m_started )
		{
			Start();
		}
		m_currentMap = p_map;
		m_currentMode = p_mode;
		SetLabels();
		SetTextures();
	}

	private void SetDefaultInfo ()
	{
		SetDefaultMap();
		SetDefaultMode();
	}

	private void SetDefaultMap ()
	{
		m_currentMap = GameMap.ANY;
	}

	private void SetDefaultMode ()
	{
		m_currentMode = GameModeType.Any;
	}

	private void SetLabels ()
	{
		// Both keys come from lowercased enum names and the localized text is shown in upper case.
		m_lblMap.text = NGUILocalization.Localize( string.Format("map_name_{0}", m_currentMap.ToString().ToLower()) ).ToUpper();
		m_lblMode.text = NGUILocalization.Localize( string.Format("mode_{0}_name", m_currentMode.ToString().ToLower()) ).ToUpper();
	}

	private void SetTextures()
	{
		m_iconMap.SetMapThumbnail( m_currentMap );
		m_iconMode.SetGameModeThumbnail( m_currentMode );
	}

	private void SetDefaultMaps ()
	{
		m_maps = new List<GameMap>();
		foreach (var item in MapManager.Instance.SupportedMaps)
		{
			m_maps.Add( item.Map );
		}
		if( !m_maps.Contains( GameMap.ANY ) ) m_maps.Add( GameMap.ANY );
	}

	private void SetSupportedModes( List<GameModeType> p_list = null )
	{
		m_supportedModes = new List<GameModeType>(p_list == null ? MapManager.Instance.SupportedGameModes : p_list);
		if( !m_supportedModes.Contains( GameModeType.Any ) ) m_supportedModes.Add( GameModeType.Any );
	}

	private void ValidateMap( int p_direction )
	{
		int index = m_maps.IndexOf( m_currentMap );
		// Adding Count keeps the index non-negative before the modulo, e.g. with 4 maps, index 0
		// and direction -1 give (0 - 1 + 4) % 4 = 3, wrapping to the last map.
		index = (index + p_direction + m_maps.Count) % m_maps.Count;
		m_currentMap = m_maps[index];
		if( m_currentMap == GameMap.ANY )
		{
			SetSupportedModes();
		}
		else
		{
			var map = MapManager.Instance.GetMap( m_currentMap );
			SetSupportedModes( map.SupportedModes );
		}
		ValidateMode();
	}

	private void ValidateMode( int p_direction = 0 )
	{
		// A mode the new map does not support falls back to Any, which every mode list contains
		// because SetSupportedModes appends it.
		if( !m_supportedModes.Contains( m_currentMode ) )
		{
			SetDefaultMode();
		}
		else
		{
			int index = m_supportedModes.IndexOf( m_currentMode );
			// Same wraparound as for maps; with direction 0, as ValidateMap passes it, the current
			// mode is kept.
			index = (index + p_direction + m_supportedModes.Count) % m_supportedModes.Count;
			m_currentMode = m_supportedModes[index];
		}
		SetLabels();
		SetTextures();
	}

	private void OnMapLeft()
	{
		ValidateMap( -1 );
		UpdateInfo();
	}

	private void OnMapRight()
	{
		ValidateMap( 1 );
		UpdateInfo();
	}

	private void OnModeLeft()
	{
		ValidateMode( -1 );
		UpdateInfo();
	}

	private void OnModeRight()
	{
		ValidateMode( 1 );
		UpdateInfo();
	}

	private void UpdateInfo()
	{
		m_view.UpdateMapModeInfo( m_currentMap, m_currentMode );
	}

	/// <summary>
	/// Notifies the view only when both a specific map and a specific mode are chosen; if either is
	/// still "any", nothing is sent.
	/// </summary>
	public void CheckIfValuesAreNotDefault ()
	{
		if( m_currentMap != GameMap.ANY && m_currentMode != GameModeType.Any )
		{
			UpdateInfo();
		}
	}

	internal GameMap GetMap ()
	{
		return m_currentMap;
	}

	internal GameModeType GetMode ()
	{
		return m_currentMode;
	}
}
