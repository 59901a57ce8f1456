/*
 * Describes one possible lockbox prize: its quality, rarity, permanence, prize type and model
 * name. GetWeaponLockboxItem resolves the model name to a Weapon through GameItemContainer once
 * and caches the outcome. GetInfo builds a fresh LockboxPrizeInfo that holds the resolved item and
 * a Permanent or Limited purchase period. LockboxGameItem builds its rare and normal prize lists
 * from these objects.
 */
namespace com.branevia.ballistic.model.item.game.lockbox
{
	using com.branevia.ballistic.model.item.game.weapon;
	using com.branevia.ballistic.model.settings.pricemodel;

	using com.branevia.platform;

	public class DropChance
	{
		private ItemQuality m_quality;

		private DropRarity m_rarity;

		private bool m_isPermanent;

		private LockboxPrizeType m_prizeType;

		private string m_model;

		private Weapon m_weaponLockBoxItem;

		/// <summary>
		/// This flag is set after the first lookup, so a miss is cached as well. Later calls return
		/// the stored result, even null, and changing Model or PrizeType afterwards does not
		/// refresh it.
		/// </summary>
		private bool m_computedWeaponLockBoxItem;

		public DropChance()
		{
		}

		public Weapon GetWeaponLockboxItem()
		{
			if (this.m_computedWeaponLockBoxItem)
			{
				return this.m_weaponLockBoxItem;
			}

			// Prize types other than Item never resolve to a weapon, and their cached result stays
			// null.
			if (this.m_prizeType == LockboxPrizeType.Item)
			{
				// This lookup is by item name, whereas GetInfo looks up the same Model string by
				// item id.
				GameItem gameItemByName = GameItemContainer.Instance.GetGameItemByName(this.m_model);
				if (gameItemByName != null && gameItemByName is Weapon)
				{
					this.m_weaponLockBoxItem = (Weapon)gameItemByName;
				}
			}

			this.m_computedWeaponLockBoxItem = true;
			return this.m_weaponLockBoxItem;
		}

		public DropRarity Rarity
		{
			get
			{
				return this.m_rarity;
			}
			set
			{
				this.m_rarity = value;
			}
		}

		public ItemQuality Quality
		{
			get
			{
				return this.m_quality;
			}
			set
			{
				this.m_quality = value;
			}
		}

		public bool IsPermanent
		{
			get
			{
				return this.m_isPermanent;
			}
			set
			{
				this.m_isPermanent = value;
			}
		}

		public LockboxPrizeType PrizeType
		{
			get
			{
				return this.m_prizeType;
			}
			set
			{
				this.m_prizeType = value;
			}
		}

		public string Model
		{
			get
			{
				return this.m_model;
			}
			set
			{
				this.m_model = value;
			}
		}

		public LockboxPrizeInfo GetInfo()
		{
			// Builds a new info object on every call; nothing is cached here.
			LockboxPrizeInfo result = new LockboxPrizeInfo();
			result.Quality = this.Quality;
			result.PrizeType = this.PrizeType;
			result.PrizeName = this.Model;
			if (this.PrizeType == LockboxPrizeType.Item)
			{
				GameItem gameItem = GameItemContainer.Instance.GetGameItem(this.Model);
				// Item stays unset when the id is not found or when the prize type is not Item.
				if (gameItem != null)
				{
					result.Item = gameItem;
				}
			}

			// IsPermanent alone chooses between the Permanent and Limited period modes.
			if (this.IsPermanent)
			{
				result.Period = new PurchasePeriod(PeriodMode.Permanent);
			}
			else
			{
				result.Period = new PurchasePeriod(PeriodMode.Limited);
			}

			return result;
		}

		public override string ToString()
		{
			return string.Format(
				"[DropChance: Rarity={0}, Quality={1}, IsPermanent={2}, PrizeType={3}, Model={4}]", 
				this.Rarity, 
				this.Quality, 
				this.IsPermanent, 
				this.PrizeType, 
				this.Model);
		}
	}
}
