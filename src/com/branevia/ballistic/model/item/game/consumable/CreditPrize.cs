/*
 * Extends Consumable with a prize amount and the InGameCurrency it is paid in, both exposed as
 * plain get/set properties.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	using com.branevia.platform;

	public class CreditPrize : Consumable
	{
		private InGameCurrency m_currency;

		private int m_creditAmount;

		public CreditPrize()
		{
		}

		public int CreditAmmount
		{
			get
			{
				return this.m_creditAmount;
			}
			set
			{
				this.m_creditAmount = value;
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
	}
}
