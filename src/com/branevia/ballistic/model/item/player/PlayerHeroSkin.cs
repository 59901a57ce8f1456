/*
 * A player item tagged PlayerHeroSkin; PlayerHero.SetReferences casts the equipped skin to this
 * type.
 */
namespace com.branevia.ballistic.model.item.player
{
    public class PlayerHeroSkin : PlayerItem
    {
        public PlayerHeroSkin() : base(PlayerItemType.PlayerHeroSkin)
        {

        }
    }
}
