/*
 * Pairs a PurchasePeriod with an InGameCurrency. The constructor sets both, and the Period and
 * Currency properties let either be read or replaced later.
 */
namespace com.branevia.ballistic.model.item.game
{
	using com.branevia.ballistic.model.settings.pricemodel;

	using com.branevia.platform;

	/// <summary>
	/// Equals and GetHashCode are not overridden, so two keys holding the same period and currency
	/// are still distinct keys in a dictionary.
	/// </summary>
	public class PriceModelKey
	{
		private PurchasePeriod m_purchasePeriod;

		private InGameCurrency m_currencyType;

		public PriceModelKey(PurchasePeriod p_purchasePeriod, InGameCurrency p_currencyType)
		{
			this.m_purchasePeriod = p_purchasePeriod;
			this.m_currencyType = p_currencyType;
		}

		public InGameCurrency Currency
		{
			get
			{
				return this.m_currencyType;
			}
			set
			{
				this.m_currencyType = value;
			}
		}

		public PurchasePeriod Period
		{
			get
			{
				return this.m_purchasePeriod;
			}
			set
			{
				this.m_purchasePeriod = value;
			}
		}

		public override string ToString()
		{
			return string.Format("[PriceModelKey: CurrencyType={0}, PeriodType={1}]", this.Currency, this.Period);
		}
	}
}
