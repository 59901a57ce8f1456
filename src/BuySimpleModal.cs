/*
 * Offers one hero or weapon for platinum (deal 1) or credits (deal 2). SetHero and SetWeapon store
 * the item, read both permanent prices, show the matching container and fill its name and sprite.
 * SetPrice decides which buttons appear and whether they are enabled. Each Buy* method sends the
 * stored item to the controller and then forgets it.
 */
using UnityEngine;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.player;

public class BuySimpleModal : BallisticScreen {
	[SerializeField]
	private UIButtonMultiTarget m_deal1Button;
	[SerializeField]
	private UILabel m_deal1PriceLabel;
	[SerializeField]
	private UIButtonMultiTarget m_deal2Button;
	[SerializeField]
	private UILabel m_deal2PriceLabel;
	[SerializeField]
	private GameObject m_goInsufficientFunds;
	[SerializeField]
	private UILabel m_lblOr;
	[SerializeField]
	private UILabel m_deal2InsufficientPriceLabel;
	[SerializeField]
	private PurchaseModalComponent m_heroContainer;
	[SerializeField]
	private PurchaseModalComponent m_weaponContainer;
	
	private GameItem m_item;
	
	private PurchaseModalController m_controller
	{
		get
		{
			return base.m_controller as PurchaseModalController;
		}
	}
	
	public void SetHero(GameItem p_item)
	{
		m_item = p_item;
		
		int platinumPrice = GameItemUtils.GetPriceModel(m_item).GetPermanentPurchaseOption().GetPriceForCurrency(com.branevia.platform.InGameCurrency.Platinum);
		int creditPrice = GameItemUtils.GetPriceModel(m_item).GetPermanentPurchaseOption().GetPriceForCurrency(com.branevia.platform.InGameCurrency.Credits);
		// Both currencies count as available for heroes, so only a zero price disables a deal.
		SetPrice(platinumPrice, creditPrice, true, true);

		m_heroContainer.gameObject.SetActive(true);
		m_weaponContainer.gameObject.SetActive(false);
		
		m_heroContainer.ItemName = NGUILocalization.Localize("item_" + m_item.ItemName + "_name").ToUpper();
		m_heroContainer.SpriteName = m_item.ItemModel + "_sml";
		m_heroContainer.SetScale();
	}
	
	public void SetWeapon(GameItem p_item, bool p_availableForCreditPurchase)
	{
		m_item = p_item;
		int platinumPrice = GameItemUtils.GetPriceModel(m_item).GetPermanentPurchaseOption().GetPriceForCurrency(com.branevia.platform.InGameCurrency.Platinum);
		int creditPrice = GameItemUtils.GetPriceModel(m_item).GetPermanentPurchaseOption().GetPriceForCurrency(com.branevia.platform.InGameCurrency.Credits);

		m_heroContainer.gameObject.SetActive(false);
		m_weaponContainer.gameObject.SetActive(true);
		
		SetPrice(platinumPrice, creditPrice, p_availableForCreditPurchase);
		
		m_weaponContainer.ItemName = NGUILocalization.Localize("item_" + m_item.ItemName + "_name").ToUpper();
		// Weapons use the plain model name as the sprite, while heroes use the "_sml" variant.
		m_weaponContainer.SpriteName = m_item.ItemModel;
		m_weaponContainer.SetScale();
	}
	
	/// <summary>
	/// A price of zero means the item is not offered in that currency: its label is blanked and its
	/// button is disabled.
	/// </summary>
	private void SetPrice(int p_platinumPrice, int p_creditPrice, bool p_availableForCreditPurchase = true, bool p_availableForPlatinumPurchase = true)
	{
		m_deal1Button.isEnabled = p_platinumPrice > 0 && p_availableForPlatinumPurchase;
        m_deal1PriceLabel.text = p_platinumPrice > 0 ? p_platinumPrice.ToString("N0") : string.Empty;
		// Both credit widgets are hidden first and then shown again below only when a credit price
		// exists.
		m_deal2Button.gameObject.SetActive(false);
		m_goInsufficientFunds.SetActive(false);
		
		m_deal2PriceLabel.text = p_creditPrice > 0 ? p_creditPrice.ToString("N0") : string.Empty;
		m_deal2Button.isEnabled = p_creditPrice > 0 && p_availableForCreditPurchase;
		
		// The insufficient-funds view repeats the credit price so that it reads the same as the
		// hidden button.
		m_deal2InsufficientPriceLabel.text =  p_creditPrice > 0 ?  p_creditPrice.ToString("N0") : string.Empty;
		
		// Compares the wallet's credit balance with the price. With a price of 500 and a balance
		// of 300, the insufficient-funds view shows instead of the button.
		bool hasEnoughCredits = com.branevia.platform.UserProfile.Instance.UserData.Wallet.GetCurrency(com.branevia.platform.InGameCurrency.Credits) >= p_creditPrice;
		if(p_creditPrice > 0 )
		{
			// When credit purchase is unavailable but the price is positive, the button can still
			// appear here, disabled by the earlier line.
			m_deal2Button.gameObject.SetActive(hasEnoughCredits);
			m_goInsufficientFunds.SetActive(!hasEnoughCredits);
			m_lblOr.gameObject.SetActive(true);
		}
		else
		{
			m_lblOr.gameObject.SetActive(false);
			m_deal2Button.gameObject.SetActive(false);
			m_goInsufficientFunds.gameObject.SetActive(false);
		}
	}
	
	public void BuyWithCredits()
	{
		m_controller.Purchase(m_item, com.branevia.platform.InGameCurrency.Credits);
		
		// The item is cleared after the call, so repeated presses send a null item.
		Clear();
	}
	
	public void BuyWithPlatinum()
	{
		m_controller.Purchase(m_item, com.branevia.platform.InGameCurrency.Platinum);
		
		Clear();
	}
	
	public void Cancel()
	{
		Clear();
		m_controller.CancelItemPurchase();
	}
	
	private void Clear()
	{
		m_item = null;
	}
}
