/*
 * Offers three platinum level-up purchases for one hero: a single level, a bundle and maximize.
 * SetLevelUpPromotions stores the hero and the three promotions and fills the single-level and
 * header labels. Each Purchase* method sends the stored hero and its own promotion to the
 * controller, and does nothing while either is null.
 */
using UnityEngine;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.consumable;

public class BuyLevelModal : BallisticScreen {
	[SerializeField]
	private UILabel m_singleLevelCount;
	[SerializeField]
	private UILabel m_singleLevelPrice;
	[SerializeField]
	private UILabel m_multipleLevelCount;
	[SerializeField]
	private UILabel m_multipleLevelPrice;
	[SerializeField]
	private UILabel m_maxLevelCount;
	[SerializeField]
	private UILabel m_maxLevelPrice;
	[SerializeField]
	private UILabel m_lblFromToLevel;
	[SerializeField]
	private UILabel m_lblTitle;
	
	[SerializeField]
	private GameObject m_callInLevelBracket;
	
	/// <summary>
	/// These four references are filled together by SetLevelUpPromotions and reset together by
	/// Clear.
	/// </summary>
	private PlayerHero m_targetPlayerHero;
	private LevelUp m_singleLevelPromotion;
	private LevelUpBundle m_multipleLevelPromotion;
	private MaximizeLevel m_maxLevelPromotion;
	
	protected PurchaseModalController m_controller
	{
		get
		{
			return base.m_controller as PurchaseModalController;
		}
	}
	
	public void SetLevelUpPromotions(PlayerHero p_targetPlayerHero, LevelUp p_singleLevelPromotion, LevelUpBundle p_multipleLevelPromotion, MaximizeLevel p_maxLevelPromotion)
	{
		Clear();
		
		m_targetPlayerHero = p_targetPlayerHero;
		m_singleLevelPromotion = p_singleLevelPromotion;
		m_multipleLevelPromotion = p_multipleLevelPromotion;
		m_maxLevelPromotion = p_maxLevelPromotion;
		
		m_singleLevelCount.text = "+1";
		
		// The price option is indexed by the hero's current level minus one, so a hero at level 5
		// is priced at index 4. "N0" adds group separators, so 1500 shows as "1,500" in an English
		// culture.
		int singleLevelPrice = GameItemUtils.GetPriceModel(m_singleLevelPromotion).GetPermanentPurchaseOption().GetPriceForCurrency(com.branevia.platform.InGameCurrency.Platinum, m_targetPlayerHero.Level-1);
		m_singleLevelPrice.text = singleLevelPrice.ToString("N0");
		
		// Shows the next step only; a hero at level 5 shows "5" to "6".
		m_lblFromToLevel.text = string.Format(NGUILocalization.Localize("level_x_to_level_y"), p_targetPlayerHero.Level.ToString(), (p_targetPlayerHero.Level + 1).ToString());
		// The hero's unique identifier, lower-cased, is the localization key for its name. The
		// hero's base item must be a Hero, because the cast otherwise yields null and the access
		// throws.
		m_lblTitle.text = string.Format(NGUILocalization.Localize("level_up_your_x"), NGUILocalization.Localize(((p_targetPlayerHero.BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower()))) .ToUpper();
	}
	
	public void PurchaseSingleLevel()
	{
		if(m_targetPlayerHero == null || m_singleLevelPromotion == null)
		{
			return;
		}
		
		m_controller.PurchaseLevelUp(m_targetPlayerHero, m_singleLevelPromotion, com.branevia.platform.InGameCurrency.Platinum);
	}
	
	public void PurchaseMultipleLevel()
	{
		if(m_targetPlayerHero == null || m_multipleLevelPromotion == null)
		{
			return;
		}
		
		m_controller.PurchaseLevelUp(m_targetPlayerHero, m_multipleLevelPromotion, com.branevia.platform.InGameCurrency.Platinum);
	}
	
	public void PurchaseMaxLevel()
	{
		if(m_targetPlayerHero == null || m_maxLevelPromotion == null)
		{
			return;
		}
		
		m_controller.PurchaseLevelUp(m_targetPlayerHero, m_maxLevelPromotion, com.branevia.platform.InGameCurrency.Platinum);
	}
	
	public void Cancel()
	{
	}
	
	public void CallLevelBracket()
	{
		// Triggers the assigned object's OnClick handler by message, so that object must have one.
		m_callInLevelBracket.SendMessage("OnClick");
	}
	
	public void CallOut()
	{
		Hide();
	}
	
	private void Clear()
	{
		m_targetPlayerHero = null;
		m_singleLevelPromotion = null;
		m_multipleLevelPromotion = null;
		m_maxLevelPromotion = null;
	}
}
