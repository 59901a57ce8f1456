/// <summary>
/// Byte codes for in-game network actions, numbered in declaration order from CHANGE_WEAPON = 0 to
/// VOTE_KICK = 31. REPORT_PLAYER_CHEAT is set explicitly to 33, so 32 has no name, and
/// INVALID_OPERATION is 255.
/// </summary>
public enum NetworkGameAction : byte
{
	CHANGE_WEAPON,
	DIE,
	DROP_WEAPON,
	EXPLODE_GRENADE,
	GAME_START,
	GET_GAME_USER_LIST,
	HIT,
	JOIN_TEAM,
	LAUNCH_GRENADE,
	PICK_WEAPON,
	SPAWN,
	UPDATE_STATE,
	USER_LIST_CHANGED,
	INITIALIZE_GAME_CLIENT,
	GAME_RESTART,
	GAME_STAT,
	CHANGE_CLASS,
	LAST_STAND,
	CHAT,
	SWAP_TEAMS,
	KICK_PLAYER,
	GAME_MODE_ACTION,
	USER_READY,
	UPDATE_PING,
	MAP_PERFORMANCE,
	LEVEL_UP,
	RESUPPLY,
	FREE_ITEM_NOTICE,
	READY_TO_SPAWN,
	UPDATE_CHECKSUM_COUNT,
	SERVER_CUSTOM_MESSAGE,
	VOTE_KICK,
	REPORT_PLAYER_CHEAT = 33,
	INVALID_OPERATION = 255
}
