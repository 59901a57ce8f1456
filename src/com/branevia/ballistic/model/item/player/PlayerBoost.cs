/*
 * A player item tagged PlayerBoost that adds nothing to the base PlayerItem.
 */
namespace com.branevia.ballistic.model.item.player
{
    public class PlayerBoost : PlayerItem
    {

        public PlayerBoost() : base(PlayerItemType.PlayerBoost)
        {

        }
    }
}
