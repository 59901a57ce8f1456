/*
 * Lists weapon grades, from Starter at 0 to Legendary at 5.
 */
namespace com.branevia.ballistic.model.item.game.weapon
{
    public enum WeaponQuality
    {
        Starter,
        Standard,
        Core,
        Advanced,
        Elite,
        Legendary
    }
}
