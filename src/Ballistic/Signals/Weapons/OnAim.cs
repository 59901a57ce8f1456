/*
 * Static dispatch channel carrying OnAimData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnAim : Ballistic.Signalling.Signal< OnAimData >
	{
	}
}
