/*
 * Names the exploding weapon and the point where the explosion happened.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
    internal struct OnProjectileExplodeData
    {
        internal string WeaponName;
        internal Vector3 ExplosionPoint;
    }
}
