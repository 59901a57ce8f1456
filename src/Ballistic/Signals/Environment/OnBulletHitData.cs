/*
 * Carries one bullet impact: the collider struck, its point and normal, perspective, and decal
 * size.
 */
using UnityEngine;

namespace Ballistic.Signals.Environment
{
    internal struct OnBulletHitData
    {
        internal Collider HitCollider;
        internal Vector3 HitPoint;
        internal Vector3 HitNormal;
        internal bool IsFirstPerson;
        internal float WeaponDecalSize;
    }
}
