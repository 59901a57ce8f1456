using System.Collections.Generic;
using System.Reflection;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.platform;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop screen opened through its controller (ShopScreenController.OpenShop, as the menus open it) with the
/// game item catalog: the cards of the item list show the names localized from the shipped English file, the
/// prices and the pages; the store views (adapters) of the items under them.
/// </summary>
public class ShopScreenTests
{
	private const string ENGLISH = "en_US";
	private const int HERO_PRICE = 15000;
	private static readonly string[] HEROES = { "berserker", "grenadier", "marksman", "shadow", "tank", "vanguard", "wraith", "medic", "engineer" };

	#region Job

	[Fact]
	public void TheHeroShopListsTheCatalogHeroesWithLocalizedNamesPricesAndPages()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		ShowEnglish();
		SetPriceModels();
		GameItemContainer.Instance.ResetContainer();
		for (int i = 0; i < HEROES.Length; i++)
		{
			GameItemContainer.Instance.AddGameItem(ShopHero("ui-test-hero-" + i, HEROES[i]));
		}
		UIButtonMultiTarget tab;
		ShopScreenComponent heroes = PlaceShop(out tab);
		ShopScreenController shop = ComponentFactory<ShopScreenController>.Get(BallisticScreenController.Root.transform);
		Host.Step(15);

		shop.OpenShop(null, ShopType.Heroes);

		Assert.True(tab.IsToggleActive);
		Assert.Equal(new[] { "BERSERKER", "GRENADIER", "MARKSMAN", "SHADOW", "TANK", "VANGUARD" }, CardTexts(heroes, "m_title"));
		Assert.Equal(HERO_PRICE.ToString("N0"), CardTexts(heroes, "m_credits")[0]);
		Assert.Equal("9", Child<UILabel>(heroes, "m_lblNumberOfItems").text);
		Assert.Equal("1/2", Child<UILabel>(heroes, "m_lblPageNumber").text);

		UIButtonMultiTarget next = Child<UIButtonMultiTarget>(heroes, "m_nextButton");
		next.SendMessage("OnClick");

		Assert.Equal(new[] { "WRAITH", "MEDIC", "ENGINEER" }, CardTexts(heroes, "m_title"));
		Assert.Equal("2/2", Child<UILabel>(heroes, "m_lblPageNumber").text);
		Assert.False(next.isEnabled);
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

	#region Scene and catalog

	/// <summary>The English file loaded and shown, as LoadingController does at start.</summary>
	private static void ShowEnglish()
	{
		NGUILocalization.instance.LoadLanguageFromWWW(ENGLISH);
		Assert.True(Host.StepUntil(() => NGUILocalization.instance.IsLanguageLoadedFromWWW(ENGLISH), 5));
		NGUILocalization.instance.currentLanguage = ENGLISH;
	}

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

	private static Hero ShopHero(string p_id, string p_name)
	{
		Hero hero = new Hero();
		hero.ItemId = p_id;
		hero.ItemName = p_name;
		hero.PriceModelId = 1;
		hero.UIState = new Branevia.Utils.BigBitMask();
		hero.UIState.Set((int)UIState.DisplayOnHeroStore);
		return hero;
	}

	/// <summary>
	/// The shop as the menu scene holds it: its view under the UI root at the controller's path, the heroes panel
	/// registered for its tab, the tab a toggle of the shop's tab group whose click the view receives, and the
	/// panels' call-in/out animation triggers.
	/// </summary>
	private static ShopScreenComponent PlaceShop(out UIButtonMultiTarget p_tab)
	{
		Host.Place<UIRoot>("UI Root").gameObject.AddComponent<BallisticUIContainer>();
		ShopScreenView view = Host.Place<ShopScreenView>("UI Root/shop");
		ShopScreenComponent heroes = Host.Place<ShopScreenComponent>("UI Root/shop/heroes");
		p_tab = Host.Place<UIButtonMultiTarget>("UI Root/shop/tabs/heroes_tab");
		p_tab.isToggle = true;
		p_tab.toggleGroup = p_tab.transform.parent;
		UIButtonMessage message = p_tab.gameObject.AddComponent<UIButtonMessage>();
		message.target = view.gameObject;
		message.functionName = "HeroesClick";

		ShopScreenView.ShopComponent entry = new ShopScreenView.ShopComponent();
		entry.Type = ShopType.Heroes;
		entry.Component = heroes;
		entry.CallIn = Host.Place<UIButtonPlayAnimation>("UI Root/call_in_heroes").gameObject;
		entry.CallOut = Host.Place<UIButtonPlayAnimation>("UI Root/call_out_heroes").gameObject;
		entry.Button = p_tab;
		SetSceneField(view, "m_list", new List<ShopScreenView.ShopComponent> { entry });
		Child<GameObject>(heroes, "m_callInOut").AddComponent<UIButtonPlayAnimation>();
		return heroes;
	}

	/// <summary>The text of the named label of each card shown, in the grid's order.</summary>
	private static List<string> CardTexts(ShopScreenComponent p_panel, string p_label)
	{
		List<string> texts = new List<string>();
		foreach (Transform card in Child<UIGrid>(p_panel, "m_grid").transform)
		{
			if (card.gameObject.activeSelf)
			{
				texts.Add(card.Find(p_label).GetComponent<UILabel>().text);
			}
		}
		return texts;
	}

	/// <summary>The object the scene holds in a serialized field of the component (named after the field).</summary>
	private static T Child<T>(Component p_owner, string p_field) where T : Object
	{
		Transform child = p_owner.transform.Find(p_field);
		return typeof(T) == typeof(GameObject) ? (T)(Object)child.gameObject : (T)(Object)child.GetComponent(typeof(T));
	}

	/// <summary>Sets a serialized field as the scene data would.</summary>
	private static void SetSceneField(object p_owner, string p_field, object p_value)
	{
		p_owner.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_owner, p_value);
	}

	#endregion
}
