/*
 * Static dispatch channel for OnBulletHitData, shared by all listeners.
 */
using System;
using UnityEngine;

namespace Ballistic.Signals.Environment
{
	class OnBulletHit : Ballistic.Signalling.Signal< OnBulletHitData >
	{
	}
}
