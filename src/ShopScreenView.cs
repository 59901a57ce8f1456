/*
 * Runs the shop screen, where a serialized list of ShopComponent entries pairs each ShopType with
 * its panel component, call-in and call-out objects and tab toggle button. Start indexes these
 * entries by type and gives each panel a reference back to this view. Tab clicks are forwarded to
 * the controller. SetCurrentType switches panels by firing the old entry's call-out and the new
 * entry's call-in. Most other public methods pass panel requests up to the controller, or pass
 * data down to the current panel. SimulateMenuClick and SetCurrentType call Start lazily, and
 * m_started keeps it from running twice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopScreenView : BallisticScreen {

    [SerializeField]
    private GameObject m_callInWeaponsMenu;

    [SerializeField]
    private GameObject m_callOutWeaponsMenu;

    [SerializeField]
    private GameObject m_callInMainMenu;

    [SerializeField]
    private GameObject m_callInArsenal;

    [SerializeField]
    private GameObject m_callInSkins;

    [SerializeField]
    private GameObject m_callInOverview;

    [SerializeField]
    private List<ShopComponent> m_list;

    /// <summary>
    /// Built in Start from m_list and keyed by each entry's Type. Dictionary.Add throws on a
    /// repeated key, so each ShopType may appear only once in the inspector list.
    /// </summary>
    private Dictionary<ShopType, ShopComponent> m_dictionary;
    /// <summary>
    /// Null until the first SetCurrentType, and GetCurrentType reports ShopType.None until then.
    /// Refresh, BackButtonClick, SetFilterIndexes and FillPanel dereference it without a check, so
    /// they need a current panel.
    /// </summary>
    private ShopComponent m_currentComponent;

    /// <summary>
    /// Lets Start run only once, because SimulateMenuClick and SetCurrentType may call it before
    /// Unity does.
    /// </summary>
    private bool m_started;

    /// <summary>
    /// The `as` cast yields null when the base controller is unset or of another type; that null is
    /// what the checks in the click handlers catch.
    /// </summary>
    protected ShopScreenController m_controller { get { return base.m_controller as ShopScreenController; } }

    protected override void Start() {
        if(m_started) {
            return;
        }
        base.Start();
        m_dictionary = new Dictionary<ShopType, ShopComponent>();
        if(m_list != null) {
            for(int j = 0; j < m_list.Count; j++) {
                // Each panel gets a back reference to this view so it can call the public
                // forwarding methods below.
                m_list[j].Component.SetView(this);
                m_dictionary.Add(m_list[j].Type, m_list[j]);
            }
        }
        m_started = true;
    }
    public override void Hide() {
        base.Hide();
        // Only the current panel is deactivated; other panels keep their active state.
        if(m_currentComponent != null) {
            m_currentComponent.Component.gameObject.SetActive(false);
        }
    }

    private void WeaponBackButtonClick() {
        m_controller.WeaponBackButtonClick();
    }

    public void Refresh() {
        // The page is read before the controller call and written back after it. Anything
        // OnMenuButtonClick does to CurrentPage while refilling the same type is therefore undone.
        int page = m_currentComponent.Component.CurrentPage;
        m_controller.OnMenuButtonClick(GetCurrentType());
        m_currentComponent.Component.CurrentPage = page;
    }

    private void BackButtonClick() {
        // The current panel handles the back press first; the controller only receives it when the
        // panel returns false.
        if(m_currentComponent.Component.BackButtonClick()) {
            return;
        }
        m_controller.BackButtonClick();
    }

    public void SimulateMenuClick(ShopType p_type) {
        if(!m_started) {
            Start();
        }
        if(m_dictionary.ContainsKey(p_type)) {
            var toggle =  m_dictionary[p_type].Button;
            // A toggle that is already on is switched off first, so the OnClick message sent next
            // acts on a toggle that is off.
            if(toggle.IsToggleActive) {
                toggle.DeactiveToggle();
            }
            // SendMessage calls every method named OnClick on the button's GameObject. With the
            // default options, Unity logs an error if no receiver exists.
            toggle.SendMessage("OnClick");
        } else {
            Debug.LogError("ShopScreenView::SimulateMenuClick Cannot simulate click on this ShopType: " + p_type);
        }
    }

    public void OnBuyButtonClick(Branevia.Ballistic.Presentation.Adapter.IItemAdapter p_gameItem) {
        if(m_controller == null) {
            Debug.LogError("ShopScreenView::OnButtonClick Controller was not set.");
            return;
        }
        if(m_currentComponent == null) {
            Debug.LogError("ShopScreenView::OnButtonClick Current component is null.");
            return;
        }
        // The controller receives the current panel's ShopType together with the item.
        m_controller.OnBuyButtonClick(m_currentComponent.Type, p_gameItem);
    }

    public void OnInfoButtonClick(Branevia.Ballistic.Presentation.Adapter.IItemAdapter p_gameItem) {
        if(m_controller == null) {
            Debug.LogError("ShopScreenView::OnInfoButtonClick Controller was not set.");
            return;
        }
        if(m_currentComponent == null) {
            Debug.LogError("ShopScreenView::OnInfoButtonClick Current component is null.");
            return;
        }
        m_controller.OnInfoButtonClick(m_currentComponent.Type, p_gameItem);
    }

    public void OnMenuButtonClick(ShopType p_type) {
        if(m_controller == null) {
            Debug.LogError("ShopScreenView::OnMenuButtonClick Controller was not set.");
            return;
        }
        m_controller.OnMenuButtonClick(p_type);
        // Weapons additionally plays the weapons-menu call-in, after the controller has handled
        // the click.
        if(p_type == ShopType.Weapons) {
            m_callInWeaponsMenu.SendMessage("OnClick");
        }
    }

    public ShopType GetCurrentType() {
        if(m_currentComponent == null) {
            return ShopType.None;
        }
        return m_currentComponent.Type;
    }

    public void SetCurrentType(ShopType p_type) {
        if(!m_started) {
            Start();
        }
        // Choosing a type also shows the screen if it is hidden.
        if(!IsVisible) {
            Show();
        }
        if(m_dictionary.ContainsKey(p_type)) {
            if(m_currentComponent != null) {
                // The previous panel's call-out fires before the new one's call-in. Choosing the
                // type that is already current fires both on the same entry.
                m_currentComponent.CallOut.SendMessage("OnClick");
            }
            m_currentComponent = m_dictionary[p_type];
            m_currentComponent.CallIn.SendMessage("OnClick");
        } else {
            // A type missing from m_list throws here, whereas SimulateMenuClick only logs.
            throw new NotImplementedException("ShopScreenView::SetCurrentType Couldn't find implementation for key " + p_type);
        }
    }

    /* forwarding methods */

    public void SetFilterIndexes(List<int> p_list) {
        // Goes to the current panel, while ResetFilterIndexes below goes to the controller.
        m_currentComponent.Component.SetFilterIndexes(p_list);
    }

    public void ResetFilterIndexes() {
        m_controller.ResetFilterIndexes();
    }

    public void FillPanel(List<Branevia.Ballistic.Presentation.Adapter.IItemAdapter> p_list) {
        m_currentComponent.Component.FillPanel(p_list);
    }

    public bool IsGateLocked(com.branevia.ballistic.model.item.game.ItemQuality p_quality) {
        return m_controller.IsGateLocked(p_quality);
    }

    public bool CanPurchaseUnlockGate(com.branevia.ballistic.model.item.game.ItemQuality p_quality) {
        return m_controller.CanPurchaseUnlockGate(p_quality);
    }

    public List<com.branevia.ballistic.model.item.game.levelgate.weaponshop.HeroCountRequirement> GetHeroCountRequirements(com.branevia.ballistic.model.item.game.ItemQuality p_quality) {
        return m_controller.GetHeroCountRequirements(p_quality);
    }

    public int GetLevelGatePrice(com.branevia.ballistic.model.item.game.ItemQuality p_quality) {
        return m_controller.GetLevelGatePrice(p_quality);
    }

    public void OnLevelGateBuyClick(com.branevia.ballistic.model.item.game.ItemQuality p_currentItemQuality) {
        m_controller.OnLevelGateBuyClick(p_currentItemQuality);
    }

    /* Forwarding UI methods */

    private void HeroesClick() {
        // Each of these handlers maps one tab to its ShopType and goes through OnMenuButtonClick,
        // so the controller null check applies to all of them.
        OnMenuButtonClick(ShopType.Heroes);
    }
    
    private void BundlesClick() {
        OnMenuButtonClick(ShopType.Bundles);
    }
    
    private void WeaponsClick() {
        OnMenuButtonClick(ShopType.Weapons);
    }
    
    private void BoostsClick() {
        OnMenuButtonClick(ShopType.Boosts);
    }
    
    private void LockboxesClick() {
        OnMenuButtonClick(ShopType.Lockboxes);
    }

    private void SkinsClick() {
        OnMenuButtonClick(ShopType.Skins);
    }

    public void RequestFiltering(List<int> t_list) {
        m_controller.RequestFiltering(t_list);
    }

    public void LoadSkin(Branevia.Ballistic.Presentation.Adapter.IItemAdapter p_skin) {
        m_controller.LoadSkin(p_skin);
    }

    /* Callouts / callin forwards */

		public void CallInWeaponsMenu() {
			// Each of these methods fires OnClick on its serialized call-in or call-out object; an
			// unassigned field throws here.
			m_callInWeaponsMenu.SendMessage("OnClick");
		}
		
		public void CallOutWeaponsMenu() {
			m_callOutWeaponsMenu.SendMessage("OnClick");
		}

		public void GoToArsenal() {
			m_callInArsenal.SendMessage("OnClick");
		}

		public void GoToSkins() {
			m_callInSkins.SendMessage("OnClick");
		}

		public void GoToOverview() {
			m_callInOverview.SendMessage("OnClick");
		}

		public void GoToMainMenu() {
			m_callInMainMenu.SendMessage("OnClick");
		}

    [Serializable]
    public class ShopComponent {
        public ShopType Type;
        public ShopScreenComponent Component;
        public GameObject CallIn;
        public GameObject CallOut;
        public UIButtonMultiTarget Button;
    }

}
