/// <summary>
/// Attack-and-defend mode runs the capture-point logic unchanged and only reports the AttackDefend
/// game type.
/// </summary>
public class AttackDefendMode : CapturePointMode {
	public override GameModeType gameMode {
		get { return GameModeType.AttackDefend; }
	}
}
