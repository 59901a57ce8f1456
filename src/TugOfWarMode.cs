/*
 * Tug-of-war mode runs the capture-point logic unchanged and only reports the TugOfWar game type.
 */
using UnityEngine;



public class TugOfWarMode : CapturePointMode {
	public override GameModeType gameMode {
		get { return GameModeType.TugOfWar; }
	}
}
