/*
 * Names the reloading weapon with its current reload step and speed.
 */
namespace Ballistic.Signals.Weapons
{
    internal struct OnReloadData
    {
        internal string WeaponName;
        internal int ReloadStep;
        internal float ReloadSpeed;
    }
}
