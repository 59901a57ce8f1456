/*
 * Names the weapon and flags whether aiming is going in or out.
 */
namespace Ballistic.Signals.Weapons
{
    internal struct OnAimData
    {
        internal string WeaponName;
        internal bool IsAimingIn;
    }
}
