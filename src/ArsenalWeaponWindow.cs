using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.utils;
using UnityEngine;

/// <summary>
/// A weapon window of the arsenal (placed under the ArsenalScreenView). Enabled, it tells the view, which makes it
/// the current window; disabled while current, it tells the view it closed. Enabling lists the weapons the view
/// gives for CurrentTab as copies of the button template in the grid: all locked in the preview window (isPreview:
/// a hero not owned yet); otherwise each with its equip button, or its equipped mark when it is the loadout's
/// weapon for the tab, and its rental countdown. The loadout's weapon (else the first) is selected. Selecting a
/// weapon (its button) shows its details in the view's description: buy-class in the preview, available for a
/// weapon the player has, unavailable otherwise. A weapon's equip button equips it through the view; its buy
/// button, or the buy button of the description shown, asks the view to buy the selected weapon.
/// </summary>
public class ArsenalWeaponWindow : MonoBehaviour
{
	#region Types

	/// <summary>
	/// A weapon of the list: the game's weapon, the player's copy (null when the player has none), and what buying
	/// it needs (the hero level, and whether the level and the lower tiers allow it).
	/// </summary>
	public class WeaponItem
	{
		public Weapon weapon;
		public PlayerWeapon pWeapon;
		public int requiredLevel;
		public bool AvailableForLevel;
		public bool AvailableForCreditPurchase;
	}

	#endregion

	#region Fields

	/// <summary>Scene data: the preview window (weapons of a hero not owned yet).</summary>
	public bool isPreview;

	[SerializeField]
	private ArsenalWeaponButton m_buttonTemplate;
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private UILabel m_lblCreditPrice;
	[SerializeField]
	private UILabel m_lblPlatinumPrice;

	private WeaponType m_currentTab;
	private PlayerLoadout m_loadout;
	private WeaponItem m_currentItem;
	private readonly List<ArsenalWeaponButton> m_buttons = new List<ArsenalWeaponButton>();

	#endregion

	#region View

	/// <summary>The weapon type listed.</summary>
	public WeaponType CurrentTab
	{
		get { return m_currentTab; }
		set { m_currentTab = value; }
	}

	private ArsenalScreenView View
	{
		get { return NGUITools.FindInParents<ArsenalScreenView>(gameObject); }
	}

	private void OnEnable()
	{
		ArsenalScreenView l_view = View;
		l_view.AvailableDescription.BuyButton.OnClickEvent += HandleBuyClick;
		l_view.UnavailableDescription.BuyButton.OnClickEvent += HandleBuyClick;
		l_view.OnViewEnabled(this);
	}

	private void OnDisable()
	{
		ArsenalScreenView l_view = View;
		l_view.AvailableDescription.BuyButton.OnClickEvent -= HandleBuyClick;
		l_view.UnavailableDescription.BuyButton.OnClickEvent -= HandleBuyClick;
		if (l_view.CurrentWindow == this)
		{
			l_view.OnViewDisabled();
		}
	}

	/// <summary>Shows the class's credit price (preview window).</summary>
	public void SetCreditPrice(int p_price)
	{
		m_lblCreditPrice.text = p_price.ToString("N0");
	}

	/// <summary>Shows the class's platinum price (preview window).</summary>
	public void SetPlatinumPrice(int p_price)
	{
		m_lblPlatinumPrice.text = p_price.ToString("N0");
	}

	/// <summary>Takes the loadout whose weapons are marked equipped.</summary>
	public void SetLocalLoadout(PlayerLoadout p_loadout)
	{
		m_loadout = p_loadout;
		foreach (ArsenalWeaponButton l_button in m_buttons)
		{
			ShowEquipped(l_button);
		}
	}

	/// <summary>The weapon selected (null before any is listed).</summary>
	public WeaponItem GetCurrentWeaponItem()
	{
		return m_currentItem;
	}

	/// <summary>The purchase was cancelled: shows the selected weapon's details again.</summary>
	public void OnBuyButtonCancel()
	{
		if (m_currentItem != null)
		{
			Select(m_currentItem);
		}
	}

	#endregion

	#region List

	/// <summary>Lists the weapons of CurrentTab again and selects the loadout's one (else the first).</summary>
	public void Enabling()
	{
		foreach (ArsenalWeaponButton l_old in m_buttons)
		{
			Destroy(l_old.gameObject);
		}
		m_buttons.Clear();
		m_currentItem = null;

		List<WeaponItem> l_items = View.GetWeaponList(m_currentTab);
		if (l_items == null)
		{
			return;
		}
		WeaponItem l_selected = null;
		foreach (WeaponItem l_item in l_items)
		{
			ArsenalWeaponButton l_button = (ArsenalWeaponButton)Instantiate(m_buttonTemplate);
			l_button.transform.parent = m_grid.transform;
			l_button.transform.localScale = m_buttonTemplate.transform.localScale;
			l_button.gameObject.SetActive(true);
			l_button.weapon = l_item;
			l_button.SetSprite(l_item.weapon.ItemModel, l_item.weapon.SkinName);
			l_button.SetBackground(l_item.weapon.Quality);
			l_button.isLocked = isPreview || l_item.pWeapon == null;
			ShowEquipped(l_button);
			if (!l_button.isLocked && PlayerItemUtils.IsItemRented(l_item.pWeapon))
			{
				l_button.SetTimer(SecondsLeft(l_item.pWeapon));
			}

			WeaponItem l_clicked = l_item;
			l_button.Button.OnClickEvent += p_button => Select(l_clicked);
			if (l_button.EquipButton != null)
			{
				l_button.EquipButton.OnClickEvent += p_button => View.OnWeaponEquip(l_clicked.pWeapon);
			}
			if (l_button.BuyButton != null)
			{
				l_button.BuyButton.OnClickEvent += p_button => View.OnWeaponBuyClick(l_clicked);
			}
			m_buttons.Add(l_button);

			if (l_selected == null || IsEquipped(l_item))
			{
				l_selected = l_item;
			}
		}
		m_grid.repositionNow = true;
		if (l_selected != null)
		{
			Select(l_selected);
		}
	}

	private bool IsEquipped(WeaponItem p_item)
	{
		if (m_loadout == null || p_item.pWeapon == null)
		{
			return false;
		}
		string l_slotId = null;
		switch (m_currentTab)
		{
			case WeaponType.PrimaryWeapon:
				l_slotId = m_loadout.PrimaryWeaponId;
				break;
			case WeaponType.SecondaryWeapon:
				l_slotId = m_loadout.SecondaryWeaponId;
				break;
			case WeaponType.MeleeWeapon:
				l_slotId = m_loadout.MeleeWeaponId;
				break;
			case WeaponType.Explosive:
				l_slotId = m_loadout.ExplosiveId;
				break;
		}
		return p_item.pWeapon.ItemId == l_slotId;
	}

	/// <summary>Shows the button's equipped mark, or its equip button, for a weapon the player has.</summary>
	private void ShowEquipped(ArsenalWeaponButton p_button)
	{
		if (p_button.isLocked)
		{
			return;
		}
		bool l_equipped = IsEquipped(p_button.weapon);
		if (p_button.goEquipped != null)
		{
			p_button.goEquipped.SetActive(l_equipped);
		}
		if (p_button.EquippedButton != null)
		{
			p_button.EquippedButton.gameObject.SetActive(l_equipped);
		}
		if (p_button.EquipButton != null)
		{
			p_button.EquipButton.gameObject.SetActive(!l_equipped);
		}
	}

	private static long SecondsLeft(PlayerWeapon p_weapon)
	{
		return (p_weapon.ExpireDate - NetworkManager.networkManager.clock.ServerTime) / TimeUtils.ONE_SECOND_MILLISECONDS;
	}

	#endregion

	#region Details

	private void Select(WeaponItem p_item)
	{
		m_currentItem = p_item;
		ArsenalScreenView l_view = View;
		ArsenalWeaponDescription l_shown = isPreview ? l_view.BuyClassDescription
			: (p_item.pWeapon != null ? l_view.AvailableDescription : l_view.UnavailableDescription);
		foreach (ArsenalWeaponDescription l_description in new ArsenalWeaponDescription[] { l_view.AvailableDescription, l_view.UnavailableDescription, l_view.BuyClassDescription })
		{
			l_description.gameObject.SetActive(l_description == l_shown);
		}

		Weapon l_weapon = p_item.weapon;
		l_shown.SetWeaponName("item_" + l_weapon.ItemName + "_name");
		l_shown.SetWeaponDescription("item_" + l_weapon.ItemName + "_description");
		l_shown.SetQuality(l_weapon.Quality);
		l_shown.SetPower(l_weapon.Power);
		l_shown.SetAccuracy(l_weapon.Accuracy);
		l_shown.SetFireRate(l_weapon.FireRate);
		l_shown.SetMobility(l_weapon.Mobility);
		l_shown.SetReload(l_weapon.ReloadSpeed);
		l_shown.SetClipAmmo(l_weapon.ClipAmmo);
		l_shown.SetMaxAmmo(l_weapon.MaxAmmo);
		l_shown.SetRange(l_weapon.Range);
		l_shown.ClearAttachments();
		if (l_weapon.Attachments != null)
		{
			for (int i = 0; i < l_weapon.Attachments.Count; i++)
			{
				l_shown.SetAttachment(i, "attachment_" + l_weapon.Attachments[i].ToString().ToLower());
			}
		}
		if (p_item.pWeapon != null)
		{
			bool l_rented = PlayerItemUtils.IsItemRented(p_item.pWeapon);
			l_shown.SetPurchased(!l_rented);
			if (l_rented)
			{
				l_shown.SetTimer(SecondsLeft(p_item.pWeapon));
			}
		}
	}

	private void HandleBuyClick(UIButtonColorMultiTarget p_button)
	{
		if (m_currentItem != null)
		{
			View.OnWeaponBuyClick(m_currentItem);
		}
	}

	#endregion
}
