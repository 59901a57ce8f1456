/*
 * Shows one hero's overview: title and icon, plus either a purchase panel with prices or an edit
 * panel with level and XP containers. It also shows a button for each weapon category, a localized
 * description of the selected category, and attribute labels with scaled bars. SetHeroInformation
 * fills most of this and stores the first category as the default, which OnEnable restores and
 * DisplayInfo draws. Category buttons subscribe HandleOnClick in Start and unsubscribe in
 * OnDestroy; a click records the button's category and draws it after a short delay. Level and
 * hero purchases and XP transfer go to the controller.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game;


public class OverviewScreenView : BallisticScreen
{
    protected OverviewScreenController m_controller
    {
        get
        {
            return base.m_controller as OverviewScreenController;
        }
    }

    private Transform _buyClass;
    /// <summary>
    /// Found by path on first use and cached. When the child is missing, an error is logged and
    /// null is returned, and the search runs again on the next access.
    /// </summary>
    private Transform m_buyClass
    {
        get
        {
            if (_buyClass == null)
            {
                _buyClass = this.transform.FindChild("overview/class_description/_buy_class_description");
                if(_buyClass == null)
                {
                    Debug.LogError("Couldn't find _buy_class_description in overview. Returning null");
                }
            }
            return _buyClass;
        }
    }
    
    private Transform _editClass;
    /// <summary>
    /// Same lookup-and-cache rule as m_buyClass, for the edit panel.
    /// </summary>
    private Transform m_editClass
    {
        get
        {
            if (_editClass == null)
            {
                _editClass = this.transform.FindChild("overview/class_description/_edit_class_description");
                if (_editClass == null)
                {
                    Debug.LogError("Couldn't find _edit_class_description in overview. Returning null");
                }
            }
            return _editClass;
        }
    }
    [SerializeField]
    GameObject m_classPurchasedButton;
    string m_category;
    /// <summary>
    /// Stays null until SetHeroInformation runs, so OnEnable draws nothing before the first hero is
    /// set.
    /// </summary>
    string m_defaultCategory = null;

    [SerializeField]
    GameObject m_goPlatinumOnly;
    [SerializeField]
    GameObject m_goPlatinumAndCredit;
    [SerializeField]
    UILocalize m_heroTitle;
    [SerializeField]
    UISprite m_heroIcon;
    [SerializeField]
    UILabel m_lblCreditPrice;
    [SerializeField]
    UILabel m_lblPlatinumPrice;
    [SerializeField]
    UILabel m_lblPlatinumPrice2;

    //CLASSES
    [SerializeField]
    List<OverviewIcon> ArsenalList;

    //DESCRIPTION
    [SerializeField]
    UILocalize m_descriptionTitle;
    [SerializeField]
    UILocalize m_descriptionContent;

    [SerializeField]
    UILabel m_descriptionUnlock;
    /// <summary>
    /// Level shown in the unlock line. Only values above zero produce text, and OnEnable and
    /// HandleOnClick both set it to -1.
    /// </summary>
    int m_unlock = -1;
    
    [SerializeField]
    UILabel lblHealth;
    [SerializeField]
    UILabel lblArmor;
    [SerializeField]
    UILabel lblMelee;
    [SerializeField]
    UILabel lblMobility;

    [SerializeField]
    Transform barHealth;
    [SerializeField]
    Transform barArmor;
    [SerializeField]
    Transform barMelee;
    [SerializeField]
    Transform barMobility;

    [SerializeField]
    OverviewClassDescription m_heroMaxLevelContainer;
    [SerializeField]
    OverviewClassDescription m_heroLevelContainer;
    [SerializeField]
    OverviewClassDescription m_heroNotOwnedContainer;
    [SerializeField]
    OverviewClassDescription m_heroMaxLevelSubscription;
    [SerializeField]
    OverviewClassDescription m_heroNotOwnedSubscriptionContainer;

    [SerializeField]
    UIButtonMultiTarget m_xptransferButton;
    [SerializeField]
    UILabel m_lblCanTransferXP;


    [SerializeField]
    UIButtonMultiTarget m_xptransferButton2;
    [SerializeField]
    UILabel m_lblCanTransferXP2;

    protected override void Start()
    {
        base.Start();
        // Subscribed once here and removed in OnDestroy; each click arrives with the button that
        // was pressed.
        for (var i = 0; i < ArsenalList.Count; i++)
        {
            ArsenalList[i].button.OnClickEvent += HandleOnClick;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each time the screen is shown, the selection goes back to the hero's first category and
        // the unlock line is cleared.
        m_unlock = -1;
        if(m_defaultCategory != null)
        {
            m_category = m_defaultCategory;
            DisplayInfo();
        }
    }

    void HeroNotOwned(Hero p_hero)
    {
        m_buyClass.gameObject.SetActive(true); ;
        m_editClass.gameObject.SetActive(false);

        // A zero credit price switches to the platinum-only panel.
        var price = GameItemUtils.GetPriceModel(p_hero).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Credits);
        var platinum = GameItemUtils.GetPriceModel(p_hero).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum);
        // Both prices come from the permanent purchase option, and the credit price picks the
        // panel. For example, credits 0 and platinum 500 show the platinum-only panel with "500"
        // in both platinum labels and an empty credit label. Any credit price above 0 shows the
        // combined panel, formatted with group separators and no decimals.
        m_goPlatinumAndCredit.SetActive(price > 0);
        m_goPlatinumOnly.SetActive(price <= 0);
        m_lblCreditPrice.text = price > 0 ? price.ToString("N0") : string.Empty;
        m_lblPlatinumPrice.text = platinum > 0 ? platinum.ToString("N0") : string.Empty;
        m_lblPlatinumPrice2.text = platinum > 0 ? platinum.ToString("N0") : string.Empty;

        m_heroNotOwnedContainer.SetHeroData(p_hero.UniqueIdentifier, 0, 0, 0);
       
    }

    public void SetHeroInformation(Hero p_hero, PlayerHero p_playerHero)
    {
        var heroXPCurveSettings = (HeroXPCurveSettings)SettingsContainer.Instance.GetSettings(SettingType.HeroXPCurve);
        // A missing player record and a record that is not owned both lead to the purchase panel.
        if (p_playerHero == null)
        {
            HeroNotOwned(p_hero);
        }
        else if(!PlayerItemUtils.IsItemOwned(p_playerHero))
        {
            HeroNotOwned(p_hero);
        }
        else
        {
            // When m_classPurchasedButton is active in the hierarchy, its OnClick handler is
            // triggered by message before the edit panel replaces the buy panel.
            if(m_classPurchasedButton.activeInHierarchy)
            {
                m_classPurchasedButton.SendMessage("OnClick"); 
            }
            m_editClass.gameObject.SetActive(true);
            m_buyClass.gameObject.SetActive(false);

            // All five containers get data, with the XP target taken from the curve for the
            // current level. The branches below then leave exactly one of the four level
            // containers active.
            m_heroNotOwnedContainer.SetHeroData(p_hero.UniqueIdentifier, 0, 0, 0);
            m_heroMaxLevelContainer.SetHeroData(p_hero.UniqueIdentifier, p_playerHero.Level, p_playerHero.XP, heroXPCurveSettings.getXpLevel(p_playerHero.Level));
            m_heroLevelContainer.SetHeroData(p_hero.UniqueIdentifier, p_playerHero.Level, p_playerHero.XP, heroXPCurveSettings.getXpLevel(p_playerHero.Level));
            m_heroNotOwnedSubscriptionContainer.SetHeroData(p_hero.UniqueIdentifier, p_playerHero.Level, p_playerHero.XP, heroXPCurveSettings.getXpLevel(p_playerHero.Level));
            m_heroMaxLevelSubscription.SetHeroData(p_hero.UniqueIdentifier, p_playerHero.Level, p_playerHero.XP, heroXPCurveSettings.getXpLevel(p_playerHero.Level));


            // At level 30 or above the max-level pair is used, and below it the regular pair.
            // Within each pair, IsOwned true picks the first panel and false picks the
            // subscription one.
            if(p_playerHero.Level >= 30)
            {
                //Heroes maxed out.
                m_heroMaxLevelContainer.Deactivate();
                m_heroMaxLevelSubscription.Deactivate();
                m_heroLevelContainer.Deactivate();
                m_heroNotOwnedSubscriptionContainer.Deactivate();
                if(p_playerHero.IsOwned)
                {
                    m_heroMaxLevelContainer.Activate();
                }
                else
                    m_heroMaxLevelSubscription.Activate();
            }
            else
            {
                m_heroMaxLevelContainer.Deactivate();
                m_heroMaxLevelSubscription.Deactivate();
                m_heroLevelContainer.Deactivate();
                m_heroNotOwnedSubscriptionContainer.Deactivate();
                if(p_playerHero.IsOwned)
                {
                    m_heroLevelContainer.Activate();
                }
                else
                    m_heroNotOwnedSubscriptionContainer.Activate();
            }
        }
        // The title key is built from the lowered identifier; an identifier whose text is Scout
        // gives item_scout_name.
        m_heroTitle.key = "item_" + p_hero.UniqueIdentifier.ToString().ToLower() + "_name";
        m_heroTitle.Localize();
        m_heroIcon.spriteName = p_hero.ItemModel.ToLower();
        m_heroIcon.MakePixelPerfect();
        m_heroIcon.MarkAsChanged();

        //CLASSES
        for (var i = 0; i < p_hero.AvailableWeaponCategories.Count && i < ArsenalList.Count; i++)
        {
            // The loop stops at the shorter of the two lists. Each button is hidden first and
            // shown again only for categories other than Sidearm and Melee, so those two leave a
            // hidden slot at their position.
            NGUITools.SetActive(ArsenalList[i].button.gameObject, false);
            if(p_hero.AvailableWeaponCategories[i] == WeaponCategory.Sidearm)
            {
                continue;
            }
            if (p_hero.AvailableWeaponCategories[i] == WeaponCategory.Melee)
            {
                Debug.LogWarning("This weapon may be the katana, but since the treatment is equal to melee weapons, it was discarded.");
                continue;
            }
            var keyName = p_hero.AvailableWeaponCategories[i].ToString().ToLower();
            NGUITools.SetActive(ArsenalList[i].button.gameObject, true);
            ArsenalList[i].sprite.spriteName = p_hero.AvailableWeaponCategories[i].ToString();
            ArsenalList[i].sprite.MakePixelPerfect();
            ArsenalList[i].sprite.MarkAsChanged();

            ArsenalList[i].category = p_hero.AvailableWeaponCategories[i].ToString().ToLower();

            ArsenalList[i].btnDescription.key = keyName;
            ArsenalList[i].btnDescription.Localize();
            ArsenalList[i].unlockLevel = -1;
        }

        // The first available category becomes both the current and the default selection and is
        // drawn at once.
        m_category = p_hero.AvailableWeaponCategories[0].ToString().ToLower();
        m_defaultCategory = m_category;
        DisplayInfo();

        // Buttons past the hero's category count are hidden, so slots filled for an earlier hero
        // do not stay visible.
        for (var i = p_hero.AvailableWeaponCategories.Count; i < ArsenalList.Count; i++)
        {
            NGUITools.SetActive(ArsenalList[i].button.gameObject, false);
        }
    }
    public void BuyLevel()
    {
        m_controller.BuyLevel();
    }

    public void BuyHero()
    {
        m_controller.BuyHero();
    }
    void HandleOnClick(UIButtonColorMultiTarget e)
    {
        // unlockLevel ends up holding the lowered category name. The unlock number is reset to -1,
        // so DisplayInfo shows no unlock line.
        var unlockLevel = string.Empty;
        var unlock = -1;
        var arrayPosition = 0;
        // If the clicked button is not found, arrayPosition stays 0 and the first slot's category
        // is used.
        for (var i = 0; i < ArsenalList.Count; i++)
        {
            if (ArsenalList[i].button == e)
            {
                arrayPosition = i;
                break;
            }
        }
        unlockLevel = ArsenalList[arrayPosition].category.ToString().ToLower();
        unlock = -1;
        m_category = unlockLevel;
        m_unlock = unlock;

        // Invoke finds the method by name after 0.2 seconds, so renaming DisplayInfo breaks this
        // call without a compile error.
        Invoke("DisplayInfo", .2f);

    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }
    /// <summary>
    /// Uses m_category as the localization key for the title and the key plus "_description" for
    /// the body; a category x gives the keys x and x_description.
    /// </summary>
    void DisplayInfo()
    {
        string imageName = m_category;


        m_descriptionTitle.key = imageName;
        m_descriptionTitle.Localize();
        m_descriptionContent.key = imageName + "_description";
        m_descriptionContent.Localize();

        // The unlocks_at_level text is a format string filled with m_unlock; a value of 0 or below
        // leaves the label empty.
        var unlock = m_unlock > 0 ? string.Format(NGUILocalization.Localize("unlocks_at_level"), m_unlock) : string.Empty;

        m_descriptionUnlock.text = unlock;
    }

    /// <summary>
    /// One weapon-category slot, filled in the Inspector; category and unlockLevel are rewritten by
    /// SetHeroInformation.
    /// </summary>
    [System.Serializable]
    public class OverviewIcon
    {
        public Transform _transform;



        public UIButtonMultiTarget button;


        public UILocalize btnDescription;
        public UISprite sprite;
        public string category;
        public int unlockLevel;
    }

    /// <summary>
    /// Attributes are read as fractions of 10. For example, 0.7 shows "7/10" and scales the bar to
    /// 133 units wide (0.7 × 190) at a fixed height of 20.
    /// </summary>
    public void SetAttributes(float p_health, float p_armor, float p_skills, float p_melee, float p_wpnHandling, float p_mobility)
    {
        lblHealth.text = Mathf.RoundToInt(p_health*10).ToString() + "/10";
        lblArmor.text = Mathf.RoundToInt(p_armor * 10).ToString() + "/10";
        lblMelee.text = Mathf.RoundToInt(p_melee * 10).ToString() + "/10";
        lblMobility.text = Mathf.RoundToInt(p_mobility * 10).ToString() + "/10";

        barHealth.transform.localScale = new Vector3(p_health * 190, 20, 1);
        barArmor.transform.localScale = new Vector3(p_armor * 190, 20, 1);
        barMelee.transform.localScale = new Vector3(p_melee * 190, 20, 1);
        barMobility.transform.localScale = new Vector3(p_mobility * 190, 20, 1); 
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        for (var i = 0; i < ArsenalList.Count; i++)
        {
            ArsenalList[i].button.OnClickEvent -= HandleOnClick;
        }
    }

    void XPTransferOnClick()
    {
        m_controller.XPTransferOnClick();
        
    }
    /// <summary>
    /// p_value is passed to both buttons. The first transfer label is hidden whatever p_value is,
    /// and the second label is left as it is.
    /// </summary>
    public void DisableXPTransferButton(bool p_value)
    {
        m_xptransferButton.DisableButton(p_value);
        m_lblCanTransferXP.gameObject.SetActive(false); ;

        m_xptransferButton2.DisableButton(p_value);
    }
}
