// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Api): ErrorType, the error codes of GenericErrorResponse.
namespace Electrotank.Electroserver5.Api
{
	/// <summary>
	/// Error codes the client compares. The game's own room error codes travel in the same field
	/// (GenericErrorResponse.ErrorType, cast to the game's enum), so these values are kept apart from
	/// small numbers.
	/// </summary>
	public enum ErrorType
	{
		ChatMessageRejected = 100,
		ChatFloodDetected = 101,
	}
}
