/*
 * Lists an event's item sets as buttons and shows a grid of item cards for the selected set,
 * together with its title, collection count, description and set bonus. Buttons and cards are
 * clones of inactive reference objects placed under NGUI grids. AddSets rebuilds the buttons and
 * simulates a click on the first one. OnButtonClick then clears the cards, deselects the other
 * buttons and hands the chosen set to the controller; cards arrive through AddItem and are ordered
 * by SortCards. The lists exist only after Start, which AddSets triggers itself when it is called
 * first.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.bundle;
using Branevia.Ballistic.Presentation.Controller;
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;

using UnityEngine;

public class EventSetModal : BallisticScreen
{
    [SerializeField]
    private UILabel m_lblTitle;
    [SerializeField]
    private DynamicIconComponent m_smallIcon;
    [SerializeField]
    private DynamicIconComponent m_promoIcon;
    [SerializeField]
    private UILabel m_lblCurrentSetTitle;
    [SerializeField]
    private UILabel m_lblCurrentItemsCollected;
    [SerializeField]
    private UILabel m_lblCurrentSetDescription;
    [SerializeField]
    private UIGrid m_gridCards;
    [SerializeField]
    private EventSetCard m_referenceCard;
    [SerializeField]
    private UIGrid m_gridSets;
    [SerializeField]
    private EventSetButton m_referenceSet;
    [SerializeField]
    private UIScrollBar m_scroll;
    [SerializeField]
    private UILabel m_setEffectLabel;
    [SerializeField]
    private UISprite m_setEffectBorder;
    [SerializeField]
    private UISprite m_setEffectBg;
    [SerializeField]
    private GameObject m_setBonusContainer;

    /// <summary>
    /// Live clones in creation order; created in Start, so they are null before Start runs.
    /// </summary>
    private List<EventSetCard> m_cards;
    private List<EventSetButton> m_sets;

    private bool m_started; //In case Awake/Start are called more than once.

    protected new EventSetModalController m_controller
    {
        get { return base.m_controller as EventSetModalController; }
    }

    /// <summary>
    /// The guard stops a second call, such as the one AddSets makes before Unity's own Start, from
    /// resetting the lists or running base.Start twice.
    /// </summary>
    protected override void Start()
    {
        if (m_started)
            return;

        base.Start();

        // Hiding the references keeps them out of the layout. Clones copy this inactive state, and
        // AddToGrid activates them.
        m_referenceCard.gameObject.SetActive(false);
        m_referenceSet.gameObject.SetActive(false);
        m_cards = new List<EventSetCard>();
        m_sets = new List<EventSetButton>();
        m_started = true;
    }

    public void AddSets(List<ItemSet> p_sets)
    {
        if (!m_started)
            Start();

        // Clear destroys the old cards and buttons, so repeated calls do not stack sets.
        Clear();

        for (int i = 0; i < p_sets.Count; i ++)
        {
            AddSet(p_sets[i]);
        }

        // Selecting the first set loads its cards at once; with an empty p_sets this index throws.
        m_sets[0].SimulateClick();
    }

    private void AddSet(ItemSet p_set)
    {
        EventSetButton _item = Instantiate(m_referenceSet) as EventSetButton;
        // Names combine the button's position with the set's item name, so a first set whose item
        // name is X becomes 0_X.
        _item.name = string.Format("{0}_{1}", m_sets.Count, p_set.ItemName);
        _item.SetView(this);
        _item.SetItem(p_set);
        m_sets.Add(_item);
        AddToGrid(_item.transform, m_gridSets);
    }

    public void AddItem(GameItem p_item, bool p_hasIt)
    {
        EventSetCard _item = Instantiate(m_referenceCard) as EventSetCard;
        _item.name = p_item.ItemName;
        _item.SetItem(p_item, p_hasIt);
        m_cards.Add(_item);
        AddToGrid(_item.transform, m_gridCards);
    }

    private void Clear()
    {
        ClearCards();
        ClearSets();
    }

    private void ClearCards()
    {
        for (int i = 0; i < m_cards.Count; i++)
        {
            // Cards are hidden before they are destroyed because Destroy only takes effect at the
            // end of the frame, and the grid would otherwise still see them when it repositions.
            m_cards[i].gameObject.SetActive(false);
        }

        ClearList(m_cards);
    }

    private void ClearSets()
    {
        ClearList(m_sets);
    }

    /// <summary>
    /// Destroys each element's GameObject, not just the component, and then empties the list so
    /// that no destroyed reference remains in it.
    /// </summary>
    private void ClearList<T>(List<T> t_list) where T : MonoBehaviour
    {
        for (int i = 0; i < t_list.Count; i ++)
        {
            Destroy(t_list[i].gameObject);
        }

        t_list.Clear();
    }

    private void AddToGrid(Transform p_transform, UIGrid p_grid)
    {
        // After reparenting, the local transform is reset so that the clone sits at the grid
        // origin with unit scale; repositionNow then makes the grid lay it out on its next update.
        p_transform.parent = p_grid.transform;
        p_transform.localPosition = Vector3.zero;
        p_transform.localRotation = Quaternion.identity;
        p_transform.localScale = Vector3.one;
        p_transform.gameObject.SetActive(true);
        p_grid.repositionNow = true;
    }

    public void SortCards()
    {
        // Collects the cards from the grid's children rather than from m_cards;
        // GetComponentsInChildren skips inactive objects by default.
        List<EventSetCard> _list = new List<EventSetCard>(m_gridCards.GetComponentsInChildren<EventSetCard>());

        // Higher priority comes first, and equal priorities fall back to ascending ItemName.
        _list.Sort(delegate (EventSetCard x, EventSetCard y) 
        {
            int _itemXSortPriority = GetItemSortPriority(x.GetItem());
            int _itemYSortPriority = GetItemSortPriority(y.GetItem());

            if (_itemXSortPriority > _itemYSortPriority)
            {
                return -1;
            }
            else if (_itemXSortPriority < _itemYSortPriority)
            {
                return 1;
            }

            return x.GetItem().ItemName.CompareTo(y.GetItem().ItemName);
        });

        for (int i = 0; i < _list.Count; i++)
        {
            // The position prefix, such as 03_, makes the grid's name-based sort follow the
            // computed order.
            _list[i].name = i.ToString("00") + "_" + _list[i].name;
        }

        m_gridCards.sorted = true;
        m_gridCards.repositionNow = true;
    }

    /// <summary>
    /// Vanity items score 1000 and weapons 500. Melee weapons add 200, explosives add 100, and
    /// other weapons add ten times their category. Quality is added to every item, and any other
    /// item scores its quality alone. For example, an explosive of quality 3 scores 500 + 100 + 3 =
    /// 603.
    /// </summary>
    private int GetItemSortPriority(GameItem p_item)
    {
        int _priority = 0;

        if (p_item is com.branevia.ballistic.model.item.game.hero.VanityItem)
        {
            _priority = 1000;
        }
        else if (p_item is com.branevia.ballistic.model.item.game.weapon.Weapon)
        {
            _priority = 500;
            com.branevia.ballistic.model.item.game.weapon.Weapon _weapon = p_item as com.branevia.ballistic.model.item.game.weapon.Weapon;

            if (_weapon.Type == WeaponType.MeleeWeapon)
            {
                _priority += 200;
            }
            else if (_weapon.Type == WeaponType.Explosive)
            {
                _priority += 100;
            }
            else
            {
                _priority += 10 * (int)_weapon.Category;
            }
        }

        _priority += (int)p_item.Quality;

        return _priority;
    }

    public void OnButtonClick(EventSetButton p_button)
    {
        // The old cards are removed before the controller is given the new set, and the scroll bar
        // is reset to its start.
        ClearCards();
        DeactivateButtons(p_button);
        m_scroll.scrollValue = 0;
        m_controller.OnButtonClick(p_button.GetItemSet());
    }

    private void DeactivateButtons(EventSetButton p_button)
    {
        for (int i = 0; i < m_sets.Count; i++)
        {
            if (p_button == m_sets[i])
            {
                continue;
            }

            m_sets[i].DeselectClick();
        }
    }

    private void OnCloseClick()
    {
        m_controller.OnCloseClick();
    }

    public void SetCollectedAmount(int p_owned, int p_total)
    {
        m_lblCurrentItemsCollected.text = string.Format(NGUILocalization.Localize("event_halloween_2014_level_collection_amount"), p_owned, p_total);
    }

    public void SetCollectionDescription(string p_eventName)
    {
        m_lblCurrentSetDescription.text = NGUILocalization.Localize(string.Format("event_{0}_level_sets_description", p_eventName));
    }

    public void SetCollectionTitle(string p_itemName, Color p_color)
    {
        m_lblCurrentSetTitle.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_itemName));
        m_lblCurrentSetTitle.color = p_color;
    }

    public void SetScreenTitle(string p_eventName)
    {
        m_lblTitle.text = NGUILocalization.Localize(string.Format("event_{0}_collection_title", p_eventName));
    }

    public void SetPromoImage(string p_setName, string p_itemName)
    {
        m_promoIcon.SetCollectionSetTexture(p_setName, p_itemName);
    }

    public void SetSmallIcon(string p_eventName, string p_iconName)
    {
        m_smallIcon.SetEventTexture(p_eventName, p_iconName);
    }

    public void SetSetEffect(string p_setName, Color p_color)
    {
        // An empty result hides the bonus container; otherwise the text is set and the container
        // is shown. The activeSelf checks only avoid redundant SetActive calls.
        string _text = NGUILocalization.Localize("set_effect_" + p_setName, true);

        if (String.IsNullOrEmpty(_text))
        {
            if (m_setBonusContainer.activeSelf)
                m_setBonusContainer.SetActive(false);
        }
        else
        {
            m_setEffectLabel.text = _text;

            if (!m_setBonusContainer.activeSelf)
                m_setBonusContainer.SetActive(true);
        }

        // The colours are applied in both branches, even while the container is hidden.
        m_setEffectBorder.color = p_color;
        m_setEffectBg.color = p_color;
    }
}
