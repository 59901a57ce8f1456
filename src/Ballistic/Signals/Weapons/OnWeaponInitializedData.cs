/*
 * Names an initialized weapon, its perspective, and the transform at its root.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
    internal struct OnWeaponInitializedData
    {
        internal string WeaponName;
        internal bool IsFirstPerson;
        internal Transform WeaponRoot;
    }
}
