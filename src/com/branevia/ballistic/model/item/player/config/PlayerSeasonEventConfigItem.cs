/*
 * A player item holding two plain values, an entered-event flag and a lockbox open count, with no
 * update logic of its own.
 */
namespace com.branevia.ballistic.model.item.player.config
{
    public class PlayerSeasonEventConfigItem : PlayerItem
    {

        public PlayerSeasonEventConfigItem() : base(PlayerItemType.PlayerSeasonEventConfigItem)
        {

        }

        public bool EnteredEvent {get; set;}

        public int EventLockboxOpenCount {get; set;}
    }
}
