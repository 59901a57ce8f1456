/*
 * Runs the skin tab of the shop, switching between a skin list and a detail panel. A card's info
 * click stores the skin, fills the detail labels and prices, and asks the view to load it. The buy
 * click later sends that stored skin to the view. Disabling the component or showing the empty
 * labels hides the details again.
 */
using Branevia.Ballistic.Presentation.Adapter;
using UnityEngine;
using System.Collections.Generic;

public class ShopScreenSkinComponent : ShopScreenComponent {
	#region Serialized Objects
	[SerializeField]
	private GameObject m_goSkinDetails;
	[SerializeField]
	private GameObject m_goSkinList;
	[SerializeField]
	private UILabel m_title;
	[SerializeField]
	private UILabel m_class;
	[SerializeField]
	private GameObject m_goPlat;
	[SerializeField]
	private GameObject m_goCredits;
	[SerializeField]
	private GameObject m_goPlatOnly;
	[SerializeField]
	private List<UILabel> m_platinums;
	[SerializeField]
	private List<UILabel> m_credits;
	[SerializeField]
	private GameObject m_detailCancelButton;
	#endregion

	private IItemAdapter m_skin;

	public void OnInfoButtonClick(IHeroSkinAdapter p_skin) {
		m_skin = p_skin;
		SetSkin(p_skin);
		m_view.LoadSkin(p_skin);
	}

	public override void OnDisable() {
		base.OnDisable();
		m_goSkinDetails.SetActive(false);
		m_goSkinList.SetActive(true);
	}

	public override void EnableEmptyLabels(bool p_value) {
		base.EnableEmptyLabels(p_value);

		m_goSkinDetails.SetActive(false);
	}

	public override bool BackButtonClick() {
		// While the detail cancel button is showing, back acts as a click on it and reports the
		// press as handled.
		if (m_detailCancelButton.activeInHierarchy) {
			m_detailCancelButton.SendMessage("OnClick");
			return true;
		}
		else {
			return base.BackButtonClick();
		}
	}

	public void SetSkin(IHeroSkinAdapter p_skin) {
		m_title.text = NGUILocalization.Localize("item_" + p_skin.GetName() + "_name").ToUpper();
		m_class.text = NGUILocalization.Localize("item_" + p_skin.GetHero().ToString().ToLower() + "_name").ToUpper();

		int plat = p_skin.GetCheapestPrice(com.branevia.platform.InGameCurrency.Platinum);
		int credit = p_skin.GetCheapestPrice(com.branevia.platform.InGameCurrency.Credits);

		SetPrice(m_platinums, plat);
		SetPrice(m_credits, credit);

		m_goPlat.SetActive(plat > 0);
		m_goCredits.SetActive(credit > 0);

		// With no credit price and a platinum-only group assigned, that group replaces the normal
		// platinum group. For example, platinum 500 and credits 0 shows only the platinum-only
		// group.
		if (credit <= 0 && m_goPlatOnly != null) {
			m_goPlat.SetActive(false);
			m_goPlatOnly.SetActive(true);
		}
		else if (m_goPlatOnly != null) {
			m_goPlatOnly.SetActive(false);
		}
	}

	private void SetPrice(List<UILabel> p_labels, int p_price) {
		for (int i = 0; i < p_labels.Count; i++) {
			// N0 formats with the current culture's group separators and no decimals.
			p_labels[i].text = p_price.ToString("N0");
		}
	}

	private void OnBuyClick() {
		m_view.OnBuyButtonClick(m_skin);
	}
}
