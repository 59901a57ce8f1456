/*
 * Conquest mode runs the capture-point logic unchanged and only reports the Conquest game type.
 */
using UnityEngine;

public class ConquestMode : CapturePointMode {
	public override GameModeType gameMode {
		get { return GameModeType.Conquest; }
	}
}
