/*
 * Builds a grid of buttons for hero skins or vanity items by cloning two hidden templates, and
 * keeps the buttons' selection and equip states consistent as the user clicks. PopulateView clears
 * the grid and sets preview mode; AddSkin and AddVanityItem then fill it. In preview mode, clicked
 * and equipped items show as Selected rather than WillEquip or Equipped. SelectedClick and
 * EquipClick dispatch on whether the button is a vanity button, inform the controller, and update
 * the other buttons' states. The Skins and Vanity tabs turn each other off and ask the controller
 * to refill the grid.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class SkinScreenView : BallisticScreen
{
	protected SkinScreenController m_controller { get { return base.m_controller as SkinScreenController; } }

	[SerializeField]
	private GameObject				m_goGetMoreSkins;
	[SerializeField]
	private UIGrid					m_grid;
	[SerializeField]
	private SkinScreenButton		m_reference;
	[SerializeField]
	private VanityItemSkinScreenButton	m_vanityReference;
	[SerializeField]
	private UIButtonMultiTarget		m_btnSkins;
	[SerializeField]
	private UIButtonMultiTarget		m_btnVanity;

	/// <summary>
	/// Holds every clone made by AddSkin and AddVanityItem; vanity buttons fit because their type
	/// is stored as SkinScreenButton. The click handlers walk this list to update the other
	/// buttons.
	/// </summary>
	private List<SkinScreenButton>	m_list;

	private bool					m_started;
	/// <summary>
	/// Set by PopulateView and read when items are added or clicked, so PopulateView must run
	/// before the Add calls.
	/// </summary>
	private bool					m_isPreview;

	protected override void Start()
	{
		if (m_started)
			return;

		base.Start();
		m_list = new List<SkinScreenButton>();
		// The templates stay inactive, so only their clones appear in the grid.
		m_reference.gameObject.SetActive(false);
		m_vanityReference.gameObject.SetActive(false);
		m_started = true;
	}

	public void PopulateView(bool p_isPreview)
	{
		if (!m_started)
			Start();
		// Old buttons are removed before the mode changes, so no button built for the other mode
		// remains.
		Clear();

		//fire the skins toggle button to make sure it gets activated
		m_btnSkins.SendMessage("ActiveToggle");

		m_isPreview = p_isPreview;
		// The "get more skins" object is hidden in preview mode.
		m_goGetMoreSkins.SetActive(!p_isPreview);
		m_grid.repositionNow = true;
	}

	public void AddSkin(HeroSkin p_item, bool p_isEquipped, long p_secondsToExpire)
	{
		SkinScreenButton m_skin = Instantiate(m_reference) as SkinScreenButton;
		// The prefix is the count before this add, so the third button is named "2_" followed by
		// the item model.
		m_skin.name = string.Format("{0}_{1}", m_list.Count, p_item.ItemModel);
		m_skin.SetView(this);
		m_skin.SetHeroSkin(p_item);
		m_skin.SetName(NGUILocalization.Localize("item_" + p_item.ItemName + "_name").ToUpper());
		m_skin.SetSprite(string.Format("skin_{0}_overview", p_item.ItemName));

		// A timer is set only for a positive number of seconds.
		if (p_secondsToExpire > 0)
		{
			m_skin.SetTimer(p_secondsToExpire);
		}
		// An equipped item starts as Equipped normally and as Selected in preview; every other
		// item starts as None.
		if (!m_isPreview)
			m_skin.SetState(p_isEquipped ? SkinScreenButton.SkinButtonState.Equipped : SkinScreenButton.SkinButtonState.None, false);
		else
			m_skin.SetState(p_isEquipped ? SkinScreenButton.SkinButtonState.Selected : SkinScreenButton.SkinButtonState.None, false);

		m_list.Add(m_skin);
		m_skin.gameObject.SetActive(true);
		SetTransform(m_skin.transform);
		if (m_skin.GetComponent<UIPanel>() != null)
		{
			Debug.LogError("SkinScreenView::AddSkin NGUI inserted UIPanel at the given gameObject: " + m_skin.name + ". This is wrong in many levels will generate memory leakage. Removing it.");
			Destroy(m_skin.GetComponent<UIPanel>());
		}
	}

	public void AddVanityItem(VanityItem p_item, bool p_isEquipped, long p_secondsToExpire)
	{
		// Same steps as AddSkin, using the vanity template; both kinds of button go into the same
		// m_list.
		VanityItemSkinScreenButton m_skin = Instantiate(m_vanityReference) as VanityItemSkinScreenButton;
		m_skin.name = string.Format("{0}_{1}", m_list.Count, p_item.ItemModel);
		m_skin.SetView(this);
		m_skin.SetVanityItem(p_item);
		m_skin.SetName(NGUILocalization.Localize("item_" + p_item.ItemName + "_name").ToUpper());
		m_skin.SetSprite(string.Format("skin_{0}_overview", p_item.ItemName));

		if (p_secondsToExpire > 0)
		{
			m_skin.SetTimer(p_secondsToExpire);
		}
		if (!m_isPreview)
			m_skin.SetState(p_isEquipped ? SkinScreenButton.SkinButtonState.Equipped : SkinScreenButton.SkinButtonState.None, false);
		else
			m_skin.SetState(p_isEquipped ? SkinScreenButton.SkinButtonState.Selected : SkinScreenButton.SkinButtonState.None, false);

		m_list.Add(m_skin);
		m_skin.gameObject.SetActive(true);
		SetTransform(m_skin.transform);
		if (m_skin.GetComponent<UIPanel>() != null)
		{
			Debug.LogError("SkinScreenView::AddSkin NGUI inserted UIPanel at the given gameObject: " + m_skin.name + ". This is wrong in many levels will generate memory leakage. Removing it.");
			Destroy(m_skin.GetComponent<UIPanel>());
		}
	}

	public void ShowMoreSkinsButton(bool p_show)
	{
		m_goGetMoreSkins.SetActive(p_show);
		// A grid re-layout is requested after the visibility change, as PopulateView also does.
		m_grid.repositionNow = true;
	}

	private void SetTransform(Transform p_transform)
	{
		// Clones are parented under the grid with an identity local transform at the origin.
		// repositionNow then has the NGUI grid lay out its children again.
		p_transform.parent = m_grid.transform;
		p_transform.localScale = Vector3.one;
		p_transform.localRotation = Quaternion.identity;
		p_transform.localPosition = Vector3.zero;
		m_grid.repositionNow = true;
	}

	public void Clear()
	{
		if (m_list == null)
			return;
		// Buttons are hidden at once because Destroy only takes effect at the end of the frame.
		// The copy lets m_list be emptied before destruction starts.
		for (int i = 0; i < m_list.Count; i++)
		{
			m_list[i].gameObject.SetActive(false);
		}
		List<SkinScreenButton> tempList = new List<SkinScreenButton>(m_list);
		m_list.Clear();
		for (int i = 0; i < tempList.Count; i++)
		{
			Destroy(tempList[i].gameObject);
		}
	}

	private void HandleMoreSkinsClick()
	{
		m_controller.HandleMoreSkinsClick();
	}

	private void OnSkinsClick()
	{
		// The two tabs form a pair: clicking one turns the other off, then the controller refills
		// the grid and resets the soldier.
		if (m_btnVanity.IsToggleActive)
			m_btnVanity.DeactiveToggle();
		
		m_controller.FillWithSkins();
		m_controller.ResetSoldier();
	}

	private void OnVanityClick()
	{
		if (m_btnSkins.IsToggleActive)
			m_btnSkins.DeactiveToggle();

		m_controller.FillWithVanityItems();
		m_controller.ResetSoldier();
	}

	public void SelectedClick(SkinScreenButton p_button)
	{
		// Vanity buttons take the vanity path; every other button takes the skin path.
		if (p_button is VanityItemSkinScreenButton)
		{
			SelectedClickVanity((VanityItemSkinScreenButton)p_button);
		}
		else
		{
			SelectedClickSkin(p_button);
		}
	}

	private void SelectedClickSkin(SkinScreenButton p_button)
	{
		m_controller.LoadSelectedSkin(p_button.GetHeroSkin());
		// On the clicked button, None becomes Selected in preview or WillEquip otherwise, and
		// EquippedNotSelected returns to Equipped; any other state only logs a warning.
		switch (p_button.GetState())
		{
			case SkinScreenButton.SkinButtonState.None:
				p_button.SetState(m_isPreview ? SkinScreenButton.SkinButtonState.Selected : SkinScreenButton.SkinButtonState.WillEquip, true);
				break;
			case SkinScreenButton.SkinButtonState.EquippedNotSelected:
				p_button.SetState(SkinScreenButton.SkinButtonState.Equipped, true);
				break;
			default:
				UnityEngine.Debug.LogWarning("SkinScreenView::SelectedClick Unpredicted state for " + p_button.name + ", state: " + p_button.GetState());
				break;
		}
		// Every other button loses its highlight: Selected and WillEquip drop to None. An Equipped
		// button becomes EquippedNotSelected, so it still reads as equipped while another button
		// is highlighted.
		for (int i = 0; i < m_list.Count; i++)
		{
			if (m_list[i] != p_button)
			{
				switch (m_list[i].GetState())
				{
					case SkinScreenButton.SkinButtonState.Selected:
					case SkinScreenButton.SkinButtonState.WillEquip:
						m_list[i].SetState(SkinScreenButton.SkinButtonState.None, true);
						break;
					case SkinScreenButton.SkinButtonState.Equipped:
						m_list[i].SetState(SkinScreenButton.SkinButtonState.EquippedNotSelected, false);
						break;
				}
			}
		}
	}

	private void SelectedClickVanity(VanityItemSkinScreenButton p_button)
	{
		// Same state transitions as SelectedClickSkin, but the controller loads a vanity item.
		m_controller.LoadSelectedVanity(p_button.GetVanityItem());
		switch (p_button.GetState())
		{
			case SkinScreenButton.SkinButtonState.None:
				p_button.SetState(m_isPreview ? SkinScreenButton.SkinButtonState.Selected : SkinScreenButton.SkinButtonState.WillEquip, true);
				break;
			case SkinScreenButton.SkinButtonState.EquippedNotSelected:
				p_button.SetState(SkinScreenButton.SkinButtonState.Equipped, true);
				break;
			default:
				UnityEngine.Debug.LogWarning("SkinScreenView::SelectedClick Unpredicted state for " + p_button.name + ", state: " + p_button.GetState());
				break;
		}
		for (int i = 0; i < m_list.Count; i++)
		{
			if (m_list[i] != p_button)
			{
				switch (m_list[i].GetState())
				{
					case SkinScreenButton.SkinButtonState.Selected:
					case SkinScreenButton.SkinButtonState.WillEquip:
						m_list[i].SetState(SkinScreenButton.SkinButtonState.None, true);
						break;
					case SkinScreenButton.SkinButtonState.Equipped:
						m_list[i].SetState(SkinScreenButton.SkinButtonState.EquippedNotSelected, false);
						break;
				}
			}
		}
	}

	public void UnequipClick(VanityItemSkinScreenButton p_button)
	{
		// The button's state changes before the controller is told to unequip.
		p_button.SetState(SkinScreenButton.SkinButtonState.None, true);
		m_controller.UnequipVanityItem(p_button.GetVanityItem());
	}


	public void EquipClick(SkinScreenButton p_button)
	{
		if (p_button is VanityItemSkinScreenButton)
		{
			EquipClickVanity((VanityItemSkinScreenButton)p_button);
		}
		else
		{
			EquipClickSkin(p_button);
		}
	}

	private void EquipClickVanity(VanityItemSkinScreenButton p_button)
	{
		p_button.SetState(SkinScreenButton.SkinButtonState.Equipped, true);
		m_controller.EquipVanityItem(p_button.GetVanityItem());
		com.branevia.ballistic.model.item.game.VanityLocation location = p_button.GetVanityItem().Location;
		// Only buttons in the same VanityLocation are reset to None, so items in different
		// locations stay equipped together. The cast means every other button in m_list must be a
		// vanity button.
		for (int i = 0; i < m_list.Count; i++)
		{
			if (m_list[i] != p_button)
			{
				switch (m_list[i].GetState())
				{
					case SkinScreenButton.SkinButtonState.Selected:
					case SkinScreenButton.SkinButtonState.WillEquip:
					case SkinScreenButton.SkinButtonState.Equipped:
					case SkinScreenButton.SkinButtonState.EquippedNotSelected:
						if (((VanityItemSkinScreenButton)m_list[i]).GetVanityItem().Location == location)
							m_list[i].SetState(SkinScreenButton.SkinButtonState.None, false);
						break;
				}
			}
		}
	}

	private void EquipClickSkin(SkinScreenButton p_button)
	{

		p_button.SetState(SkinScreenButton.SkinButtonState.Equipped, true);
		m_controller.EquipSkin(p_button.GetHeroSkin());
		// Skins equip one at a time: every other button in any selected or equipped state returns
		// to None.
		for (int i = 0; i < m_list.Count; i++)
		{
			if (m_list[i] != p_button)
			{
				switch (m_list[i].GetState())
				{
					case SkinScreenButton.SkinButtonState.Selected:
					case SkinScreenButton.SkinButtonState.WillEquip:
					case SkinScreenButton.SkinButtonState.Equipped:
					case SkinScreenButton.SkinButtonState.EquippedNotSelected:
						m_list[i].SetState(SkinScreenButton.SkinButtonState.None, false);
						break;

				}
			}
		}
	}
}
