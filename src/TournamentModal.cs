/*
 * Shows the tournament event window: up to four dated headers, the hero list, level and rating
 * requirements, a weapon prize, and a bottom label. That label either counts down to the next
 * tournament or asks the player to wait. Clear empties the headers, requirements, prize and hero
 * list so that AddHeader, AddHero, SetLevelRequirement and the other setters can fill them again.
 * Update ticks the countdown once per second, starting from the seconds given to SetBottomLabel.
 * Clicks and view refreshes go to the cast controller, and Awake hands this view to the hero list
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TournamentModal : BallisticScreen, IBracketList {
    
    [SerializeField]
    private TournamentHeaderComponent m_reference;
    
    private List<TournamentHeaderComponent> m_headerList;
    
    [SerializeField]
    private UIGrid m_grid;
    
    [SerializeField]
    private GameObject m_goLoser;
    
    [SerializeField]
    private GameObject m_goWinner;
    
    [SerializeField]
    private GameObject m_goNoEventsNow;
    
    [SerializeField]
    private GameObject m_goEventHappening;
    
    [SerializeField]
    private UIButtonMultiTarget m_button;
    
    [SerializeField]
    private BracketListComponent m_levelComponent;
    
    [SerializeField]
    private UILabel m_requirements;
    
    [SerializeField]
    private GunPrize m_gunPrize;
    
    [SerializeField]
    private GameObject m_goTournamentBegins;
    
    [SerializeField]
    private UILabel m_lblTournamentBeginsTime;
    
    [SerializeField]
    private UILabel m_lblWaitNextTournament;
    
    /// <summary>
    /// Cap on headers, set to 4 in Awake; m_headerCount counts the headers added since the last
    /// Clear.
    /// </summary>
    private int m_headerSpace;
    
    private int m_headerCount;
    
    /// <summary>
    /// Seconds left before the next tournament begins. Update decrements it while it stays above
    /// zero, and m_counter holds the fraction of a second carried between frames.
    /// </summary>
    private long m_seconds;
    
    private float m_counter;
    
    protected TournamentModalController m_controller {
        get {
            return base.m_controller as TournamentModalController;
        }
    }
    
    protected override void Awake() {
        base.Awake();
        m_levelComponent.SetView(this);
        m_headerList = new List<TournamentHeaderComponent>();
        // Once four headers exist, HasSpace returns false and AddHeader ignores further calls
        // until Clear resets the count.
        m_headerSpace = 4;
    }
    
    public void AddHero(string p_heroName, int p_level) {
        m_levelComponent.SetHero(p_heroName, p_level);
    }
    
    public bool HasSpace() {
        return (m_headerCount < m_headerSpace);
    }
    
    /// <summary>
    /// p_status picks the text. A value of -1 shows the event as closed, 0 shows it as ending with
    /// a countdown timer of p_seconds, and any other value shows it as available at the time of
    /// p_date.
    /// </summary>
    public void AddHeader(DateTime p_date, string p_eventName, int p_status, long p_seconds=0) {
        if (HasSpace()) {
            m_headerCount++;
            TournamentHeaderComponent headerComponent = (TournamentHeaderComponent)UnityEngine.Object.Instantiate(m_reference);
            headerComponent.transform.parent = m_grid.transform;
            headerComponent.transform.localScale = m_reference.transform.localScale;
            headerComponent.transform.localPosition = m_reference.transform.localPosition;
            headerComponent.name = m_headerCount.ToString();
            m_grid.repositionNow = true;
            // Shifts the grid left by 150 units per extra header plus 50: one header puts it at x
            // = -50, and three put it at x = -350.
            m_grid.transform.localPosition = new Vector3(-(150 * (m_headerCount - 1) + 50), m_grid.transform.localPosition.y, m_grid.transform.localPosition.z);
            headerComponent.gameObject.SetActive(true);
            // "d" and "t" are the short date and short time patterns of the current culture.
            headerComponent.SetDate(p_date.ToString("d"));
            headerComponent.SetView(this);
            switch (p_status) {
                    case -1:
                        headerComponent.SetDescription(string.Format(NGUILocalization.Localize("events_tournament_is"), p_eventName));
                        headerComponent.SetTime(NGUILocalization.Localize("events_tournament_closed"));
                        break;
                    case 0:
                        headerComponent.SetDescription(string.Format(NGUILocalization.Localize("events_tournament_ends_in"), p_eventName));
                        headerComponent.SetTime(p_date.ToString("t"));
                        //timer, seconds till ending tournament
                        headerComponent.SetTimer(p_seconds);
                        break;
                    default:
                        headerComponent.SetDescription(string.Format(NGUILocalization.Localize("events_tournament_available_at"), p_eventName));
                        headerComponent.SetTime(p_date.ToString("t"));
                        break;
            }
            m_headerList.Add(headerComponent);
        }
    }
    
    public void HandleLevelUp(string p_heroName) {
        m_controller.HandleLevelUp(p_heroName);
    }
    
    public void FillWeaponDescription(string p_model, int p_tier, string p_itemName) {
        m_gunPrize.Enable(true);
        // Builds localization keys of the form "item_<name>_name" and "tier_<tier>" and
        // upper-cases the localized text.
        m_gunPrize.SetName(NGUILocalization.Localize(("item_" + (p_itemName + "_name"))).ToUpper());
        m_gunPrize.SetTier(NGUILocalization.Localize(("tier_" + p_tier.ToString())).ToUpper());
        m_gunPrize.SetSprite(p_model);
    }
    
    public void SetEventWindow(bool p_hasEvents) {
        // Both result panels are hidden each time the window is set, and exactly one of the
        // no-events and event-happening panels is shown.
        m_goLoser.SetActive(false);
        m_goWinner.SetActive(false);
        m_goNoEventsNow.SetActive(!p_hasEvents);
        m_goEventHappening.SetActive(p_hasEvents);
    }
    
    public void EnableTournamentButton(bool p_value) {
        // DisableButton takes the disabled state, so the flag is inverted.
        m_button.DisableButton(!p_value);
    }
    
    public void Clear() {
        // Covers the case where Clear runs before Awake has created the list.
        if ((m_headerList == null)) {
            m_headerList = new List<TournamentHeaderComponent>();
        }
        // Resetting the count frees all four header slots again.
        m_headerCount = 0;
        m_gunPrize.Enable(false);
        m_requirements.text = string.Empty;
        m_levelComponent.ResetList();
        for (int x = 0; (x < m_headerList.Count); x++) {
            UnityEngine.Object.Destroy(m_headerList[x].gameObject);
        }
        m_headerList.Clear();
    }
    
    private void PlayNow() {
        m_controller.PlayNow();
    }
    
    public void SetLevelRequirement(int p_minLevel, int p_maxLevel) {
        string tempDescription;
        // Equal bounds use the single-level text with one argument. Bounds of 10 and 20 instead
        // use the range text filled with both numbers.
        if ((p_minLevel == p_maxLevel)) {
            tempDescription = NGUILocalization.Localize("events_tournament_requirements_description");
            tempDescription = string.Format(tempDescription, p_minLevel.ToString());
        }
        else {
            tempDescription = NGUILocalization.Localize("events_tournament_level_range_requirement");
            tempDescription = string.Format(tempDescription, p_minLevel.ToString(), p_maxLevel.ToString());
        }
        AddRequirementText(tempDescription);
    }
    
    public void SetRatingRequirement(int p_min, int p_max) {
        string tempDescription = NGUILocalization.Localize("events_tournament_rating_range_requirement");
        tempDescription = string.Format(tempDescription, p_min.ToString(), p_max.ToString());
        AddRequirementText(tempDescription);
    }
    
    private void AddRequirementText(string p_text) {
        // Adds a newline only when text is already present, so the first requirement after Clear
        // has no leading break.
        if ((string.IsNullOrEmpty(m_requirements.text) == false)) {
            m_requirements.text = (m_requirements.text + "\n");
        }
        m_requirements.text = (m_requirements.text + p_text);
    }
    
    private void Update() {
        if((m_seconds > 0))
        {
            // Adds each frame's time and removes one second per full second accumulated, keeping
            // the remainder. The count therefore follows real time even when frame rates are
            // uneven.
            m_counter += Time.deltaTime;
            if(m_counter >= 1)
            {
                m_counter -= 1;
                m_seconds -= 1;
                SetCountdown();
            }
        }
    }
    
    private void SetCountdown() {
        // Formats hours and minutes only, and shows any minute value below 2 as 1. For example,
        // 5400 seconds gives "01 : 30" and 3700 seconds gives "01 : 01".
        m_lblTournamentBeginsTime.text = string.Format("{0:00} : {1:00}", (m_seconds / 3600), (((m_seconds % 3600) / 60) > 1) ? ((m_seconds % 3600) / 60) : 1);
    }
    
    public void SetBottomLabel(bool p_eventActive, bool p_isThereNextTournament, long p_seconds = 0) {
        // Handles three states: an active event hides both labels, a coming tournament shows the
        // countdown, and otherwise only the wait label is shown.
        if (p_eventActive) {
            m_goTournamentBegins.SetActive(false);
            m_lblWaitNextTournament.gameObject.SetActive(false);
        }
        else if(p_isThereNextTournament)
        {
            m_goTournamentBegins.SetActive(true);
            m_lblWaitNextTournament.gameObject.SetActive(false);
            // Only this branch loads m_seconds, which Update then counts down. SetCountdown runs
            // at once so the label is correct before the first tick.
            m_seconds = p_seconds;
            SetCountdown();
        }
        else
        {
            m_goTournamentBegins.SetActive(false);
            m_lblWaitNextTournament.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Groups the prize widgets so they can be assigned as one serialized field in the inspector.
    /// </summary>
    [System.Serializable()]
    public class GunPrize {
        
        [SerializeField]
        private GameObject m_parent;
        
        [SerializeField]
        private UISprite m_sprite;
        
        [SerializeField]
        private UILabel m_name;
        
        [SerializeField]
        private UILabel m_tier;
        
        public void SetName(string p_name) {
            m_name.text = p_name;
        }
        
        public void SetSprite(string p_spriteName) {
            m_sprite.spriteName = p_spriteName;
            // MarkAsChanged makes the sprite redraw, and MakePixelPerfect resizes it to the new
            // sprite's native pixel size.
            m_sprite.MarkAsChanged();
            m_sprite.MakePixelPerfect();
        }
        
        public void SetTier(string p_tier) {
            m_tier.text = p_tier;
        }
        
        public void Enable(bool p_value) {
            m_parent.SetActive(p_value);
        }
    }
    
    public void UpdateView() {
        // The controller's coroutine runs on this component, so it stops if this object is
        // deactivated or destroyed.
        StartCoroutine(m_controller.UpdateView());
    }    
}
