/*
 * Paged shop list that shows item adapters in a grid of reused cards and passes card buy and info
 * clicks on to a ShopScreenView. FillPanel stores the list and counts pages; UpdateItems then
 * fills as many pooled cards as the current page needs and hides the others, and the next and
 * previous buttons move between pages. Filter panels keep one scroll index each; every scroll or
 * SetFilterIndex call sends the whole index list to the view's RequestFiltering, which is expected
 * to call FillPanel again with the new results. The view must be set with SetView before filtering
 * or disabling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;

using Branevia.Ballistic.Presentation.View.Handler;
using Branevia.Ballistic.Presentation.Adapter;

public class ShopScreenComponent : MonoBehaviour, IGameItemHandler
{
    /// <summary>
    /// Object that has a OnClick function. This class will send the message when moving panels.
    /// </summary>
    [SerializeField]
    protected GameObject m_callInOut;

    [SerializeField]
    [Tooltip("Object used as reference for each card in the screen.")]
    protected ShopScreenCard m_reference;

    [SerializeField]
    protected ScrollablePanel m_scrPanel;

    [SerializeField]
    protected UIGrid m_grid;

    [SerializeField]
    protected UIButtonMultiTarget m_nextButton;

    [SerializeField]
    protected UIButtonMultiTarget m_previousButton;

    [SerializeField]
    protected UILabel m_lblNumberOfItems;

    [SerializeField]
    protected UILabel m_lblPageNumber;

    [SerializeField]
    protected GameObject m_goEmptyWarning;

    [SerializeField]
    protected GameObject m_goPanel;

    [Tooltip("Filters to be used for combining them together.")]
    [SerializeField]
    protected List<ScrollablePanel> m_filters;

    /// <summary>
    /// One scroll index per filter panel, in the same order as m_filters.
    /// </summary>
    [SerializeField]
    protected List<int> m_indexes;

    /// <summary>
    /// Zero in the inspector becomes 6 in Start; it is also the size of the card pool.
    /// </summary>
    [SerializeField]
    [Tooltip("Number of items to be shown on each page. Default = 6")]
    protected int m_itemsPerPage;

    private int m_currentPage;

    /// <summary>
    /// Card pool, grown up to one page of cards and reused on every page; cards are never removed
    /// here.
    /// </summary>
    private List<ShopScreenCard> m_list;

    protected ShopScreenView m_view;

    private bool m_started;

    private int m_instantiatedItems;

    private List<IItemAdapter> m_itemList;

    /// <summary>
    /// Time of the last accepted page change; used to drop page clicks that come too quickly.
    /// </summary>
    private float m_lastPageChangeTime;

    public int CurrentPage
    {
        get { return m_currentPage; }
        set
        {
            // Setting clamps the page to 1..NumberOfPages, for example 5 becomes 3 with three
            // pages, then redraws the cards and the page label.
            m_currentPage = Mathf.Clamp(value, 1, NumberOfPages);
            UpdateItems();
            SetPageNumber(m_currentPage, NumberOfPages);
        }
    }

    public int NumberOfPages { get; private set; }

    // Use this for initialization
    protected virtual void Start()
    {
        // Guarded because OnEnable also calls Start when it runs first.
        if (m_started) { return; }

        m_list = new List<ShopScreenCard>();

        // The reference card is only a template for Instantiate and is never shown itself.
        m_reference.gameObject.SetActive(false);

        if (m_itemsPerPage == 0) { m_itemsPerPage = 6; }
        m_currentPage = 1;
        NumberOfPages = 1;
        // Both handlers are removed again in OnDestroy.
        m_nextButton.OnClickEvent += HandleNextClick;
        m_previousButton.OnClickEvent += HandlePreviousClick;

        m_started = true;

        //NGUI 3.0 MultiButton component is calling OnClick events, that gets interpreted as 
        //messages being passed to the parent that has the UIButtonMessage.
        //Then another OnClick is called on anyone who is in the parent's tree. 
        //We want to get rid of the UIButtonMessage because we are using events instead.
        UIButtonMessage msg = m_previousButton.GetComponent<UIButtonMessage>();
        if (msg)
        {
            Destroy(msg);
        }
        msg = m_nextButton.GetComponent<UIButtonMessage>();
        if (msg)
        {
            Destroy(msg);
        }
    }

    //Deprecated: Use back button event instead
    public virtual bool BackButtonClick()
    {
        // Always reports the back click as not handled.
        return false;
    }

    void OnDestroy()
    {
        m_nextButton.OnClickEvent -= HandleNextClick;
        m_previousButton.OnClickEvent -= HandlePreviousClick;
    }

    void HandlePreviousClick(UIButtonColorMultiTarget e)
    {
        if (m_callInOut)
        {
            // Clicks within 0.4 s of the last page change are ignored, but only when the call
            // object is set.
            if (Time.time - m_lastPageChangeTime < 0.4f)
            {
                return;
            }

            m_lastPageChangeTime = Time.time;
            m_callInOut.SendMessage("OnClick");
        }
        // No clamp here; UpdateItems disables the previous button on page 1.
        m_currentPage--;
        SetPageNumber(m_currentPage, NumberOfPages);
        UpdateItems();
    }

    void HandleNextClick(UIButtonColorMultiTarget e)
    {
        if (m_callInOut)
        {
            if (Time.time - m_lastPageChangeTime < 0.4f)
            {
                return;
            }

            m_lastPageChangeTime = Time.time;
            m_callInOut.SendMessage("OnClick");
        }
        // The property clamps and redraws, so the next two calls repeat that work.
        CurrentPage++;
        SetPageNumber(m_currentPage, NumberOfPages);
        UpdateItems();
    }

    public void SetView(ShopScreenView p_view)
    {
        m_view = p_view;
    }

    public virtual void FillPanel(List<IItemAdapter> p_list)
    {
        // Clear resets to page 1 of 1 before the new list is shown, so every fill starts at the
        // first page.
        Clear();
        EnableEmptyLabels(p_list == null || p_list.Count == 0);
        // An empty or null list shows the empty warning and disables both paging buttons, and the
        // previous list is kept.
        if (p_list == null || p_list.Count == 0)
        {
            m_previousButton.DisableButton(true);
            m_nextButton.DisableButton(true);
            return;
        }

        m_itemList = p_list;

        // Example: 13 items at 6 per page gives 13 / 6 = 2.17, rounded up to 3 pages.
        NumberOfPages = Mathf.CeilToInt(m_itemList.Count / (float)m_itemsPerPage);

        SetNumberOfItems(m_itemList.Count);            
        SetPageNumber(m_currentPage, NumberOfPages);

        UpdateItems();
    }
    
    private void SetNumberOfItems(int p_number)
    {
        m_lblNumberOfItems.text = p_number.ToString();
    }

    private void SetPageNumber(int p_first, int p_second)
    {
        m_lblPageNumber.text = string.Format("{0}/{1}", p_first.ToString(), p_second.ToString());
    }

    private ShopScreenCard CreateCard()
    {
        // Each new card is parented to the grid with zero local position and unit scale, uses this
        // component as its click handler, and the grid is asked to reposition.
        ShopScreenCard card = UnityEngine.Object.Instantiate(m_reference) as ShopScreenCard;
        card.transform.parent = m_grid.transform;
        // localPosition instead of position, so we don't move when things are already in the screen
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        card.SetBuyItemHandler(this);
        card.gameObject.SetActive(true);
        m_grid.repositionNow = true;

        return card;
    }

    private void SetCardItem(int p_cardIndex, IItemAdapter p_item)
    {
        ShopScreenCard card = m_list[p_cardIndex];
        // The name prefix is the pool size at the moment, followed by the item name.
        card.name = string.Format("{0}_{1}", m_list.Count.ToString(), p_item.GetName());
        card.SetGameItem(p_item);
    }
    
    private void UpdateItems()
    {
        if (m_itemList == null || m_itemList.Count == 0)
        {
            return;
        }

        // Example: page 3 of 13 items at 6 per page gives base index 12 and 1 item on screen, so
        // cards 1 to 5 are hidden.
        int onScreen = m_currentPage - 1;
        int baseIndex = onScreen * m_itemsPerPage;
        int itemsInList = Mathf.Min(m_itemList.Count - baseIndex, m_itemsPerPage);

        // Cards are created lazily, only up to one page.
        while (m_list.Count < m_itemsPerPage)
        {
            m_list.Add(CreateCard());
        }
        
        for (var i = 0; i < itemsInList; i++)
        {
            IItemAdapter gameItem = m_itemList[baseIndex + i];
            SetCardItem(i, gameItem);
            
            m_list[i].gameObject.SetActive(true);
        }

        // Unused pool cards on a short last page are hidden, not destroyed.
        for (var index = itemsInList; index < m_itemsPerPage; index++)
        {
            m_list[index].gameObject.SetActive(false);
        }

        // Paging buttons are enabled only where another page exists.
        m_previousButton.isEnabled = (m_currentPage > 1);
        m_nextButton.isEnabled = (m_currentPage < NumberOfPages);
    }

    public virtual void EnableEmptyLabels(bool p_value)
    {
        // Warning and panel switch together, and only when the warning object is assigned.
        if (m_goEmptyWarning != null)
        {
            m_goEmptyWarning.SetActive(p_value);
            m_goPanel.SetActive(!p_value);
        }
    }

    public void Clear()
    {
        // Resets the labels and paging only; cards and the stored list remain.
        SetNumberOfItems(0);
        m_currentPage = 1;
        NumberOfPages = 1;
        SetPageNumber(m_currentPage, NumberOfPages);
    }

    public void OnBuyButtonClick(IItemAdapter p_gameItem)
    {
        // Both click handlers only forward to the view and log an error if none is set.
        if (m_view != null)
        {
            m_view.OnBuyButtonClick(p_gameItem);
        }
        else
        {
            Debug.LogError("ShopScreenComponent::OnButtonClick View was not set.");
        }
    }

    public void OnInfoButtonClick(IItemAdapter p_gameItem)
    {
        if (m_view != null)
        {
            m_view.OnInfoButtonClick(p_gameItem);
        }
        else
        {
            Debug.LogError("ShopScreenComponent::OnButtonClick View was not set.");
        }
    }

    protected virtual void OnEnable()
    {
        // Unity calls OnEnable before Start, so Start is run here first to set up buttons, pool
        // and page values.
        if (!m_started)
        {
            Start();
        }

        // Each enable starts with every filter at index 0 and the panels moved to match.
        InitializeFilters();
        ResetFilters();

        JumpFiltersToPositions();

        EnableListeners(true);
    }

    /// <summary>
    /// Listeners come off and indexes reset to 0 here and in the view, so the next enable starts
    /// unfiltered; this needs m_view set.
    /// </summary>
    public virtual void OnDisable()
    {
        EnableListeners(false);
        ResetFilters();
        m_view.ResetFilterIndexes();
    }

    protected virtual void InitializeFilters()
    {
        if (m_filters == null)
        {
            m_filters = new List<ScrollablePanel>();
        }

        if (m_indexes == null)
        {
            m_indexes = new List<int>();
        }

        // On a count mismatch every index is set to 0 so each filter has one entry.
        if (m_indexes.Count != m_filters.Count)
        {
            m_indexes.Clear();

            for (int i = 0; i < m_filters.Count; i++)
            {
                m_indexes.Add(0);
            }
        }
    }

    private void JumpFiltersToPositions()
    {
        for (int i = 0; i < m_filters.Count; i++)
        {
            // Only assigned, active panels are moved; inactive ones keep their position.
            if (m_filters[i] != null &&
                m_filters[i].gameObject.activeInHierarchy)
            {
                m_filters[i].JumpTo(m_indexes[i], false);
            }
        }
    }

    /// <summary>
    /// Called with true on enable and false on disable, so each panel has this listener once.
    /// </summary>
    private void EnableListeners(bool p_value)
    {
        for (int i = 0; i < m_filters.Count; i++)
        {
            if (p_value)
            {
                m_filters[i].onScroll += HandleonScroll;
            }
            else
            {
                m_filters[i].onScroll -= HandleonScroll;
            }
        }
    }

    /// <summary>
    /// Stores the scrolled panel's current offset as its index, then asks the view to filter with
    /// all indexes.
    /// </summary>
    void HandleonScroll(ScrollablePanel p_sender, int p_index)
    {
        for (int i = 0; i < m_filters.Count; i++)
        {
            if (m_filters[i] == p_sender)
            {
                m_indexes[i] = m_filters[i].GetCurrentOffset();
                break;
            }
        }

        RequestFiltering();
    }

    /// <summary>
    /// Only zeroes stored values; panels are not moved.
    /// </summary>
    protected virtual void ResetFilters()
    {
        for (int i = 0; i < m_indexes.Count; i++)
        {
            m_indexes[i] = 0;
        }
    }

    /// <summary>
    /// Used to reset filters according to a specific index.
    /// Right now this is being used exclusively by the weapon store 
    /// so the player is taken to the purchased weapon.
    /// </summary>
    /// <param name="p_filterNumber"></param>
    /// <param name="p_filterIndex"></param>
    public void SetFilterIndex(int p_filterNumber, int p_filterIndex)
    {
        // Out-of-range filter numbers are logged and ignored.
        if (p_filterNumber < 0 || p_filterNumber >= m_indexes.Count)
        {
            Debug.LogError("[ShopScreenComponent::SetFilterIndex] Invalid filter number: " + p_filterNumber);
            return;
        }

        // Filtering is requested before the panels are moved to the new index.
        m_indexes[p_filterNumber] = p_filterIndex;
        RequestFiltering();
        JumpFiltersToPositions();
    }

    public void SetFilterIndexes(List<int> p_list)
    {
        // Empty input or no filters leaves the indexes as they are.
        if (p_list == null || p_list.Count == 0)
        {
            return;
        }

        if (m_filters == null || m_filters.Count == 0)
        {
            return;
        }

        if (m_indexes == null)
        {
            m_indexes = new List<int>();
        }
        else if (m_indexes.Count != p_list.Count)
        {
            m_indexes.Clear();
        }

        // The list is copied, so later changes by the caller do not reach m_indexes, and panels
        // jump to the new positions without requesting filtering.
        if (p_list.Count == m_filters.Count)
        {
            m_indexes = new List<int>(p_list);
            JumpFiltersToPositions();
        }
        else
        {
            Debug.LogError("ShopScreenComponent::SetFilterIndexes Received list count is incompatible with UI. " +
                "Given indexes: " + p_list.Count +
                ". Supported Indexes: " + m_filters.Count);
        }
    }

    /// <summary>
    /// Sends the shared index list itself, not a copy.
    /// </summary>
    private void RequestFiltering()
    {
        m_view.RequestFiltering(m_indexes);
    }
}
