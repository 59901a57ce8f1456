/*
 * Describes one shot: weapon name, perspective, shooter origin transform, and whether the shooter
 * was aiming.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
    internal struct OnShootData
    {
        internal string WeaponName;
        internal bool IsFirstPerson;
        internal Transform ShooterOrigin;
        internal bool IsAiming;
    }
}
