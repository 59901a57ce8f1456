/*
 * Fills one weapon shop card from an item adapter: prices, title, expiry, quality colors and
 * background, lockbox markers, tier stars, a buy/rent caption, a small icon texture and the
 * classes allowed to use it. Objects listed for a locked tier are hidden or shown from the shop's
 * gate state, but only when the application instance is valid; otherwise they keep their last
 * state. A non-weapon adapter gets only the shared price, title and time fields.
 */
using Branevia.Ballistic.Presentation.Adapter;
using UnityEngine;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game;
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;
using Branevia.Ballistic.Presentation.View.Component;
using Branevia.Ballistic.Utils.Localization;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.lockbox;

public class ShopScreenWeaponCard : ShopScreenCard  {
	#region Serialized Objects
	[SerializeField]
	private DynamicIconComponent m_dynamicComponent;
	[SerializeField]
	private UILabel m_class;
	[SerializeField]
	private UISprite m_background;
	[SerializeField]
	private UILabel m_lblLockbox;
	[SerializeField]
	private UILabel m_lblBuyOrRent;
	[SerializeField]
	private UITexture m_lockboxBg;
	[SerializeField]
	private TierStarComponent m_stars;
	[SerializeField]
	private GameObject[] m_stuffToHideWhenTierLocked;
	#endregion

	public ShopScreenWeaponCard() { }

	public override void SetGameItem(IItemAdapter p_gameItem) {
		m_gameItem = p_gameItem;

		SetPlatinumPrice(m_gameItem.GetCheapestPrice(InGameCurrency.Platinum));
		SetCreditPrice(m_gameItem.GetCheapestPrice(InGameCurrency.Credits));
		SetTitle(NGUILocalization.Localize("item_" + m_gameItem.GetName() + "_name"));
		SetTimeLeft(p_gameItem.GetTimeLeftToExpire());

		if (p_gameItem is IWeaponAdapter) {
			IWeaponAdapter adapter = p_gameItem as IWeaponAdapter;
			SetQuality(adapter.GetItemQuality());
			SetLockbox(adapter.IsLockbox(), p_gameItem.GetGameItem());

			if (m_stars != null) {
				m_stars.SetQuality(p_gameItem.GetItemQuality());
			}

			if (QCApplication.IsValidInstance) {
				if (QCApplication.Instance.UI.Shop.IsGateLocked(p_gameItem.GetItemQuality())) {
					for (int i = 0; i < m_stuffToHideWhenTierLocked.Length; i++) {
						m_stuffToHideWhenTierLocked[i].SetActive(false);
					}
				}
				else {
					for (int i = 0; i < m_stuffToHideWhenTierLocked.Length; i++) {
						m_stuffToHideWhenTierLocked[i].SetActive(true);
					}
				}
			}

			// BUY OR RENT
			if (m_lblBuyOrRent != null) {
				// Lockbox weapons hide the caption and leave its text unchanged.
				m_lblBuyOrRent.gameObject.SetActive(!adapter.IsLockbox());

				if (!adapter.IsLockbox()) {
					string buyOrRent = string.Empty;

					if (adapter.HasValidBuyPrice() && adapter.HasValidRentPrice()) {
						buyOrRent = string.Format("{0}/{1}", NGUILocalization.Localize("buy"), NGUILocalization.Localize("rent"));
					}
					else if (adapter.HasValidRentPrice()) {
						buyOrRent = NGUILocalization.Localize("rent");
					}
					else {
						// Buy is also the caption when neither price is valid.
						buyOrRent = NGUILocalization.Localize("buy");
					}

					m_lblBuyOrRent.text = buyOrRent;
				}
			}

			// The icon path is built from model and skin; for example, model m and skin s load
			// weapon_icons_small/weapon_icon_m_s.
			m_dynamicComponent.SetTexture("weapon_icons_small/weapon_icon_" + adapter.GetModel() + "_" + adapter.GetSkin());

			if (adapter.IsAvailableForAllHeroes()) {
				SetClass(NGUILocalization.Localize("all_classes"));
			}
			else {
				SetClass(LocalizationFacade.GetLocalizedHeroListForWeapon(p_gameItem.GetGameItem() as Weapon, false));
			}
		}
		else {
			Debug.LogError("ShopScreenWeaponCard::SetGameItem GameItem is not a weapon.");
		}
	}

	#region Helpers
	private void SetClass(string p_string) {
		if (m_class) {
			m_class.text = p_string.ToUpper();
		}
	}

	private void SetQuality(ItemQuality p_quality) {
		// The background sprite name is shop_weapon_slot_ followed by the lower-cased quality
		// name.
		string spriteName = string.Format("shop_weapon_slot_{0}", p_quality.ToString().ToLower());

		// The title color follows the quality. The card still works without a title label.
		if (m_title != null) {
			m_title.color = ColorMapper.Instance.GetItemColor(p_quality).QualityColor;
		}

		m_background.spriteName = spriteName;
	}

	private void SetLockbox(bool p_value, GameItem p_gameItem) {
		if (m_lblLockbox) {
			m_lblLockbox.gameObject.SetActive(p_value);
		}

		if (m_lockboxBg) {
			m_lockboxBg.gameObject.SetActive(p_value);

			// The open lockbox icon replaces the texture only for lockbox game items. Other items
			// keep whatever texture the background already had.
			if (p_gameItem is LockboxGameItem) {
				m_lockboxBg.mainTexture = ColorMapper.Instance.GetLockboxIcon((p_gameItem as LockboxGameItem).Type).IconOpen;
			}
		}
	}
	#endregion
}
