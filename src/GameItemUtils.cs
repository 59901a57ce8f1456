/*
 * Static helpers that answer store questions about game items: whether a skin or weapon may be
 * bought given the player's hero levels, which price model, marketing tag or level gate an item
 * uses, and what a lockbox costs once the player's own currency counts toward it. Settings are
 * read from SettingsContainer on each call, and player state comes from PlayerItemUtils and the
 * user's wallet. Price lookups share one lazily created fallback model, so they return a model
 * even when the settings or the id are missing.
 */
using com.branevia.platform;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.settings.levelgate;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.ballistic.model.settings.marketing;
using com.branevia.ballistic.model.item.game.lockbox;
using UnityEngine;

public class GameItemUtils
{
	/// <summary>
	/// Fallback price model with id -1, created on the first miss and shared by GetPriceModel and
	/// GetPricemodelById.
	/// </summary>
	private static PriceModelV2 invalidPriceModel;
	
	public GameItemUtils ()
	{
	}	
	
	/// <summary>
	/// Uses the item's lowest level requirement as the level the owning hero must reach.
	/// </summary>
	public static bool CanBuySkin (HeroSkin p_skin)
	{
		return CanBuySkin (p_skin, p_skin.GetLowestLevelRequirement ());
	}
	
	public static bool CanBuyWeapon (Weapon p_weapon)
	{
		return CanBuyWeapon (p_weapon, p_weapon.GetLowestLevelRequirement ());
	}
	
	/// <summary>
	/// Requires the skin's hero to be owned and at least at the given level; unlike weapons, a
	/// requirement of 1 gets no shortcut here.
	/// </summary>
	public static bool CanBuySkin (HeroSkin p_skin, int p_levelRequirement)
	{
		return PlayerItemUtils.HasHero (p_skin.HeroUniqueIdentifier) && 
			PlayerItemUtils.HasHeroAtLevel (p_skin.HeroUniqueIdentifier, p_levelRequirement);
	}
	
	public static bool CanBuyWeapon (Weapon p_weapon, int p_levelRequirement)
	{
		// A requirement of 1 or lower lets anyone buy, without checking for the hero at all.
		if (p_levelRequirement <= 1)
			return true;
		
		return PlayerItemUtils.HasHero (p_weapon.GetHero ()) && 
			PlayerItemUtils.HasHeroAtLevel (p_weapon.GetHero (), p_levelRequirement);
	}
	
	public static com.branevia.ballistic.model.item.game.hero.Hero GetHero (HeroClass p_hero)
	{
		System.Collections.Generic.List<com.branevia.ballistic.model.item.game.hero.Hero> heroes = GameItemContainer.Instance.GetItemsOfType<com.branevia.ballistic.model.item.game.hero.Hero>();
		// Linear search over all hero game items; returns the first whose identifier matches, or
		// null when none does.
		for (int i = 0; i < heroes.Count; i++)
		{
			if (heroes[i].UniqueIdentifier == p_hero)
				return heroes[i];
		}
		
		return null;
	}
	
	public static PriceModelV2 GetPriceModel (GameItem gameItem)
	{
		PriceModelV2Settings priceModelSettings = SettingsContainer.Instance.GetSettings (SettingType.PriceModelV2) as PriceModelV2Settings;
		PriceModelV2 priceModel = null;
		if (priceModelSettings != null)
			priceModel = priceModelSettings.GetPriceModelById (gameItem.PriceModelId);
		
		// Missing settings and unknown ids both fall back to the shared model, so callers never
		// get null.
		if (priceModel == null)
		{
			if (invalidPriceModel == null)
				invalidPriceModel = new PriceModelV2 (-1, 0);
			
			priceModel = invalidPriceModel;
		}
		
		return priceModel;
	}
	
	public static long GetCheapestPurchaseOptionByPriceModelId (int priceModelId, InGameCurrency currency)
	{
		PriceModelV2 priceModel = GetPricemodelById (priceModelId);
		long price = -1;
		
		if (priceModel != null)
			price = priceModel.GetCheapestPurchaseOption (currency);
		
		return price;
	}
	
	public static PriceModelV2 GetPricemodelById (int pricemodelId)
	{
		PriceModelV2Settings priceModelSettings = SettingsContainer.Instance.GetSettings (SettingType.PriceModelV2) as PriceModelV2Settings;
		PriceModelV2 priceModel = null;
		if (priceModelSettings != null)
			priceModel = priceModelSettings.GetPriceModelById (pricemodelId);
		
		if (priceModel == null)
		{
			if (invalidPriceModel == null)
				invalidPriceModel = new PriceModelV2 (-1, 0);
			
			priceModel = invalidPriceModel;
		}
		
		return priceModel;
	}
	
	public static MarketingTag GetMarketingTag (GameItem gameItem)
	{
		// A negative tag id marks an item without a tag.
		if (gameItem == null || gameItem.MarketingTagId < 0)
			return null;
		
		MarketingTagSettings mktgSettings = SettingsContainer.Instance.GetSettings (SettingType.MarketingTag) as MarketingTagSettings;
		if (mktgSettings == null)
			return null;
		
		return mktgSettings.GetTagForId (gameItem.MarketingTagId);
	}
	
	public static bool HasEarlyUnlockDiscount (LockboxGameItem lbGameItem)
	{
		PriceModelV2 priceModel = GetPriceModel(lbGameItem);
		PurchaseOption poPermanent = priceModel.GetPermanentPurchaseOption ();
		
		int priceInCredit = poPermanent.GetPriceForCurrency(InGameCurrency.Credits);
		
		// No discount exists when the reduced price equals the full credit price, as when the
		// lockbox has no price in its own currency.
		if(priceInCredit == GetLockboxDiscountPrice(lbGameItem))
			return false;
		
		return true;
	}
	
	public static long GetLockboxDiscountPrice(LockboxGameItem lbGameItem)
	{
		PriceModelV2 priceModel = GetPriceModel(lbGameItem);
		PurchaseOption poPermanent = priceModel.GetPermanentPurchaseOption ();
		
		// Wallet balance in the lockbox's currency, truncated to int, counts toward its permanent
		// price.
		int swValue = (int)UserProfile.Instance.UserData.Wallet.GetCurrency(lbGameItem.CurrencyType);
		int priceInSw = poPermanent.GetPriceForCurrency(lbGameItem.CurrencyType);
		int priceInCredit = poPermanent.GetPriceForCurrency(InGameCurrency.Credits);
		
		// Enough balance unlocks the lockbox for free.
		if(swValue >= priceInSw && priceInSw > -1)
			return 0;
		
		if(priceInSw == -1)
			return priceInCredit;
		
		// The credit price scales by the unpaid share, rounded up and at least 1. Example: price
		// 100, balance 25 and credit price 40 give ceil(0.75 × 40) = 30.
		int discountedPrice = Mathf.Max(Mathf.CeilToInt((1.0f - ((float)swValue / priceInSw))*(float)priceInCredit), 1);
		// Any positive balance must lower the price: price 1000, balance 1 and credit price 10
		// give ceil(9.99) = 10, so 9 is returned instead.
		if(discountedPrice == priceInCredit && swValue > 0)
			return priceInCredit - 1;
		
		return discountedPrice;
	}	
	
	public static int GetRequiredLevelForItem(Weapon weapon)
	{
		LevelGateSettings levelGateSettings = SettingsContainer.Instance.GetSettings(SettingType.LevelGate) as LevelGateSettings;
		// With no level gate settings or no gate for the weapon, level 1 is required; otherwise
		// the gate's level for credits is used.
		if (levelGateSettings == null)
			return 1;
		
		LevelGate levelGate = levelGateSettings.GetLevelGateById(weapon.LevelGateId);
		if (levelGate == null)
			return 1;
		
		return levelGate.GetLevelGateForCurrency(InGameCurrency.Credits);
	}
}
