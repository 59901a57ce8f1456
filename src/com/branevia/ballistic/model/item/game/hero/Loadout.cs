/*
 * Extends GameItem with a hero loadout that has tiered credit and platinum prices, indexed by the
 * quantity already owned. The getters clamp to the last tier, and the setters grow the list as
 * needed.
 */
namespace com.branevia.ballistic.model.item.game.hero
{
	using System;
	using System.Collections.Generic;

	public class Loadout : GameItem
	{
		private List<int> m_creditPrices;

		private List<int> m_platinumPrices;

		private HeroClass m_heroUniqueIdentifier;

		public Loadout()
		{
		}

		public List<int> CreditPrices
		{
			get
			{
				return this.m_creditPrices;
			}
			set
			{
				this.m_creditPrices = value;
			}
		}

		public List<int> PlatinumPrices
		{
			get
			{
				return this.m_platinumPrices;
			}
			set
			{
				this.m_platinumPrices = value;
			}
		}

		public HeroClass HeroUniqueIdentifier
		{
			get
			{
				return this.m_heroUniqueIdentifier;
			}
			set
			{
				this.m_heroUniqueIdentifier = value;
			}
		}

		/// <summary>
		/// Returns 0 when there is no list; otherwise the index is clamped to the last entry. For
		/// example, prices [100, 200, 300] with quantityOwned 5 give 300. An empty list or a
		/// negative count gives an out-of-range index.
		/// </summary>
		public int getCreditPrice(int quantityOwned)
		{
			if (this.m_creditPrices == null)
			{
				return 0;
			}
			return this.m_creditPrices[Math.Min(quantityOwned, this.m_creditPrices.Count - 1)];
		}

		/// <summary>
		/// Pads the list with the new price until the index exists, then sets it. For example, an
		/// empty list and quantity 2 gives [p, p, p], so the lower tiers share that price until
		/// they are set separately.
		/// </summary>
		public void setCreditPrice(int quantity, int creditPrice)
		{
			if (this.m_creditPrices == null)
			{
				this.m_creditPrices = new List<int>();
			}
			while (quantity > this.m_creditPrices.Count - 1)
			{
				this.m_creditPrices.Add(creditPrice);
			}
			this.m_creditPrices[quantity] = creditPrice;
		}

		public int getPlatinumPrice(int quantityOwned)
		{
			if (this.m_platinumPrices == null)
			{
				return 0;
			}
			return this.m_platinumPrices[Math.Min(quantityOwned, this.m_platinumPrices.Count - 1)];
		}

		/// <summary>
		/// Follows the same padding rule as setCreditPrice, applied to the platinum list.
		/// </summary>
		public void setPlatinumPrice(int quantity, int platinumPrice)
		{
			if (this.m_platinumPrices == null)
			{
				this.m_platinumPrices = new List<int>();
			}
			while (quantity > this.m_platinumPrices.Count - 1)
			{
				this.m_platinumPrices.Add(platinumPrice);
			}
			this.m_platinumPrices[quantity] = platinumPrice;
		}
	}
}
