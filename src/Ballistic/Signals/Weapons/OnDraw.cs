/*
 * Static dispatch channel carrying OnDrawData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnDraw : Ballistic.Signalling.Signal< OnDrawData >
	{
	}
}
