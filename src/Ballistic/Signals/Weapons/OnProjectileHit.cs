/*
 * Static dispatch channel carrying OnProjectileHitData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnProjectileHit : Ballistic.Signalling.Signal< OnProjectileHitData >
	{
	}
}
