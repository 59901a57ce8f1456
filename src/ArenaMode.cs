/*
 * Arena mode inherits all deathmatch behaviour and only reports the Arena game type.
 */
using UnityEngine;

using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.gameplay.spawn;

public class ArenaMode : DeathMatchMode {
	public override GameModeType gameMode {
		get { return GameModeType.Arena; }
	}
}
