/*
 * Lists armor weights with explicit values, from no armor at 0 up to heavy at 3.
 */
namespace com.branevia.ballistic.model.item.game.hero
{
    public enum ArmorType
    {
        NoArmor = 0,
        LightArmor = 1,
        MediumArmor = 2,
        HeavyArmor = 3
    }
}
