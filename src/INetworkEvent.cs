/*
 * Network event that converts to an Electroserver EsObject and reports whether it is valid.
 */
using Electrotank.Electroserver5.Api;

public interface INetworkEvent
{
	EsObject ToEsObject();

	bool IsValid();
}
