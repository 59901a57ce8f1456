/*
 * Lists how a weapon fires: automatic, semi-automatic, burst, thrown, or melee.
 */
namespace com.branevia.ballistic.game.weapon
{
    public enum WeaponShootingType
    {
        AUTOMATIC,
        SEMI_AUTOMATIC,
        BURST,
        THROW,
        MELEE
    }
}
