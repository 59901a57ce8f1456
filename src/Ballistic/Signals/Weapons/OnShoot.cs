/*
 * Static dispatch channel carrying OnShootData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnShoot : Ballistic.Signalling.Signal< OnShootData >
	{
	}
}
