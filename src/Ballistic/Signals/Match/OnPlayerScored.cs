/*
 * Static dispatch channel carrying OnPlayerScoredData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Match
{
	class OnPlayerScored : Ballistic.Signalling.Signal< OnPlayerScoredData >
	{
	}
}
