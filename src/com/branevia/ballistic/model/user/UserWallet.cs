/*
 * Holds per-currency balances as longs. CurrencyMap is write-only and must be set before
 * GetCurrency, which returns 0 for any currency the map lacks.
 */
using System.Collections.Generic;
using com.branevia.platform;

namespace com.branevia.ballistic.model.user
{	
	public class UserWallet
	{
		private Dictionary<InGameCurrency, long> m_currencyMap;
		
		public UserWallet () { }
		
		public Dictionary<InGameCurrency, long> CurrencyMap
		{
			set{ m_currencyMap = value; }
		}
		
		public long GetCurrency (InGameCurrency p_type)
		{
			return m_currencyMap.ContainsKey (p_type) ? m_currencyMap [p_type] : 0L;
		}
	}
}
