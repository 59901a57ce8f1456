/*
 * Player copy of a lockbox whose prize data comes from its base game item, which has to be a
 * LockboxGameItem. IsDaily and both prize methods cast BaseGameItem, so BaseGameItemId must point
 * at such an item first. The Type property is separate stored state, which Update copies.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.lockbox;

namespace com.branevia.ballistic.model.item.player
{
    /// <summary>
    /// Lockbox owned by the player.
    /// </summary>
    public class PlayerLockbox : PlayerItem
    {

        public PlayerLockbox() : base(PlayerItemType.PlayerLockbox)
        {

        }

		public LockboxType Type {
            get;
            set;
        }

        public bool IsDaily {
            get {
                return ((LockboxGameItem)BaseGameItem).Type == LockboxType.Daily;
            }
        }

        public override void Update(PlayerItem other) {
            if (!(other is PlayerLockbox)) {
                return;
            }
            base.Update(other);
            // Only Type is added to what the base copies.
            PlayerLockbox playerLootbox = (PlayerLockbox) other;
            Type = playerLootbox.Type;

		}

        public LockboxPrizeInfo GetMainPrize() {
			LockboxGameItem lockBox = (LockboxGameItem) BaseGameItem;
            DropChance chance = lockBox.GetRarePrize();

            // Maps the DropChance's Model onto PrizeName.
            return  new LockboxPrizeInfo() { 
                Quality = chance.Quality,
                PrizeType = chance.PrizeType,
                PrizeName = chance.Model
            };
        }

		public LockboxPrizeInfo[] GetOtherPrizes() {
			List<LockboxPrizeInfo> prizes = new List<LockboxPrizeInfo> ();

			LockboxGameItem lockBox = (LockboxGameItem) BaseGameItem;
            // Requests 8 normal prizes; the returned array is as long as the list the game item
            // gives back.
            List<DropChance> otherPrizes = lockBox.GetNormalPrizes (8);

			for (int i = 0; i < otherPrizes.Count; i++) {
				LockboxPrizeInfo prizeInfo = new LockboxPrizeInfo ();
				prizeInfo.Quality = otherPrizes [i].Quality;
				prizeInfo.PrizeType = otherPrizes [i].PrizeType;
				prizeInfo.PrizeName = otherPrizes [i].Model;
				prizes.Add (prizeInfo);
			}
			return prizes.ToArray ();
		}
    }
}
