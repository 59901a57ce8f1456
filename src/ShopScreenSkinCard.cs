/*
 * Fills one shop card for a hero skin with its prices, title, time left, a sprite named after the
 * skin and the localized hero class. The info button hands the stored skin to the owning skin
 * component.
 */
using Branevia.Ballistic.Presentation.Adapter;
using UnityEngine;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.lockbox;

public class ShopScreenSkinCard : ShopScreenCard {
	#region Serialized Objects
	[SerializeField]
	private UILabel m_class;
	#endregion

	private IHeroSkinAdapter m_skin;

	public ShopScreenSkinCard() {
	}

	public override void SetGameItem(IItemAdapter p_adapter) {
		m_gameItem = p_adapter;

		SetPlatinumPrice(p_adapter.GetCheapestPrice(InGameCurrency.Platinum));
		SetCreditPrice(p_adapter.GetCheapestPrice(InGameCurrency.Credits));
		SetTitle(NGUILocalization.Localize("item_" + p_adapter.GetName() + "_name"));
		SetTimeLeft(p_adapter.GetTimeLeftToExpire());

		if (p_adapter is IHeroSkinAdapter) {
			m_skin = p_adapter as IHeroSkinAdapter;

			SetSprite(string.Format("skin_{0}_shop", m_skin.GetName()));
			SetClass(NGUILocalization.Localize("item_" + m_skin.GetHero().ToString().ToLower() + "_name"));
		}
		else {
			// A non-skin adapter still gets prices and title. It leaves m_skin at its previous
			// value, and the info button then sends that value.
			Debug.LogError("ShopScreenSkinCard::SetGameItem GameItem is not a skin.");
		}
	}

	protected override void OnInfoButtonClick() {
		(m_gameItemHandler as ShopScreenSkinComponent).OnInfoButtonClick(m_skin);
	}

	#region Helpers
	private void SetClass(string p_string) {
		if (m_class != null) {
			m_class.text = p_string.ToUpper();
		}
	}
	#endregion
}
