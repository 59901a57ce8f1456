/// <summary>
/// Reads a game mode update from a server message: game data from "gd" when present, and the time
/// left from "3", which defaults to 0. It counts as valid only when that game data exists and
/// reports itself valid.
/// </summary>
public class GameModeUpdateEvent : INetworkEvent {
	public GameModeUpdateEvent (Electrotank.Electroserver5.Api.EsObject p_data)
	{
		if (p_data.variableExists("gd"))
		{
			gameModeInfo = new GameModeData(p_data.getEsObject("gd"));
		}

		m_timeLeft = p_data.getInteger("3", 0);
	}

	public int TimeLeft { get { return m_timeLeft; } }

	/// <summary>
	/// Builds a fresh message carrying only the two routing codes; none of the data read above is
	/// written back.
	/// </summary>
	public Electrotank.Electroserver5.Api.EsObject ToEsObject()
	{
		Electrotank.Electroserver5.Api.EsObject requestMessage = new Electrotank.Electroserver5.Api.EsObject ();
		requestMessage.setByte ("a", (byte)NetworkCodes.PlayerController);
		requestMessage.setByte ("g", (byte)NetworkCodes.OnObjectiveCaptured);

		return requestMessage;
	}

	public bool IsValid ()
	{
		return gameModeInfo != null && gameModeInfo.IsValid();
	}

	public GameModeData gameModeInfo;

	private int m_timeLeft;
}
