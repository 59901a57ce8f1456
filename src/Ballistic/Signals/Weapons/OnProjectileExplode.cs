/*
 * Static dispatch channel carrying OnProjectileExplodeData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnProjectileExplode : Ballistic.Signalling.Signal< OnProjectileExplodeData >
	{
	}
}
