/*
 * Names the weapon, the point hit, and the tag of what was hit.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
    internal struct OnProjectileHitData
    {
        internal string WeaponName;
        internal Vector3 HitPoint;
        internal string HitTag;
    }
}
