/*
 * Static dispatch channel carrying OnReloadData to every listener added.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnReload : Ballistic.Signalling.Signal< OnReloadData >
	{
	}
}
