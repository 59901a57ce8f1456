/*
 * Builds a localization key for a purchase period: permanent periods give unlock_permanently,
 * others give unlock_for_x_<mode>s when longer than one unit and unlock_for_one_<mode> otherwise,
 * with the mode name lowercased.
 */
using com.branevia.ballistic.model.settings.pricemodel;

public class PurchasePeriodUtils
{
	
	public PurchasePeriodUtils ()
	{
	}
	
	/// <summary>
	/// Gets the purchase localization string.
	/// </summary>
	/// <returns>
	/// The purchase localization string.
	/// </returns>
	public static string GetPurchaseLocalizationString (PurchasePeriod p_purchase)
	{
		PeriodMode mode = p_purchase.Mode;		
		if (mode == PeriodMode.Permanent)
			return "unlock_permanently";
		
		int duration = p_purchase.Duration;
		string suffix = mode.ToString ().ToLower();		
		if (duration > 1)
		{			
			suffix = string.Format("{0}s", suffix);
			return string.Format("unlock_for_x_{0}", suffix);
		}
		
		return string.Format("unlock_for_one_{0}", suffix);
	}
}
