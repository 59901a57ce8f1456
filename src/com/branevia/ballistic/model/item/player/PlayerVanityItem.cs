/*
 * A player item tagged PlayerVanityItem that adds nothing to PlayerItem.
 */
namespace com.branevia.ballistic.model.item.player
{

    public class PlayerVanityItem : PlayerItem
    {

        public PlayerVanityItem() : base(PlayerItemType.PlayerVanityItem)
        {
            
        }
    }
}
