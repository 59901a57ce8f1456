/// <summary>
/// Room errors of the game's server plugins. They come in GenericErrorResponse.ErrorType beside
/// ElectroServer's own codes (ChatMessageRejected = 100, ChatFloodDetected = 101), so the values
/// start at 200 to keep clear of those.
/// </summary>
public enum ErrorType
{
	FAILED_TO_CREATE_ROOM = 200,
	FAILED_TO_JOIN_ROOM = 201,
	FAILED_TO_FIND_GAME_ROOM = 202,
	FAILED_TO_JOIN_GAME_ROOM = 203,
	CAN_NOT_REJOIN_GAME_ROOM = 204
}
