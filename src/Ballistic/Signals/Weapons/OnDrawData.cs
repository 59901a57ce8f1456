/*
 * Names the drawn weapon and whether the draw is a quick draw.
 */
namespace Ballistic.Signals.Weapons
{
    internal struct OnDrawData
    {
        internal string WeaponName;
        internal bool IsQuickDraw;
    }
}
