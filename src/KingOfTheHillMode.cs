/*
 * King-of-the-hill mode runs the capture-point logic unchanged and only reports the KingOfTheHill
 * game type.
 */
using UnityEngine;

public class KingOfTheHillMode : CapturePointMode {
	public override GameModeType gameMode {
		get { return GameModeType.KingOfTheHill; }
	}
}
