/*
 * Lets a player pick one of several loadouts and manage weapons in one of two weapon windows,
 * passing every purchase, equip and rename to a controller taken from the base screen.
 * OnViewEnabled records which window is current, and later calls such as SetLocalLoadout,
 * Enabling, OnViewDisabled and loadout clicks act on that CurrentWindow. When no loadout buttons
 * are assigned they are found among the children, by Start or by SetAvailableLoadouts, whichever
 * runs first. CurrentLoadoutIndex is shared by clicks, renames and scrolling and must stay within
 * the button list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArsenalScreenView : BallisticScreen {

	public ArsenalWeaponWindow PreviewWindow;
	public ArsenalWeaponWindow Window;
	[HideInInspector]
	public ArsenalWeaponWindow CurrentWindow;
	[HideInInspector]
	public int CurrentLoadoutIndex;

	public com.branevia.ballistic.model.item.game.WeaponType CurrentTab;

	public ArsenalWeaponDescription AvailableDescription;
	public ArsenalWeaponDescription UnavailableDescription;
	public ArsenalWeaponDescription BuyClassDescription;

	[SerializeField]
	private List<LoadoutNumberButton> m_loadoutButtonList;

	[SerializeField]
	private ScrollablePanel m_panel;

	public GameObject FakeButton;
	public GameObject LoadoutGO;

	/// <summary>
	/// The as cast yields null when the base controller is unset or of another type, which is why
	/// most forwarding methods test it first.
	/// </summary>
	protected ArsenalScreenController m_controller {
		get { return base.m_controller as ArsenalScreenController; }
	}

	protected override void Start() {
		base.Start();

		if (m_controller == null) {
			Debug.LogWarning("No controller set for ArsenalScreenController");
			return;
		}
		
		if (m_loadoutButtonList == null || m_loadoutButtonList.Count == 0) {
			LoadoutNumberButton[] array = gameObject.GetComponentsInChildren<LoadoutNumberButton>(true);
			m_loadoutButtonList = new List<LoadoutNumberButton>(array);
		}
		for(int i=0; i<m_loadoutButtonList.Count; i++) {
			m_loadoutButtonList[i].onLoadoutButtonClick -= HandleLoadoutButtonClick;
			m_loadoutButtonList[i].onLoadoutButtonClick += HandleLoadoutButtonClick;
			m_loadoutButtonList[i].InputField.onSubmit += OnLoadoutRename;
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if (m_loadoutButtonList != null) {
			for(int i=0; i<m_loadoutButtonList.Count; i++) {
				m_loadoutButtonList[i].onLoadoutButtonClick -= HandleLoadoutButtonClick;
				m_loadoutButtonList[i].InputField.onSubmit -= OnLoadoutRename;
			}
		}
	}
	
	public void SetLocalLoadout(com.branevia.ballistic.model.item.player.PlayerLoadout p_loadout) {
		if (CurrentWindow != null) {
			CurrentWindow.SetLocalLoadout(p_loadout);
		}
	}

	public List<ArsenalWeaponWindow.WeaponItem> GetWeaponList(com.branevia.ballistic.model.item.game.WeaponType p_type) {
		if (m_controller != null) {
			return m_controller.GetWeaponList(p_type);
		} else {
			Debug.LogError("Couldn't retrieve WeaponList from Controller.");
			return null;
		}
	}

	public void OnWeaponEquip(com.branevia.ballistic.model.item.player.PlayerWeapon p_weapon) {
		if (m_controller != null) {
			m_controller.OnWeaponEquip (p_weapon);
		}
	}

	public void OnWeaponBuyClick(ArsenalWeaponWindow.WeaponItem p_weapon) {
		// A null weapon is only logged; the item is still passed on to the controller.
		if (p_weapon.weapon == null) {
			Debug.LogError ("Weapon is null from WeaponItem");
		}

		if (m_controller != null) {
			m_controller.OnWeaponBuyClick (p_weapon);
		}
	}

	public void OnViewEnabled(ArsenalWeaponWindow p_window) {
		if (m_controller != null) {
			m_controller.OnViewEnabled();
		}
		CurrentWindow = p_window;

		// Only the preview window shows class prices, read from the controller.
		if (p_window == PreviewWindow) {
			CurrentWindow.SetCreditPrice (m_controller.GetClassPriceCredits());
			CurrentWindow.SetPlatinumPrice (m_controller.GetClassPricePlatinum());
		}

		// Non-preview windows show the loadout strip and re-select the current loadout button;
		// preview windows hide the strip and enable the window straight away.
		if (!p_window.isPreview) {
			LoadoutGO.SetActive(true);
			m_loadoutButtonList[CurrentLoadoutIndex].SetClicked();
			// Scrolls so the list starts up to three places before the selected button, e.g. index
			// 5 jumps to 2 and any index below 4 jumps to 0.
			m_panel.JumpTo (CurrentLoadoutIndex - 3 > 0 ? CurrentLoadoutIndex - 3 : 0);
		} else {
			LoadoutGO.SetActive(false);
			p_window.Enabling ();
		}

	}

	public void HandleGetMoreWeaponsOnClick() {
		m_controller.HandleGetMoreWeaponsOnClick();
	}

	/// <summary>
	/// Both windows start hidden; neither is the CurrentWindow until OnViewEnabled receives one.
	/// </summary>
	protected override void Awake() {
		Window.gameObject.SetActive (false);
		PreviewWindow.gameObject.SetActive (false);
	}

	public void OnClassBuyClick() {
		m_controller.OnClassBuyClick();
	}

	public void SimulateClickOnLoadout(int p_index) {
		if (m_loadoutButtonList == null) {
			return;
		}
		// Indices at or past the end of the list are ignored.
		if(p_index >= m_loadoutButtonList.Count) {
			return;
		}
		m_loadoutButtonList[p_index].SetClicked();
	}

	public void OnViewDisabled() {
		if (m_controller != null) {
			m_controller.OnViewDisabled();
		}
		// Relies on OnViewEnabled having set CurrentWindow, whose tab is reset to primary weapons
		// here.
		CurrentWindow.CurrentTab = com.branevia.ballistic.model.item.game.WeaponType.PrimaryWeapon;
		for(int i=0; i<m_loadoutButtonList.Count; i++) {
			m_loadoutButtonList[i].DeactivateInput();
		}
	}

	public void SetLoadoutName(int p_index, string p_string) {
		m_loadoutButtonList[p_index].SetLoadoutName(p_string);
		// The input field's default text is set too, so the rename box shows the current name.
		m_loadoutButtonList[p_index].InputField.defaultText = p_string;
	}

	public com.branevia.ballistic.model.item.player.PlayerLoadout GetSelectedLoadout(int p_index) {
		if (m_controller != null) {
			return m_controller.GetSelectedLoadout(p_index);
		} else {
			Debug.LogError("Couldn't retrieve current PlayerLoadout from Controller.");
			return null;
		}
	}

	public void Enabling() {
		CurrentWindow.Enabling();
	}

	public void HandleLoadoutButtonClick(LoadoutNumberButton p_button) {
		// An available button makes its loadout current: the controller is told the index, the
		// loadout it returns is pushed into the current window, the window's tab is restored from
		// CurrentTab and the window is re-enabled. A locked button asks the controller to sell one
		// instead.
		if(p_button.IsAvailable) {
			CurrentLoadoutIndex = p_button.LoadoutIndex;
			m_controller.SetLoadoutNumber(CurrentLoadoutIndex);
			SetLocalLoadout(GetSelectedLoadout(CurrentLoadoutIndex));
			CurrentWindow.CurrentTab = CurrentTab;
			Enabling();
		}
		else {
			m_controller.RequestBuyLoadout();
		}
	}

	public void OnBuyButtonCancel() {
		CurrentWindow.OnBuyButtonCancel();
	}

	public void SetAvailableLoadouts(int p_count) {
		
		// When this runs before Start, buttons are found and click handlers attached here. Start
		// takes the click handler off before adding it, so each button holds it once.
		if (m_loadoutButtonList == null) {
			LoadoutNumberButton[] array = gameObject.GetComponentsInChildren<LoadoutNumberButton>(true);
			m_loadoutButtonList = new List<LoadoutNumberButton>(array);
			for(int i=0; i<m_loadoutButtonList.Count; i++) {
				m_loadoutButtonList[i].onLoadoutButtonClick += HandleLoadoutButtonClick;
			}
		}

		// Buttons below p_count are enabled and the rest disabled, and those past p_count get a
		// second EnableLoadout call with true. With p_count 3 and six buttons, 0 to 2 are enabled,
		// 3 gets only (false, false), and 4 and 5 also get (false, true).
		for(int i=0; i<m_loadoutButtonList.Count; i++) {
			m_loadoutButtonList[i].EnableLoadout(i < p_count, false);
			if(i > p_count){
				m_loadoutButtonList[i].EnableLoadout(false, true);
			}
		}

		// Needs CurrentLoadoutIndex within the list; the current loadout's rename field is shown.
		m_loadoutButtonList[CurrentLoadoutIndex].InputField.gameObject.SetActive(true);
	}

	protected override void OnDisable() {
		base.OnDisable();
		// The three description panels are hidden whenever the screen is disabled, so none is
		// still up when it returns.
		AvailableDescription.gameObject.SetActive(false);
		UnavailableDescription.gameObject.SetActive(false);
		BuyClassDescription.gameObject.SetActive(false);
	}

	public void OnLoadoutRename(string p_string) {
		// Null or empty names are ignored, leaving the old name in place.
		if(string.IsNullOrEmpty(p_string)) {
			return;
		}
		m_controller.OnLoadoutRename(p_string);
		m_loadoutButtonList[CurrentLoadoutIndex].InputField.defaultText = p_string;
		
		// The field is shown again after half a second; Invoke finds EnableLoadoutInput by name,
		// so renaming that method breaks this.
		Invoke ("EnableLoadoutInput", 0.5f);
	}

	public void UpdateView()
	{
		if ( m_controller != null )
			m_controller.UpdateView();
		else
			Debug.LogError("ArsenalScreenView::UpdateView m_controller is null.");
	}

	private void EnableLoadoutInput() {
		m_loadoutButtonList[CurrentLoadoutIndex].InputField.gameObject.SetActive(true);
	}
}
