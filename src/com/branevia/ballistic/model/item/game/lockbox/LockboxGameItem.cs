/*
 * Describes a lockbox item: its type, reopen id, purchase currency and list of drop chances. The
 * drop chances are split into one rare prize, found once and cached, and normal prizes taken from
 * the front of the list. Either kind can be turned into LockboxPrizeInfo. Pricing and discount
 * checks are passed to GameItemUtils. The reopen id is resolved through GameItemContainer to
 * another lockbox, with this lockbox as the fallback.
 */
namespace com.branevia.ballistic.model.item.game.lockbox
{
	using System.Collections.Generic;
	using System.Text;

	using com.branevia.ballistic.model.settings.pricemodel;

	using com.branevia.platform;

	using UnityEngine;

	public class LockboxGameItem : GameItem
	{
		private LockboxType m_type;

		private string m_reopenId;

		private InGameCurrency m_currency;

		private List<DropChance> m_dropChances;

		/// <summary>
		/// Filled by GetRarePrize. Assigning DropChances afterwards does not clear it, so the
		/// earlier choice stays.
		/// </summary>
		private DropChance m_rarePrize;

		public LockboxGameItem()
		{
		}

		public LockboxType Type
		{
			get
			{
				return this.m_type;
			}
			set
			{
				this.m_type = value;
			}
		}

		public string ReopenId
		{
			get
			{
				return this.m_reopenId;
			}
			set
			{
				this.m_reopenId = value;
			}
		}

		public InGameCurrency CurrencyType
		{
			get
			{
				return this.m_currency;
			}
			set
			{
				this.m_currency = value;
			}
		}

		public bool HasCustomModel { get; set; }

		public List<DropChance> DropChances
		{
			get
			{
				return this.m_dropChances;
			}
			set
			{
				this.m_dropChances = value;
			}
		}

		/// <summary>
		/// Requires DropChances to be set. The first Rare entry is chosen. If there is none, the
		/// first entry of any rarity is used. If the list is empty, a Starter-quality Rare
		/// placeholder with model "xpboost" is built and a warning is logged.
		/// </summary>
		public DropChance GetRarePrize()
		{
			if (this.m_rarePrize != null)
			{
				return this.m_rarePrize;
			}

			for (int i = 0; i < this.m_dropChances.Count; i++)
			{
				if (this.m_dropChances[i].Rarity == DropRarity.Rare)
				{
					this.m_rarePrize = this.m_dropChances[i];
					return this.m_rarePrize;
				}
			}

			if (this.m_dropChances.Count > 0)
			{
				// With no Rare entry, the first entry stands in even though its rarity is not
				// Rare.
				this.m_rarePrize = this.m_dropChances[0];
			}
			else
			{
				Debug.LogWarning("[LockboxGameItem.GetRareItem] No rare items configured for this lockbox!");
				this.m_rarePrize = new DropChance();
				this.m_rarePrize.Quality = ItemQuality.Starter;
				this.m_rarePrize.Rarity = DropRarity.Rare;
				this.m_rarePrize.Model = "xpboost";
			}

			return this.m_rarePrize;
		}

		public LockboxPrizeInfo GetRarePrizeInfo()
		{
			DropChance rarePrize = this.GetRarePrize();
			return rarePrize.GetInfo();
		}

		/// <summary>
		/// p_max counts list positions, not results. Rare entries within the first p_max positions
		/// are skipped but still use up a slot; for example, p_max 3 over [Rare, A, B, C] returns
		/// [A, B].
		/// </summary>
		public List<DropChance> GetNormalPrizes(int p_max)
		{
			List<DropChance> list = new List<DropChance>();
			for (int i = 0; i < this.m_dropChances.Count; i++)
			{
				if (i >= p_max)
				{
					break;
				}

				if (this.m_dropChances[i].Rarity != DropRarity.Rare)
				{
					list.Add(this.m_dropChances[i]);
				}
			}

			return list;
		}

		/// <summary>
		/// By default only the first 8 entries are scanned, so at most 8 infos come back, and fewer
		/// when rare entries fall in that range.
		/// </summary>
		public LockboxPrizeInfo[] GetNormalPrizeInfos(int p_max = 8)
		{
			List<DropChance> normalPrizes = this.GetNormalPrizes(p_max);
			List<LockboxPrizeInfo> list = new List<LockboxPrizeInfo>();
			for (int i = 0; i < normalPrizes.Count; i++)
			{
				list.Add(normalPrizes[i].GetInfo());
			}

			return list.ToArray();
		}

		/// <summary>
		/// Both discount helpers pass this lockbox to GameItemUtils and return its answer
		/// unchanged.
		/// </summary>
		public bool HasEarlyUnlockDiscount()
		{
			return GameItemUtils.HasEarlyUnlockDiscount(this);
		}

		public long GetEarlyUnlockBpPrice()
		{
			return GameItemUtils.GetLockboxDiscountPrice(this);
		}

		public long GetCurrencyPrice()
		{
			// Takes this item's price model, reads its permanent purchase option, and returns that
			// option's price in the lockbox's own currency.
			return GameItemUtils.GetPriceModel(this)
				.GetPermanentPurchaseOption()
				.GetPriceForCurrency(this.m_currency);
		}

		/// <summary>
		/// Returns the lockbox named by ReopenId when that item exists and is a LockboxGameItem.
		/// Otherwise, including when the id is empty, it returns this lockbox, so the result is
		/// never null.
		/// </summary>
		public LockboxGameItem GetReopenLockboxGameItem()
		{
			if (!string.IsNullOrEmpty(this.m_reopenId))
			{
				GameItem gameItem = GameItemContainer.Instance.GetGameItem(this.m_reopenId);
				if (gameItem != null && gameItem is LockboxGameItem)
				{
					return (LockboxGameItem)gameItem;
				}
			}

			return this;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Each drop chance is printed on its own line inside the DropChances field.
			if (this.DropChances != null && this.DropChances.Count > 0)
			{
				foreach (DropChance dropChance in this.DropChances)
				{
					stringBuilder.Append(dropChance.ToString()).Append("\n");
				}
			}

			return string.Format(
				"[LockboxGameItem: Type={0}, ReopenId={1}, CurrencyType={2}, DropChances={3}, BaseItem={4}]", 
				this.Type, 
				this.ReopenId, 
				this.CurrencyType, 
				stringBuilder.ToString(), 
				base.ToString());
		}
	}
}
