/*
 * Shows the current event's item sets and, for a selected set, its items with their owned state
 * and a count of those collected. Sets are fetched once from SeasonManager and sorted on each
 * enable. Each set's item list is resolved through GameItemContainer and cached by set name in
 * m_dictionary, which is created in Start, so lookups need Start to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.platform;

public class EventSetModalController : BallisticScreenController
{
    private List<ItemSet> m_sets;
    private Dictionary<string, List<GameItem>> m_dictionary;

    protected new EventSetModal m_view {
        get { return base.m_view as EventSetModal; }
    }

    protected override string Path {
        get { return "event_sets"; }
    }

    public string GetEventName()
    {
        return SeasonManager.Instance.GetCurrentEventName();
    }

    public void OnCloseClick()
    {
        m_view.Hide();
        QCApplication.Instance.UI.Modal.EventLevelSelect.Show();
    }

    protected override void Start()
    {
        base.Start();
        m_dictionary = new Dictionary<string, List<GameItem>>();
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        // Fetched only on the first enable; later enables reuse the stored list.
        if (m_sets == null)
            m_sets = SeasonManager.Instance.GetEventSets();

        if (m_sets == null || m_sets.Count <= 0)
        {
            // With no sets the view closes itself instead of showing an empty list.
            m_view.Hide();
            UnityEngine.Debug.LogError("No sets to populate view. Hiding it.");
        }
        else
        {
            // Sorted by ascending Quality, with ties broken by SortPriority.
            m_sets = m_sets.OrderBy(a => a.Quality).ThenBy(a => a.SortPriority).ToList();
            m_view.AddSets(m_sets);
        }
    }

    public List<GameItem> GetSetItems(ItemSet p_set)
    {
        // The cache is keyed by set name, so sets that share an ItemName also share one item list.
        if (m_dictionary.ContainsKey(p_set.ItemName))
            return m_dictionary[p_set.ItemName];

        List<GameItem> items = new List<GameItem>();
        for (int i = 0; i < p_set.ItemBundle.Count; i++)
        {
            GameItem item = GameItemContainer.Instance.GetGameItem(p_set.ItemBundle[i]);
            // Ids that resolve to no game item are dropped.
            if (item != null)
                items.Add(item);
        }

        items = items.OrderByDescending(a => a.Quality).ToList();
        // The cache keeps its own copy, so the list returned on this first call is a separate
        // list, while later calls return the cached instance itself.
        m_dictionary.Add(p_set.ItemName, new List<GameItem>(items));
        return items;
    }

    public void OnButtonClick(ItemSet p_set)
    {
        PopulateSetWindow(p_set);
    }

    private void PopulateSetWindow(ItemSet p_set)
    {
        m_view.SetSetEffect(p_set.ItemName, p_set.ItemColor);
        PopulateGrid(p_set);
        PopulateInfo(p_set);
    }

    private void PopulateInfo(ItemSet p_set)
    {
        m_view.SetCollectionDescription(SeasonManager.Instance.GetCurrentEventName());
        m_view.SetCollectionTitle(p_set.ItemName, p_set.ItemColor);
        m_view.SetPromoImage(p_set.ItemName, "promo_big");
        m_view.SetSmallIcon(GetEventName(), "icon_small");
        m_view.SetScreenTitle(GetEventName());
    }

    private void PopulateGrid(ItemSet p_set)
    {
        List<GameItem> setItems = GetSetItems(p_set);
        int amount = 0;
        for (int i = 0; i < setItems.Count; i++)
        {
            bool isOwned = false;
            var items = PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.ballistic.model.item.player.PlayerItem>(setItems[i].ItemId);
            // An item counts as owned when the first player item of its type passes IsItemOwned,
            // e.g. owning 3 of 5 set items reports 3 of 5.
            if (items != null && items.Count > 0 && PlayerItemUtils.IsItemOwned(items[0]))
            {
                isOwned = true;
                amount++;
            }
            m_view.AddItem(setItems[i], isOwned);
        }

        m_view.SetCollectedAmount(amount, setItems.Count);
        m_view.SortCards();
    }
}
