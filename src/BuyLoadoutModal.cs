/*
 * Offers to unlock the next loadout slot for platinum. SetLoadout stores the loadout, enables the
 * button and shows the price. UnlockLoadout buys the stored loadout and clears it, so a second
 * press does nothing until SetLoadout runs again.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

public class BuyLoadoutModal : BallisticScreen {
	[SerializeField]
	private UILabel m_loadoutTitle;
	[SerializeField]
	private UILabel m_loadoutCreditPrice;
	[SerializeField]
	private UIButtonMultiTarget m_btnPurchase;
	
	private Loadout m_loadout;
	
	private PurchaseModalController m_controller
	{
		get
		{
			return base.m_controller as PurchaseModalController;
		}
	}
	
	public void SetLoadout(Loadout p_loadout, int p_price, int p_amountOwned, bool p_hasEnoughCredits)
	{
		m_loadout = p_loadout;
		m_btnPurchase.isEnabled = true;
		
		// The slot number shown is the count already owned plus one; with 2 owned, the title names
		// slot 3.
		m_loadoutTitle.text = string.Format(NGUILocalization.Localize("unlock_loadout"), p_amountOwned + 1);
		m_loadoutCreditPrice.text = p_price.ToString("N0");
	}
	
	public void UnlockLoadout()
	{
		if(m_loadout == null)
		{
			return;
		}
		
		m_controller.Purchase(m_loadout, com.branevia.platform.InGameCurrency.Platinum);
		
		Clear();
	}
	
	public void Cancel()
	{
		// Only forgets the loadout and does not notify the controller.
		Clear();
		
	}
	
	private void Clear()
	{
		m_loadout = null;
	}
}
