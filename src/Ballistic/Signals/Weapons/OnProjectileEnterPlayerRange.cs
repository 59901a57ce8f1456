/*
 * Static channel carrying OnProjectileEnterPlayerRangeData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnProjectileEnterPlayerRange : Ballistic.Signalling.Signal< OnProjectileEnterPlayerRangeData >
	{
	}
}
