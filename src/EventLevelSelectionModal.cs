/*
 * Fills an event-specific level selection screen on top of the bracket lists kept by
 * LevelSelectionModal. Every text comes from localization keys built from the current event name,
 * which is read once from the controller and then cached. OnEnable refreshes the titles, icons and
 * tint, while the controller pushes ticket counts, bracket costs, set progress and completion
 * state through the public setters. Button handlers only forward to the typed controller, so a
 * controller of the expected type must be attached before they run.
 */
using System;
using System.Collections.Generic;

using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.bundle;
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;
using Branevia.Ballistic.Presentation.Controller;

using UnityEngine;

public class EventLevelSelectionModal : LevelSelectionModal
{
    /// <summary>
    /// Backing store for m_currentEventName; null means the name has not been fetched yet.
    /// </summary>
    private string _currentEventName;

    [SerializeField]
    private UILabel m_lblTitle;
    [SerializeField]
    private UILabel m_lblDate;
    [SerializeField]
    private UILabel m_lblDescription;
    [SerializeField]
    private DynamicIconComponent m_iconSmall;
    [SerializeField]
    private DynamicIconComponent m_iconEventLeft;
    [SerializeField]
    private DynamicIconComponent m_iconEventRight;
    [SerializeField]
    private DynamicIconComponent m_iconEventTop;
    [SerializeField]
    private UILabel m_lblEventSets;
    [SerializeField]
    private List<UILabel> m_lblBracketButtons;
    [SerializeField]
    private UILabel m_lblTicketAmount;
    [SerializeField]
    private UILabel m_lblTicketLeft;
    [SerializeField]
    private UILabel m_lblTicketFrequency;
    [SerializeField]
    private UILabel m_lblGetMoreTickets;
    [SerializeField]
    private UILabel m_lblAboutEvent;
    [SerializeField]
    private UILabel m_lblCheckProgress;
    [SerializeField]
    private UILabel m_lblCollectedAllItems;
    [SerializeField]
    private UILabel m_lblBracketDescription;
    [SerializeField]
    private List<UIButtonMultiTarget> m_btnBrackets;
    [SerializeField]
    private List<EventLevelSetComponent> m_sets;
    [SerializeField]
    private List<UILabel> m_lblOrs;
    [SerializeField]
    private List<GameObject> m_goCompleted;
    [SerializeField]
    private List<GameObject> m_goNotCompleted;
    [SerializeField]
    private List<UISprite> m_spritesToColorize;

    /// <summary>
    /// Hides the base controller with a typed view of it. The as-cast yields null if the attached
    /// controller is of another type, and every call through it would then fail.
    /// </summary>
    protected new EventLevelSelectionModalController m_controller
    {
        get { return base.m_controller as EventLevelSelectionModalController; }
    }

    /// <summary>
    /// Fetched from the controller on the first read and reused afterwards, so the controller must
    /// already be set when the first key is built. Assigning null makes the next read fetch the
    /// name again.
    /// </summary>
    private string m_currentEventName
    {
        get
        {
            if (_currentEventName == null)
            {
                _currentEventName = m_controller.GetEventName();
            }

            return _currentEventName;
        }
        set
        {
            _currentEventName = value;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Runs after base.OnEnable so that the texts, icons and tint are rebuilt every time the
        // modal is shown.
        UpdateEventInfo();
    }

    private void UpdateEventInfo()
    {
        // The key is built in two passes. For an event named foo, the first Format gives
        // event_foo_level and the appended suffix makes event_foo_level_{0}. Each later Format
        // fills that slot, so title gives event_foo_level_title.
        string _baseKey = string.Format("event_{0}_level", m_currentEventName);

        _baseKey += "_{0}";

        m_lblTitle.text = NGUILocalization.Localize(string.Format(_baseKey, "title"));
        m_lblDate.text = SeasonManager.Instance.GetLocalizedEventDuration();
        m_lblDescription.text = NGUILocalization.Localize(string.Format(_baseKey, "description"));
        m_lblEventSets.text = NGUILocalization.Localize(string.Format(_baseKey, "sets"));
        m_lblGetMoreTickets.text = NGUILocalization.Localize(string.Format(_baseKey, "get_tickets"));
        m_lblAboutEvent.text = NGUILocalization.Localize(string.Format(_baseKey, "about"));
        m_lblCheckProgress.text = NGUILocalization.Localize(string.Format(_baseKey, "progress"));
        m_lblBracketDescription.text = NGUILocalization.Localize(string.Format(_baseKey, "subtitle"));
        // The outer pattern comes from a shared key, and the localized event title fills its first
        // placeholder.
        m_lblCollectedAllItems.text = string.Format(NGUILocalization.Localize("event_finished_you_collected_all_event_items"),
                                                    NGUILocalization.Localize(string.Format(_baseKey, "title")));

        m_iconSmall.SetEventTexture(m_currentEventName, "icon_small");
        m_iconEventLeft.SetEventTexture(m_currentEventName, "promo_image_left");
        m_iconEventRight.SetEventTexture(m_currentEventName, "promo_image_right");
        m_iconEventTop.SetEventTexture(m_currentEventName, "promo_image_top");

        ColorizeSprites();
    }

    private void ColorizeSprites()
    {
        // Only red, green and blue are copied from the event colour; each sprite keeps its own
        // alpha, so a faded sprite stays faded.
        Color _color = SeasonManager.Instance.GetCurrentEventColor();

        for (int i = 0; i < m_spritesToColorize.Count; i++)
        {
            Color _colorSprite = m_spritesToColorize[i].color;
            _colorSprite.r = _color.r;
            _colorSprite.g = _color.g;
            _colorSprite.b = _color.b;

            m_spritesToColorize[i].color = _colorSprite;
        }
    }

    /// <summary>
    /// True shows the completed widgets and hides the not-completed ones, and false does the
    /// reverse, so the two groups are never active together.
    /// </summary>
    public void ShowCompletedInformation(bool p_value)
    {
        foreach (GameObject goCompleted in m_goCompleted)
        {
            goCompleted.SetActive(p_value);
        }

        foreach (GameObject goNotCompleted in m_goNotCompleted)
        {
            goNotCompleted.SetActive(!p_value);
        }
    }

    public void SetTicketAmount(long p_amount)
    {
        // N0 formats with the current culture's group separators and no decimals, so 12345 becomes
        // 12,345 under an English culture. The same text is used in both labels.
        string value = p_amount.ToString("N0");

        m_lblTicketLeft.text = string.Format(NGUILocalization.Localize(string.Format("event_{0}_level_tickets_left", m_currentEventName)),
                                             value);
        m_lblTicketAmount.text = value;
    }

    public void SetTicketFrequency(int p_amount, int p_hours)
    {
        // The localized pattern receives the ticket amount as its first placeholder and the hours
        // as its second.
        m_lblTicketFrequency.text = string.Format(NGUILocalization.Localize(string.Format("event_{0}_level_ticket_frequency", m_currentEventName)),
                                                  p_amount, p_hours);
    }

    public void SetTicketCostPerBracket(int p_bracket, int p_cost)
    {
        // p_bracket indexes the label list directly, so it must be in range for
        // m_lblBracketButtons.
        m_lblBracketButtons[p_bracket].text = string.Format(NGUILocalization.Localize(string.Format("event_{0}_level_match_cost", m_currentEventName)),
                                                            p_cost);
    }

    public void EnableBracketMatch(int p_bracket, bool p_enable)
    {
        // The match stays disabled unless enabling was requested and the bracket's list holds at
        // least one hero; for example, p_enable true with an empty hero list still disables it.
        // The same index must be valid in m_levelList, which comes from the base class, and in
        // m_btnBrackets and m_lblOrs.
        bool _disabled = !(p_enable && m_levelList[p_bracket].ListOfHeroes.Count > 0);
        m_btnBrackets[p_bracket].DisableButton(_disabled);
        // The matching or-label is greyed together with its button so that both read as disabled.
        m_lblOrs[p_bracket].color = _disabled ? ColorMapper.Instance.GetDisabledColor() : ColorMapper.Instance.GetWhiteColor();
    }

    public void SetSpecialSetNameAndAmount(int p_index, string p_itemName, int p_amount, int p_total, Color p_color)
    {
        // An out-of-range index throws, and the message includes that index.
        if (p_index < 0 || p_index >= m_sets.Count)
            throw new IndexOutOfRangeException("We only support 2 sets at this screen. Trying to get index: " + p_index);

        EventLevelSetComponent _set = m_sets[p_index];

        _set.SetTitle(NGUILocalization.Localize(string.Format("item_{0}_name", p_itemName)));
        // The event's collection pattern is filled with the owned amount and then the total, so 3
        // and 5 go into its first and second placeholders.
        _set.SetDescription(string.Format(NGUILocalization.Localize(string.Format("event_{0}_level_collection_amount", m_currentEventName)), p_amount, p_total));
        _set.SetIcon(p_itemName);
        _set.SetColor(p_color);
    }

    /// <summary>
    /// These handlers only relay to the controller. The bracket handlers call the event-specific
    /// controller methods, not the base SelectedLevel.
    /// </summary>
    private void OnEventFirstBracketClick()
    {
        m_controller.OnEventFirstBracketClick();
    }

    private void OnEventSecondBracketClick()
    {
        m_controller.OnEventSecondBracketClick();
    }

    private void OnCheckProgressClick()
    {
        m_controller.OnCheckProgressClick();
    }

    private void OnGetMoreTicketsClick()
    {
        m_controller.OnGetMoreTicketsClick();
    }

    private void OnAboutEventClick()
    {
        m_controller.OnAboutEventClick();
    }
}
