// Test helpers of the purchase-side jobs: lookups of what the scene's purchase screens show, and the game server data they need.
using System;
using System.Collections.Generic;
using System.Linq;
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;

/// <summary>
/// Lookups of what the purchase-side screens (as Scenes builds them) show: the purchase modal's price rows, their
/// prices and their buttons. Also the game server data those screens need (wallet, subscription, up-sell, featured
/// items, banners), set before BootSession.BootToHome.
/// </summary>
internal static class PurchaseScreens
{
	#region Scene lookups
	/// <summary>The price rows the purchase modal shows, in order.</summary>
	public static List<UnifiedPurchaseListComponent> Rows(UnifiedPurchaseModal p_modal)
	{
		List<UnifiedPurchaseListComponent> l_rows = new List<UnifiedPurchaseListComponent>();
		foreach (Transform l_child in Field<UIGrid>(p_modal, "m_grid").transform)
		{
			if (l_child.gameObject.activeSelf)
			{
				l_rows.Add(l_child.GetComponent<UnifiedPurchaseListComponent>());
			}
		}
		return l_rows;
	}

	/// <summary>A row's price as it shows (the platinum or the credit price).</summary>
	public static string Price(UnifiedPurchaseListComponent p_row)
	{
		bool l_platinum = p_row.transform.Find("m_bpPriceHolder").gameObject.activeSelf;
		return (l_platinum ? "bp " : "credits ") + Field<UILabel>(p_row, l_platinum ? "m_bpPriceLabel" : "m_creditPriceLabel").text;
	}

	/// <summary>Clicks the row's button (the row is locked when the button is hidden).</summary>
	public static void Click(UnifiedPurchaseListComponent p_row)
	{
		Player.Click(p_row, "m_genericButton");
	}
	#endregion

	#region Game server data
	/// <summary>A new player starts with p_credits credits and p_platinum platinum.</summary>
	public static void Wallet(EsGameServer p_server, long p_credits, long p_platinum)
	{
		long[] l_amounts = p_server.NewPlayerProfile.getLongArray("u");
		l_amounts[0] = p_credits;
		l_amounts[1] = p_platinum;
		p_server.NewPlayerProfile.setLongArray("u", l_amounts);
	}

	/// <summary>The game server's setting of that type (settings' "a").</summary>
	public static EsObject Setting(EsGameServer p_server, byte p_type)
	{
		return p_server.Settings.Find(p_setting => p_setting.getByte("a") == p_type);
	}

	/// <summary>
	/// On the shop, the player picks the weapons tab and the quality filter's arrow up to Elite (from the lowest), then the
	/// buy button of the one card shown, the elite rifle's.
	/// </summary>
	public static void BuyEliteRifle(ShopScreenView p_shop)
	{
		Player.Click(p_shop, "tabs/weapons_tab");
		for (int i = 0; i <= (int)ItemQuality.Elite; i++)
		{
			Player.Click(p_shop, "weapons/quality_filter/m_rightButton");
		}
		Player.Click(p_shop.transform.Find("weapons/m_grid").Cast<Transform>().Single(p_card => p_card.gameObject.activeInHierarchy), "buy");
	}

	/// <summary>The tournament of the event settings (event info, type 14).</summary>
	public static EsObject Tournament(EsGameServer p_server)
	{
		return Setting(p_server, (byte)SettingType.EventInfo).getEsObjectArray("b")[0];
	}

	/// <summary>The server's time now (ms since 1970).</summary>
	public static long Now()
	{
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
	}

	/// <summary>A price model of one permanent price in one currency, added to the price model setting.</summary>
	private static void AddPriceModel(EsGameServer p_server, int p_id, InGameCurrency p_currency, int p_price)
	{
		EsObject l_models = Setting(p_server, (byte)SettingType.PriceModelV2);
		l_models.setIntegerArray("b", new List<int>(l_models.getIntegerArray("b")) { p_id << 16 | 1 << 8 }.ToArray());
		l_models.setIntegerArray("c", new List<int>(l_models.getIntegerArray("c")) { 1 << 16 | 1 }.ToArray());
		l_models.setShortArray("d", new List<short>(l_models.getShortArray("d", null)) { (short)((int)p_currency << 8 | 1) }.ToArray());
		l_models.setIntegerArray("e", new List<int>(l_models.getIntegerArray("e")) { p_price }.ToArray());
	}

	/// <summary>A bundle-like item (5 bundle, 33 purchase list) of the items.</summary>
	private static EsObject Bundle(byte p_type, string p_id, params string[] p_items)
	{
		EsObject l_item = CatalogItem(p_type, p_id);
		l_item.setStringArray("n", p_items);
		return l_item;
	}

	private static EsObject CatalogItem(byte p_type, string p_id)
	{
		EsObject l_item = new EsObject();
		l_item.setByte("a", p_type);
		l_item.setString("b", p_id);
		l_item.setString("c", p_id);
		l_item.setString("d", p_id);
		l_item.setBoolean("f", true);
		return l_item;
	}

	/// <summary>Heroes level up to 30 (the hero XP curve: 1000 XP a level).</summary>
	public static void ThirtyLevels(EsGameServer p_server)
	{
		int[] l_curve = new int[30];
		for (int i = 1; i < l_curve.Length; i++)
		{
			l_curve[i] = 1000;
		}
		Setting(p_server, (byte)SettingType.HeroXPCurve).setIntegerArray("b", l_curve);
	}

	/// <summary>
	/// The player's subscription as the profile holds it ("o"): the month's subscription, which ran out yesterday.
	/// </summary>
	public static void ExpiredSubscription(EsGameServer p_server)
	{
		EsObject l_subscription = new EsObject();
		l_subscription.setLong("a", Now() - 86400000L);
		l_subscription.setBoolean("b", false);
		l_subscription.setBoolean("c", false);
		l_subscription.setByte("d", 2);
		l_subscription.setString("e", "subscription_month");
		l_subscription.setBoolean("f", false);
		p_server.NewPlayerProfile.setEsObject("o", l_subscription);
	}

	/// <summary>
	/// The hero up-sell offered when a trial ends: the "hero_up_sell" bundle of the marksman and the tank for 450
	/// platinum (price model 22), the player having both heroes to try (not owned).
	/// </summary>
	public static void HeroUpSell(EsGameServer p_server)
	{
		AddPriceModel(p_server, 22, InGameCurrency.Platinum, 450);
		EsObject l_bundle = Bundle(5, "hero_up_sell", "marksman", "tank");
		l_bundle.setInteger("e", 22 << 16);
		p_server.GameItems.Add(l_bundle);
		foreach (string l_hero in new[] { "marksman", "tank" })
		{
			EsObject l_item = new EsObject();
			l_item.setByte("a", (byte)PlayerItemType.PlayerHero);
			l_item.setString("b", "trial-" + l_hero);
			l_item.setString("e", l_hero);
			l_item.setBoolean("f", false);
			l_item.setBoolean("g", false);
			l_item.setInteger("j", 1);
			l_item.setInteger("k", 0);
			l_item.setInteger("l", 0);
			l_item.setInteger("m", 1);
			l_item.setString("n", "skin-1");
			p_server.NewPlayerItems.Add(l_item);
		}
	}

	/// <summary>The catalog items of those ids are featured on the home screen (their UI state: bit FeatureOnHomeScreen).</summary>
	public static void FeaturedOnHomeScreen(EsGameServer p_server, params string[] p_ids)
	{
		foreach (string l_id in p_ids)
		{
			GameItem(p_server, l_id).setIntegerArray("h", new[] { 1 << (int)com.branevia.ballistic.model.item.game.UIState.FeatureOnHomeScreen });
		}
	}

	/// <summary>The banner settings name the game's loading banner image for the home screen's top (location 3).</summary>
	public static void HomeScreenBanner(EsGameServer p_server)
	{
		EsObject l_banners = Setting(p_server, (byte)SettingType.BannerSetting);
		l_banners.setByteArray("b", new byte[] { (byte)com.branevia.ballistic.model.settings.marketing.BannerLocation.HomeScreenTopBanner });
		l_banners.setStringArray("c", new[] { "game_loading.jpg" });
	}

	/// <summary>The catalog item of that id as the game server sends it.</summary>
	public static EsObject GameItem(EsGameServer p_server, string p_id)
	{
		return p_server.GameItems.Find(p_item => p_item.getString("c") == p_id);
	}
	#endregion

	#region Scene data
	/// <summary>The component of the object at the path under the UI root.</summary>
	public static T View<T>(string p_path) where T : Component
	{
		return BallisticScreenController.Root.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The component on the object the scene holds in a serialized field (named after the field).</summary>
	public static T Field<T>(Component p_owner, string p_field) where T : Component
	{
		return p_owner.transform.Find(p_field).GetComponent<T>();
	}
	#endregion
}
