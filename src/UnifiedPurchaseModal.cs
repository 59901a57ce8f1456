/*
 * Lists the ways an item can be bought or rented and passes the chosen one to the controller.
 * Setup makes sure Start has built the type-to-panel dictionary, shows the modal, removes old
 * rows, resets the processing, confirmation, error and grid panels, and activates the left panel
 * for the purchase type. It then turns the item's price model into rows: one per currency of each
 * usable purchase option. For a bundle, the rows of every item in it are merged and sorted again.
 * Each row is cloned from a hidden template into the grid. Disabling the modal destroys the rows,
 * and enabling it refreshes the wallet labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.branevia.ballistic.model.item.game;
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;

public class UnifiedPurchaseModal : BallisticScreen {
    
    [SerializeField]
    private GameObject m_goProcessing;
    
    [SerializeField]
    private GameObject m_goError;
    
    [SerializeField]
    private GameObject m_goCancelButton;
    
    [SerializeField]
    private UnifiedConfirmationComponent m_confirmation;
    
    [SerializeField]
    private UILabel m_fundsCreditsLabel;
    
    [SerializeField]
    private UILabel m_fundsBpLabel;
    
    /// <summary>
    /// Left panels, one per purchase type. Start indexes them by their Type, so two panels with the
    /// same Type would make Dictionary.Add throw.
    /// </summary>
    [SerializeField]
    private List<UnifiedBuyItemComponent> m_leftComponentList;
    
    [SerializeField]
    private UIGrid m_grid;
    
    [SerializeField]
    private UnifiedPurchaseListComponent m_reference;
    
    private List<UnifiedPurchaseListComponent> m_purchaseOptions;
    
    private Dictionary<PurchaseType, UnifiedBuyItemComponent> m_leftDictionary;
    
    /// <summary>
    /// Set once Start has run, so a Start forced early by Setup is not repeated when Unity calls
    /// Start itself.
    /// </summary>
    private bool m_started;
    
    /// <summary>
    /// Purchase type from the last Setup. It picks which left panel is active, which CanBuyGameItem
    /// check applies and what Buy sends.
    /// </summary>
    private PurchaseType m_type;
    
    protected UnifiedPurchaseModalController m_controller {
        get {
            return base.m_controller as UnifiedPurchaseModalController;
        }
    }
    
    public void ShowProcessing(bool p_value) {
        m_goProcessing.gameObject.SetActive(p_value);
    }
    
    public void ShowConfirmation(PurchaseType p_type, bool p_value, bool p_equip=false) {
        m_confirmation.gameObject.SetActive(p_value);
        m_confirmation.SetConfirmation(p_type);
    }
    
    public void ShowCancelButton(bool p_value) {
        m_goCancelButton.SetActive(p_value);
    }
    
    public void ShowPurchaseGrid(bool p_value) {
        m_grid.gameObject.SetActive(p_value);
    }
    
    public void ShowError(bool p_value) {
        m_goError.SetActive(p_value);
    }
    
    protected override void OnEnable() {
        base.OnEnable();
        UpdateFunds();
    }
    
    protected override void Start() {
        if (m_started) {
            return;
        }
        base.Start();
        // The template stays hidden; only its clones are shown in the grid.
        m_reference.gameObject.SetActive(false);
        m_purchaseOptions = new List<UnifiedPurchaseListComponent>();
        m_leftDictionary = new Dictionary<PurchaseType, UnifiedBuyItemComponent>();
        for (int x = 0; (x < m_leftComponentList.Count); x++) {
            m_leftDictionary.Add(m_leftComponentList[x].Type, m_leftComponentList[x]);
        }
        m_started = true;
    }
    
    protected override void OnDisable() {
        base.OnDisable();
        Clear();
    }
    
    private void Clear() {
        for (int x = 0; (x < m_purchaseOptions.Count); x++) {
            UnityEngine.Object.Destroy(m_purchaseOptions[x].gameObject);
        }
        m_purchaseOptions.Clear();
    }
    
    private void SetLeftInfo(PurchaseType p_type, GameItem p_item, string p_heroKey, int p_count = 0) {
        // Turns off the panel of the previous type before switching to the new one.
        if (m_leftDictionary.ContainsKey(m_type)) {
            m_leftDictionary[m_type].Activate(false);
        }
        m_type = p_type;
        if (!m_leftDictionary.ContainsKey(p_type)) {
            // For a type with no panel the modal is hidden, but m_type is still updated and Setup
            // goes on to build the rows.
            Debug.LogError(string.Format("UnifiedPurchaseModal::SetIconInfo This modal doesn\'t have an implementation for : {0}. Hiding modal now.", p_type));
            this.Hide();
        }
        else {
            m_leftDictionary[p_type].Activate(true);
            m_leftDictionary[p_type].Setup(p_item, p_heroKey, p_count);
        }
    }
    
    public void Setup(PurchaseType p_type, com.branevia.ballistic.model.item.game.GameItem p_item, string p_heroKey=null, int p_count=0) {
        if (!m_started) {
            this.Start();
        }
        if (!this.IsVisible) {
            Show();
        }
        // Old rows are destroyed first so that rows from a previous item never mix with the new
        // ones.
        Clear();
        ShowCancelButton(true);
        ShowProcessing(false);
        ShowConfirmation(p_type, false, false);
        ShowError(false);
        ShowPurchaseGrid(true);
        SetLeftInfo(p_type, p_item, p_heroKey, p_count);
        List<UnifiedPurchaseListInfo> list;
        // A bundle lists item ids, and each id is looked up in GameItemContainer. Its rows use the
        // item name rather than the period as description, so the buyer can tell the items apart.
        if ((p_item is com.branevia.ballistic.model.item.game.bundle.PurchaseList)) {
            list = new List<UnifiedPurchaseListInfo>();
            com.branevia.ballistic.model.item.game.bundle.PurchaseList purchaseList = (p_item as com.branevia.ballistic.model.item.game.bundle.PurchaseList);
            System.Collections.Generic.IList<System.String> itemIdList = purchaseList.ItemBundle;
            System.Collections.Generic.IEnumerator<System.String> itemListEnumerator = itemIdList.GetEnumerator();
            try {
                while (itemListEnumerator.MoveNext()) {
                    string item = itemListEnumerator.Current;
                    com.branevia.ballistic.model.item.game.GameItem gameItem = com.branevia.platform.GameItemContainer.Instance.GetGameItem(item);
                    System.Collections.Generic.IList<UnifiedPurchaseListInfo> infoList = GetPurchaseInfoList(gameItem, p_count, false);
                    list.AddRange(infoList);
                }
            }
            finally {
                // Disposes the enumerator whether or not the loop throws, as a foreach loop would.
                System.IDisposable listEnumratorDisposer = (itemListEnumerator as System.IDisposable);
                if ((listEnumratorDisposer != null)) {
                    listEnumratorDisposer.Dispose();
                }
            }
            // Each item's rows were sorted on their own, so the merged list is sorted once more.
            list = SortList(list);
        }
        else {
            list = GetPurchaseInfoList(p_item, p_count, true);
        }
        SetPurchaseOptions(list);
    }
    
    /// <summary>
    /// p_count indexes each currency's price list, so it must lie within that list for every
    /// currency reached.
    /// </summary>
    private List<UnifiedPurchaseListInfo> GetPurchaseInfoList(com.branevia.ballistic.model.item.game.GameItem p_item, int p_count, bool p_descriptionIsPeriod=true) {
        List<UnifiedPurchaseListInfo> newList = new List<UnifiedPurchaseListInfo>();
        System.Collections.Generic.IList<com.branevia.ballistic.model.settings.pricemodel.PurchaseOption> options = GameItemUtils.GetPriceModel(p_item).PurchaseOptions;
        {
            int index = 0;
            for (; (index < options.Count); index = (index + 1)) {
                com.branevia.ballistic.model.settings.pricemodel.PurchaseOption op = options[index];
                // Options without any payment currency give no rows.
                if (((op.PaymentOptions == null) 
                            || (op.PaymentOptions.Count == 0))) {
                    continue;
                }
                // Invalid periods are skipped, and so are non-permanent ones whose duration is
                // zero or less; permanent ones are kept whatever their duration.
                if (((op.PurchasePeriod.Mode == com.branevia.ballistic.model.settings.pricemodel.PeriodMode.Invalid) 
                            || ((op.PurchasePeriod.Duration <= 0) 
                            && (op.PurchasePeriod.Mode != com.branevia.ballistic.model.settings.pricemodel.PeriodMode.Permanent)))) {
                    continue;
                }
                System.Collections.Generic.Dictionary<com.branevia.platform.InGameCurrency, System.Collections.Generic.List<System.Int32>> totalPrices = op.PaymentOptions;
                System.Collections.Generic.Dictionary<com.branevia.platform.InGameCurrency, System.Collections.Generic.List<System.Int32>>.Enumerator totalPricesEnumerator = totalPrices.GetEnumerator();
                try {
                    while (totalPricesEnumerator.MoveNext()) {
                        System.Collections.Generic.KeyValuePair<com.branevia.platform.InGameCurrency, System.Collections.Generic.List<System.Int32>> currencyAndPrice = totalPricesEnumerator.Current;
                        // A negative price at p_count stops the currency loop for this option,
                        // which drops that currency and any not yet visited. For example, prices
                        // [100, -1] with p_count 1 give no row from that point on.
                        if ((currencyAndPrice.Value[p_count] < 0)) {
                            break;
                        }
                        UnifiedPurchaseListInfo info = new UnifiedPurchaseListInfo();
                        info.Item = p_item;
                        info.Currency = currencyAndPrice.Key;
                        info.Price = currencyAndPrice.Value[p_count];
                        // Platinum rows are always marked affordable; every other currency is
                        // checked against the Credits balance.
                        if ((info.Currency == com.branevia.platform.InGameCurrency.Platinum)) {
                            info.HasMoney = true;
                        }
                        else {
                            info.HasMoney = (m_controller.GetWalletAmount(com.branevia.platform.InGameCurrency.Credits) >= info.Price);
                        }
                        info.PurchasePeriod = op.PurchasePeriod;
                        info.RestrictionLevel = p_item.GetLevelRequirement(info.Currency);
                        info.CanBuy = CanBuyGameItem(p_item, info.RestrictionLevel);
                        // Any period that is not permanent counts as a rent, so a 7-day option
                        // gives Rent and a permanent one gives Buy.
                        info.PurchaseType = ((op.PurchasePeriod.Mode != com.branevia.ballistic.model.settings.pricemodel.PeriodMode.Permanent) ? PurchaseMethod.Rent : PurchaseMethod.Buy);
                        info.DurationDays = op.PurchasePeriod.Duration;
                        if (p_descriptionIsPeriod) {
                            info.Description = PurchasePeriodUtils.GetPurchaseLocalizationString(op.PurchasePeriod);
                        }
                        else {
                            info.Description = Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedGameItemName(p_item);
                        }
                        info.DescriptionIsPeriod = p_descriptionIsPeriod;
                        newList.Add(info);
                    }
                }
                finally {
                    System.IDisposable totalPriceEnumeratorDisposer = (totalPricesEnumerator as System.IDisposable);
                    if ((totalPriceEnumeratorDisposer != null)) {
                        totalPriceEnumeratorDisposer.Dispose();
                    }
                }
            }
        }
        return SortList(newList);
    }
    
    private List<UnifiedPurchaseListInfo> SortList(List<UnifiedPurchaseListInfo> p_list) {
        // Sorts by currency, highest enum value first, then by ascending price within a currency.
        // For example, Credits rows at 500 and 200 list 200 first.
        return p_list.OrderByDescending(a => a.Currency).ThenBy(a => a.Price).ToList();
    }
    
    private bool CanBuyGameItem(com.branevia.ballistic.model.item.game.GameItem p_item, int p_restrictionLevel) {
        // The check follows the modal's purchase type, not the item's own class. The as-casts give
        // null when the item does not match that type.
        if ((this.m_type == PurchaseType.Weapon)) {
            return GameItemUtils.CanBuyWeapon((p_item as com.branevia.ballistic.model.item.game.weapon.Weapon), p_restrictionLevel);
        }
        else {
            if ((this.m_type == PurchaseType.Skin)) {
                return GameItemUtils.CanBuySkin((p_item as com.branevia.ballistic.model.item.game.hero.HeroSkin), p_restrictionLevel);
            }
            else {
                // Other purchase types only need some hero at the restriction level.
                return PlayerItemUtils.HasAnyHeroAtLevel(p_restrictionLevel);
            }
        }
    }
    
    private void SetPurchaseOptions(List<UnifiedPurchaseListInfo> p_info) {
        for (int x = 0; (x < p_info.Count); x++) {
            UnifiedPurchaseListComponent entry = (UnifiedPurchaseListComponent)UnityEngine.Object.Instantiate(m_reference);
            // Each row is named by its duration in days, and a duration of -1 is named "0".
            entry.name = ((p_info[x].DurationDays == -1) ? "0" : p_info[x].DurationDays.ToString());
            entry.transform.parent = m_grid.transform;
            entry.transform.localPosition = m_reference.transform.localPosition;
            entry.transform.localScale = m_reference.transform.localScale;
            entry.SetupEntry(this, p_info[x]);
            // Odd rows (1, 3, 5 and so on) get the alternate background for striping.
            entry.SetBgOnOff(((x % 2) != 0));
            m_purchaseOptions.Add(entry);
            entry.gameObject.SetActive(true);
        }
        // Asks the grid to lay out the new children.
        m_grid.repositionNow = true;
    }
    
    public void UpdateFunds() {
        // "N0" shows whole numbers with the group separators of the current culture, such as
        // 12,345.
        m_fundsBpLabel.text = m_controller.GetWalletAmount(com.branevia.platform.InGameCurrency.Platinum).ToString("N0");
        m_fundsCreditsLabel.text = m_controller.GetWalletAmount(com.branevia.platform.InGameCurrency.Credits).ToString("N0");
    }
    
    public void Buy(UnifiedPurchaseListInfo p_info) {
        // Sends the stored m_type together with the row's item, currency and period.
        m_controller.Buy(m_type, p_info.Item, p_info.Currency, p_info.PurchasePeriod);
    }
    
    private void OnCancelClick() {
        m_controller.OnCancelClick();
    }
    
    private void OnContinueClick() {
        m_controller.OnContinueClick();
    }
    
    private void OnTryAgainClick() {
        // Restores the purchase choice panels after an error without rebuilding the rows.
        ShowCancelButton(true);
        ShowPurchaseGrid(true);
        ShowError(false);
        ShowProcessing(false);
    }
}
