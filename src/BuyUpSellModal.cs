/*
 * Shows an up-sell offer with its price, full price and discount text. The controller is injected
 * through SetController instead of coming from the base screen. Buy forwards the purchase, or logs
 * an error when no controller was set.
 */
using UnityEngine;

public class BuyUpSellModal : BallisticScreen {
	
	[SerializeField]
	private UILabel m_label;
	[SerializeField]
	private UILabel m_lblFullPrice;
	[SerializeField]
	private UILabel m_lblDiscount;
	
	#region props
	/// <summary>
	/// This field hides the base controller, and it is the one that Buy and Cancel use; only
	/// SetController assigns it.
	/// </summary>
	protected PurchaseModalController m_controller;
	#endregion
	
	private void Buy()
	{
		if(m_controller != null)
		{
			m_controller.PurchaseUpSell();
		}
		else
		{
			Debug.LogError("BuyUpSellModal::Buy Controller was not set.");
		}
	}
	
	public void SetPrice(int p_price)
	{
		m_label.text = p_price.ToString("N0");
	}
	
	public void SetFullPrice(int p_fullPrice)
	{
		m_lblFullPrice.text = p_fullPrice.ToString("N0");
	}
	
	public void SetDiscount(int p_discount)
	{
		// The discount is inserted into the "save_x_of_regular_price" pattern with group
		// separators.
		m_lblDiscount.text = string.Format(NGUILocalization.Localize("save_x_of_regular_price"), p_discount.ToString("N0"));
	}
	
	public void SetController(PurchaseModalController p_controller)
	{
		m_controller = p_controller;
	}
	
	private void Cancel()
	{
		m_controller.CancelUpSell();
	}

}
