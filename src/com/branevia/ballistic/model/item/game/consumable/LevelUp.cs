/*
 * Extends Consumable with two separate integer price lists, one for credits and one for platinum,
 * and includes both in ToString.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	using System.Collections.Generic;

	public class LevelUp : Consumable
	{
		private List<int> m_creditPrices;

		private List<int> m_platinumPrices;

		public LevelUp()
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

		public override string ToString()
		{
			// The lists print as their type name rather than their contents, because List<T> does
			// not override ToString.
			return string.Format(
				"[LevelUp: CreditPrices={0}, PlatinumPrices={1}, Base={2}]", 
				this.CreditPrices, 
				this.PlatinumPrices, 
				base.ToString());
		}
	}
}
