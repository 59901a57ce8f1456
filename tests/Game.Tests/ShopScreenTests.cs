// Tests of the shop: its heroes tab in the booted program, and the store views (adapters) of what it sells.
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop screen of the booted program (BootSession) opened from the home screen's store button with the game
/// server's catalog: the cards of the item list show the names localized from the shipped English file, the prices
/// and the pages; the store views (adapters) of the items under them.
/// </summary>
public class ShopScreenTests
{
	private const int HERO_PRICE = 15000;

	#region Job

	[Fact]
	public void TheHeroShopListsTheCatalogHeroesWithLocalizedNamesPricesAndPages()
	{
		using (BootSession l_session = new BootSession())
		{
			// Six more heroes for sale, on the marksman's model: with the marksman and the tank, eight the player lacks.
			EsObject l_marksman = PurchaseScreens.GameItem(l_session.Server, "marksman");
			foreach (HeroClass l_class in new[] { HeroClass.Berserker, HeroClass.Grenadier, HeroClass.Shadow, HeroClass.Wraith, HeroClass.Medic, HeroClass.Engineer })
			{
				EsObject l_hero = new EsObject();
				l_hero.addAll(l_marksman);
				string l_name = l_class.ToString().ToLower();
				l_hero.setString("b", l_name);
				l_hero.setString("c", l_name);
				l_hero.setString("d", l_name);
				l_hero.setInteger("n", (int)l_class);
				l_session.Server.GameItems.Add(l_hero);
			}
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				ShopScreenView l_shop = PurchaseScreens.View<ShopScreenView>(BallisticUI.ViewPath.ShopView);
				ShopScreenComponent l_heroes = PurchaseScreens.Field<ShopScreenComponent>(l_shop, "heroes");
				UIButtonMultiTarget l_tab = l_shop.transform.Find("tabs/heroes_tab").GetComponent<UIButtonMultiTarget>();

				Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "store_button");
				Player.Click(l_tab.transform);

				Assert.True(l_tab.IsToggleActive);
				Assert.Equal(new[] { "MARKSMAN", "TANK", "BERSERKER", "GRENADIER", "SHADOW", "WRAITH" }, CardTexts(l_heroes, "m_title"));
				Assert.Equal("2,000", CardTexts(l_heroes, "m_credits")[0]);
				Assert.Equal("8", PurchaseScreens.Field<UILabel>(l_heroes, "m_lblNumberOfItems").text);
				Assert.Equal("1/2", PurchaseScreens.Field<UILabel>(l_heroes, "m_lblPageNumber").text);

				UIButtonMultiTarget l_next = PurchaseScreens.Field<UIButtonMultiTarget>(l_heroes, "m_nextButton");
				Player.Click(l_next.transform);

				Assert.Equal(new[] { "MEDIC", "ENGINEER" }, CardTexts(l_heroes, "m_title"));
				Assert.Equal("2/2", PurchaseScreens.Field<UILabel>(l_heroes, "m_lblPageNumber").text);
				Assert.False(l_next.isEnabled);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Rules

	[Fact]
	public void StoreViewsShowTheItemAndPriceWhatIsSold()
	{
		Host.Reset();
		SetPriceModels();
		Weapon weapon = new Weapon();
		weapon.ItemId = "ui-test-weapon";
		weapon.ItemName = "ak";
		weapon.PriceModelId = 2;
		LockboxGameItem lockbox = new LockboxGameItem();
		lockbox.ItemId = "ui-test-lockbox";
		lockbox.PriceModelId = 1;

		IWeaponAdapter sold = Assert.IsAssignableFrom<IWeaponAdapter>(ItemAdapterFactory.Get(weapon));
		ILockboxWeaponAdapter won = new LockboxWeaponAdapter(lockbox, weapon);

		Assert.False(sold.IsLockbox());
		Assert.Equal(500, sold.GetCheapestPrice(InGameCurrency.Credits));
		Assert.True(sold.HasValidBuyPrice());
		Assert.True(sold.HasValidRentPrice());
		Assert.True(won.IsLockbox());
		Assert.Equal("ak", won.GetName());
		Assert.Same(weapon, won.GetGameItem());
		Assert.Same(lockbox, won.GetLockbox());
		Assert.Equal(HERO_PRICE, won.GetCheapestPrice(InGameCurrency.Credits));
		Assert.False(won.HasValidRentPrice());
		Assert.IsAssignableFrom<ILockboxAdapter>(ItemAdapterFactory.Get(lockbox));
		Assert.Equal(ItemType.Boost, ItemAdapterFactory.Get(new Boost()).GetItemType());
		Assert.Equal(ItemType.Unknown, ItemAdapterFactory.Get(new Hero()).GetItemType());
	}

	#endregion

	#region Price models and cards

	/// <summary>Price model 1: bought for good for HERO_PRICE credits. Price model 2: 300 platinum, or rented a day for 500 credits.</summary>
	private static void SetPriceModels()
	{
		PriceModelV2 permanent = new PriceModelV2(1, 0);
		permanent.AddPurchaseOption(new PurchaseOption(PeriodMode.Permanent, -1));
		permanent.PurchaseOptions[0].AddPaymentOption(InGameCurrency.Credits, HERO_PRICE);
		PriceModelV2 rentable = new PriceModelV2(2, 0);
		rentable.AddPurchaseOption(new PurchaseOption(PeriodMode.Permanent, -1));
		rentable.PurchaseOptions[0].AddPaymentOption(InGameCurrency.Platinum, 300);
		rentable.AddPurchaseOption(new PurchaseOption(PeriodMode.Day, 1));
		rentable.PurchaseOptions[1].AddPaymentOption(InGameCurrency.Credits, 500);
		PriceModelV2Settings settings = new PriceModelV2Settings();
		settings.AddPriceModel(permanent);
		settings.AddPriceModel(rentable);
		SettingsContainer.Instance.ResetContainer();
		SettingsContainer.Instance.AddSettings(settings);
	}

	/// <summary>The text of the named label of each card shown, in the grid's order.</summary>
	private static List<string> CardTexts(ShopScreenComponent p_panel, string p_label)
	{
		List<string> texts = new List<string>();
		foreach (Transform card in PurchaseScreens.Field<UIGrid>(p_panel, "m_grid").transform)
		{
			if (card.gameObject.activeSelf)
			{
				texts.Add(card.Find(p_label).GetComponent<UILabel>().text);
			}
		}
		return texts;
	}

	#endregion
}
