using Electrotank.Electroserver5.Api;

/// <summary>
/// One capture point of a capture mode as the server reports it: its owner, whether it can be
/// taken, and for each team the gauge needed, the gauge reached and the players standing on it.
/// </summary>
public class PointInfo
{
	public string pointName;
	public PointOwner owner;
	public bool blocked;
	public int mfaCaptureValue;
	public int smokesCaptureValue;
	public int mfaConquerGauge;
	public int smokesConquerGauge;
	public int mfaPlayersOnPoint;
	public int smokesPlayersOnPoint;

	public PointInfo(EsObject p_data)
	{
		pointName = p_data.getString(GameModeConstants.POINT_NAME, string.Empty);
		owner = (PointOwner)p_data.getByte(GameModeConstants.POINT_OWNER, (byte)PointOwner.NEUTRAL);
		blocked = !p_data.getBoolean(GameModeConstants.POINT_AVAILABILITY, true);
		mfaCaptureValue = p_data.getInteger(GameModeConstants.MFA_CAPTURE_COST, 0);
		smokesCaptureValue = p_data.getInteger(GameModeConstants.SMOKES_CAPTURE_COST, 0);
		mfaConquerGauge = p_data.getInteger(GameModeConstants.MFA_CAPTURE_INCREMENT, 0);
		smokesConquerGauge = p_data.getInteger(GameModeConstants.SMOKES_CAPTURE_INCREMENT, 0);
		mfaPlayersOnPoint = p_data.getInteger(GameModeConstants.MFA_MAX_PLAYERS, 0);
		smokesPlayersOnPoint = p_data.getInteger(GameModeConstants.SMOKES_MAX_PLAYERS, 0);
	}
}
