/// <summary>
/// Works in both directions. ToEsObject builds the outgoing request with the player controller and
/// RequestGameModeInfo codes, and the EsObject constructor reads the reply's game data from "gd".
/// IsValid requires that data to exist and to report itself valid.
/// </summary>
public class RequestGameModeInfoEvent : INetworkEvent {
	public RequestGameModeInfoEvent () {
		gameModeInfo = null;
	}
	
	public RequestGameModeInfoEvent(Electrotank.Electroserver5.Api.EsObject p_data) : this ()
	{
		// Reading game mode Information
		if (p_data.variableExists("gd"))
		{
			gameModeInfo = new GameModeData(p_data.getEsObject("gd"));
		}
	}

	public Electrotank.Electroserver5.Api.EsObject ToEsObject()
	{
		Electrotank.Electroserver5.Api.EsObject messageObject = new Electrotank.Electroserver5.Api.EsObject();

		messageObject.setByte("a", (byte)NetworkCodes.PlayerController);
		messageObject.setByte("g", ((byte)NetworkCodes.RequestGameModeInfo));

		return messageObject;
	}

	public bool IsValid ()
	{
		return gameModeInfo != null && gameModeInfo.IsValid();
	}

	public GameModeData gameModeInfo;
}
