/*
 * Annihilation mode uses the deathmatch behaviour unchanged and reports itself as the
 * TeamDeathMatch game type.
 */
using UnityEngine;

using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.gameplay.spawn;

public class AnnihilationMode : DeathMatchMode {
	public override GameModeType gameMode {
		get { return GameModeType.TeamDeathMatch; }
	}
}
