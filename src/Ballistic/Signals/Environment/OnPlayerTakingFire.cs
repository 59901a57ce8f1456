/*
 * Static dispatch channel carrying OnPlayerTakingFireData to every listener added.
 */
using System;
using UnityEngine;

namespace Ballistic.Signals.Environment
{
	class OnPlayerTakingFire : Ballistic.Signalling.Signal< OnPlayerTakingFireData >
	{
	}
}
