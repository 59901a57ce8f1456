/*
 * Escort mode keeps the BaseGameMode behaviour and only reports the Escort game type.
 */
using UnityEngine;

public class EscortMode : BaseGameMode {
	public override GameModeType gameMode {
		get { return GameModeType.Escort; }
	}
}
