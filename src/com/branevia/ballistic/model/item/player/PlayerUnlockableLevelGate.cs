/*
 * A player item tagged PlayerUnlockableLevelGate, with no state beyond the base PlayerItem.
 */
namespace com.branevia.ballistic.model.item.player
{
    public class PlayerUnlockableLevelGate : PlayerItem
    {

        public PlayerUnlockableLevelGate() : base(PlayerItemType.PlayerUnlockableLevelGate)
        {

        }
    }
}
