/*
 * Holds a projectile's transform, its launcher's team, and whether the local character launched
 * it.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
    internal struct OnProjectileEnterPlayerRangeData
    {
        internal Transform ProjectileTransform;
        internal Team LauncherTeam;
        internal bool LauncherIsLocalCharacter ;
    }
}
