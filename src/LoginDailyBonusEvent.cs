/*
 * Login event that has a currency-to-amount map, which its constructor leaves unset.
 */
using System;
using System.Collections.Generic;
using com.branevia.platform;

public class LoginDailyBonusEvent : LoginEvent
{
    public Dictionary<InGameCurrency, Int32> CurrencyPrizes;

	public LoginDailyBonusEvent()
		: base()
	{

	}
}
