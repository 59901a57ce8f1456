/*
 * Shows the processing or confirmation view for a purchase. Each Set* method chooses which
 * continue button is visible, sets the title from a localization key and passes a sprite name and
 * an upper-cased localized item name to the single-purchase holder. Some setters also arm one-shot
 * flags. The continue handler later fires at most one follow-up per click, preferring the level-up
 * call over the weapon-expired call, and clears the flag it used.
 */
using UnityEngine;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.player;

public class BuyConfirmationModal : BallisticScreen
{
	[SerializeField]
	protected PurchaseModalComponentHolder m_singlePurchase;
	[SerializeField]
	protected PurchaseModalComponentHolder m_doublePurchase1;
	[SerializeField]
	protected PurchaseModalComponentHolder m_doublePurchase2;
	[SerializeField]
	private UILabel m_title;
	/// <summary>
	/// Localization key for the title of ordinary purchases; it is localized and upper-cased by
	/// SetTitle.
	/// </summary>
	[SerializeField]
	private string PurchaseProcessingKey;
	[SerializeField]
	private string FreeWeaponKey;
	[SerializeField]
	private string NicknameProcessingKey;
	[SerializeField]
	private GameObject m_btnContinueContainer;
	[SerializeField]
	private GameObject m_btnContinueEquipContainer;
	[SerializeField]
	private GameObject m_callInLevelUp;
	/// <summary>
	/// Set only by SetLevel and cleared by the continue handler once the level-up call has fired.
	/// </summary>
	private bool m_shouldCallLevelUp;
	[SerializeField]
	private GameObject m_callInWeaponExpired;
	/// <summary>
	/// SetWeapon, SetBoost, SetXPBoost and SetHeroUnlock overwrite this flag. The other setters
	/// leave it alone, so a value armed earlier survives them.
	/// </summary>
	private bool m_shouldCallWeaponExpired;

	protected PurchaseModalController m_controller
	{
		get
		{
			// Downcasts the base controller, so this is null when the screen's controller is of
			// another type.
			return base.m_controller as PurchaseModalController;
		}
	}

	public void SetNicknameProcessing()
	{
		SetEquipButtons(false);
		SetTitle(NicknameProcessingKey);
	}
	
	public void SetHero(Hero p_hero)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		// Heroes use their small sprite variant, which is the model name plus "_sml".
		m_singlePurchase.SetHero(p_hero.ItemModel +"_sml",NGUILocalization.Localize("item_" + p_hero.ItemName + "_name").ToUpper());
	}
	
	public void SetWeapon(Weapon p_weapon, bool p_shouldCallWeaponExpired = false, bool p_shouldShowEquipButton = true)
	{
		SetEquipButtons(p_shouldShowEquipButton);
		SetTitle(PurchaseProcessingKey);
		
		// The parameter defaults to false, so a plain SetWeapon(weapon) call disarms a flag left
		// over from an earlier setter.
		m_shouldCallWeaponExpired = p_shouldCallWeaponExpired;
		m_singlePurchase.SetWeapon(p_weapon.ItemModel, NGUILocalization.Localize("item_" + p_weapon.ItemName + "_name").ToUpper());
	}
	
	public void SetFreeWeapon(Weapon p_weapon)
	{
		SetEquipButtons(true);
		SetTitle(FreeWeaponKey);
		m_singlePurchase.SetWeapon(p_weapon.ItemModel, NGUILocalization.Localize("item_" + p_weapon.ItemName + "_name").ToUpper());
	}
	
	public void SetRespec(Respec p_respec)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		m_singlePurchase.SetRespec(p_respec.ItemModel, NGUILocalization.Localize("item_" + p_respec.ItemName + "_name").ToUpper());
	}
	
	public void SetSkill(HeroSkill p_skill)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		// Skills have no item model, so the skill's string form serves as both the sprite name and
		// the middle of the "skill_<name>_name" key.
		m_singlePurchase.SetSkill(p_skill.ToString(), NGUILocalization.Localize("skill_" + p_skill.ToString() + "_name").ToUpper() );
	}
	
	public void SetBoost(Boost p_boost, bool p_shouldCallWeaponExpired)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		m_shouldCallWeaponExpired = p_shouldCallWeaponExpired;
		// Boosts localize the model name directly rather than an "item_..._name" key, and use the
		// "_shop" sprite variant.
		m_singlePurchase.SetCreditBoost(p_boost.ItemModel + "_shop", NGUILocalization.Localize(p_boost.ItemModel).ToUpper());
	}
	
	public void SetSubscription(Subscription p_subscription)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		// The lower-cased subscription type is both the sprite key passed to the holder and the
		// localization key for the type name.
		string type = p_subscription.Type.ToString().ToLower();
		// Chooses the singular or plural pattern: a Duration of 1 uses "x_day", and a Duration of
		// 7 uses "x_days" formatted with "7".
		string duration = p_subscription.Duration == 1 ? string.Format(NGUILocalization.Localize("x_day"),p_subscription.Duration.ToString()) : string.Format(NGUILocalization.Localize("x_days"),p_subscription.Duration.ToString());
		string singles = string.Format(NGUILocalization.Localize("x_subscription"),NGUILocalization.Localize(type));
		m_singlePurchase.SetSubscription(type, duration, singles);
	}
	
 	public void SetXPBoost(XPBoost p_boost, bool p_shouldCallWeaponExpired)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		m_shouldCallWeaponExpired = p_shouldCallWeaponExpired;
		m_singlePurchase.SetXPBoost("xp_boost", NGUILocalization.Localize("xp_boost").ToUpper());
	}
	
	public void SetUpSell(string p_itemModel)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		m_singlePurchase.SetUpSell(p_itemModel);
	}
	
	public void SetLoadout(Loadout p_loadout)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		m_singlePurchase.SetLoadout(p_loadout.ToString(), NGUILocalization.Localize(p_loadout.ItemModel + "_name").ToUpper());
	}
	
	public void SetLevel(string p_levelPurchaseInformation)
	{
		SetEquipButtons(false);
		m_shouldCallLevelUp = true;
		SetTitle(PurchaseProcessingKey);
		m_singlePurchase.SetLevel(p_levelPurchaseInformation);
	}
	
	public void SetXPTransfer(int p_xpAmount)
	{
		// SetEquipButtons is not called here, so the continue buttons stay as the previous setter
		// left them.
		SetTitle(PurchaseProcessingKey);
		m_singlePurchase.SetXPTransfer(p_xpAmount);
	}
	
	public void SetHeroUnlock(string p_heroUnlockModel, bool p_shouldCallWeaponExpired)
	{
		SetEquipButtons(false);
		SetTitle(PurchaseProcessingKey);
		m_shouldCallWeaponExpired = p_shouldCallWeaponExpired;
		// The model is lower-cased before it is built into the key, so "HeroA" looks up
		// "item_herοa_name"-style keys in lower case.
		m_singlePurchase.SetHeroUnlock(p_heroUnlockModel, NGUILocalization.Localize("item_" + p_heroUnlockModel.ToLower() + "_name").ToUpper());
	}
	
	public void SetItems(GameItem p_item1, GameItem p_item2)
	{ 
	}
	
	public void EquipItem()
	{
		m_controller.EquipLastPurchase();
	}
	
	/// <summary>
	/// Exactly one of the two containers ends up active, unless one is unassigned; a null container
	/// is skipped.
	/// </summary>
	private void SetEquipButtons(bool p_displayEquip)
	{
		if(m_btnContinueContainer != null)
		{
			m_btnContinueContainer.SetActive(!p_displayEquip);	
		}
		if(m_btnContinueEquipContainer != null)
		{
			m_btnContinueEquipContainer.SetActive(p_displayEquip);	
		}
	}
	
	/// <summary>
	/// Protected so that subclasses can set titles from their own keys, which are localized and
	/// upper-cased the same way.
	/// </summary>
	protected void SetTitle(string p_key)
	{
		m_title.text = NGUILocalization.Localize(p_key).ToUpper();
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
	}
	
	/// <summary>
	/// Only one branch runs per click. If both flags are armed, the level-up call fires first and
	/// the weapon-expired call waits for the next continue click.
	/// </summary>
	private void HandleContinueButtonOnClick()
	{
		if(m_shouldCallLevelUp)
		{
			m_shouldCallLevelUp = false;
			m_callInLevelUp.SendMessage("OnClick");
		}
		else if(m_shouldCallWeaponExpired)
		{
			m_shouldCallWeaponExpired = false;
			m_callInWeaponExpired.SendMessage("OnClick");
			// Right after the expired-weapon trigger is clicked, the controller is asked to show
			// the expired items.
			m_controller.DisplayExpiredItems();
		}
	}
}
