/*
 * Lists ammunition kinds; Common is zero and so the default value.
 */
namespace com.branevia.ballistic.model.item.game.hero
{
    public enum AmmoType
    {
        Common,
        HollowPoint,
        FullMetalJacket,
        ArmorPiercing
    }
}
