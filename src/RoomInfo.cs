/*
 * Describes a game room: id, zone, name, game mode, map, level bracket and tournament flag. The
 * EsObject constructor reads mode, name, map and bracket. Then it compares the bracket with the
 * number of bracket upper limits in settings. A bracket above that count is looked up as an event
 * identifier, and the room counts as a tournament room when an event matches. RoomId and ZoneId
 * are not read from the object; the caller sets them.
 */
using System;
using com.branevia.ballistic.model.settings;
using com.branevia.fps.maps;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;

public class RoomInfo
{
	private int m_roomId;
	private int m_zoneId;
	private string m_roomName;
	private GameModeType m_roomGameMode;
	private MapInfo m_map;
    

	public RoomInfo()
	{
	}

    public RoomInfo(EsObject item)
    {
        // The integer is cast through byte, so only its low 8 bits choose the enum value.
        this.RoomGameMode = (GameModeType)(byte)item.getInteger(ServerConstants.GAME_MODE);
        this.RoomName = item.getString(ServerConstants.GAME_IDENTIFIER);
        this.map = MapManager.Instance.GetMap((GameMap)(byte)item.getInteger(ServerConstants.GAME_MAP));
		// A missing bracket defaults to 0, which never exceeds the count and so never marks a
		// tournament.
		LevelBracket = item.getInteger(ServerConstants.LEVEL_BRACKET, 0);

		LevelBracketSettings settings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
		
		IsTournamentRoom = false;
		// Example: with 4 upper limits, bracket 4 stays a normal room, while bracket 5 is checked
		// as an event identifier.
		if(LevelBracket > settings.GetBracketUpperLimits().Count)
		{
        	EventSettings eventSettings = SettingsContainer.Instance.GetSettingsOfType<EventSettings>()[0];

			if(eventSettings.GetEventByUniqueIdentifier(LevelBracket) != null)
			{
				IsTournamentRoom = true;
			}
		}
    }

	public int RoomId
	{
		get { return m_roomId; }
		set { m_roomId = value; }
	}

	public int ZoneId
	{
		get { return m_zoneId; }
		set { m_zoneId = value; }
	}

	public string RoomName
	{
		get { return m_roomName; }
		set { m_roomName = value; }
	}

	public GameModeType RoomGameMode
	{
		get { return m_roomGameMode; }
		set { m_roomGameMode = value; }
	}

	public MapInfo map
	{
		get { return m_map; }
		set { m_map = value; }
	}

	public int LevelBracket
	{ get; private set; }

	public bool IsTournamentRoom
	{ get; private set; }
		
	public override string ToString()
	{
		return string.Format("[RoomInfo: RoomId={0}, ZoneId={1}, RoomName={2}, RoomGameMode={3}, map={4}]", RoomId, ZoneId, RoomName, RoomGameMode, map);
	}
	
	public class ServerConstants
    {
        /// <summary>
        /// Static fields rather than constants, so they can be reassigned at run time.
        /// </summary>
        public static string GAME_IDENTIFIER = "d";
        public static string GAME_MODE = "g";
        public static string GAME_MAP = "m";
		public static string LEVEL_BRACKET = "lb";
    }
}
