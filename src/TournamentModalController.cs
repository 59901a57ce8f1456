/*
 * Reads event settings, works out which tournament event is running for the player's server
 * region, and fills a tournament popup with its schedule headers, prize, level and rating
 * requirements and the player's owned heroes. UpdateView is the main path. It clears state, waits
 * a frame, and goes on only once the server clock is synced, which Start or the clock-ready
 * handler marks. CheckEvents sorts tournament events into past, current and future. The current
 * event then drives the restriction checks that enable the join button. m_dictionary is filled by
 * SetViewClasses and read by the hero-level check and HandleLevelUp, so SetViewClasses has to run
 * before those.
 */
using System.Collections.Generic;
using System.Collections;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.eventInfo;
using com.branevia.ballistic.model.settings.eventInfo.tournament;
using com.branevia.ballistic.model.settings.eventInfo.tournament.prize;
using Branevia.Integration.Rumble;
using com.branevia.platform;

public class TournamentModalController : BallisticScreenController, IBracketList
{
    /// <summary>
    /// Owned heroes keyed by their lowercased UniqueIdentifier. It is emptied by Clear and rebuilt
    /// on each refresh.
    /// </summary>
    Dictionary<string, PlayerHero> m_dictionary;  
    List<EventSettings> m_settings;
    /// <summary>
    /// Upcoming tournament events in settings order. When nothing is running, the first one is
    /// moved out of this list and made current.
    /// </summary>
    List<TournamentEvent> m_eventList;
    /// <summary>
    /// m_currentEvent is the running event, or else the first upcoming one. m_previousEvent is the
    /// past event whose first time range ends latest.
    /// </summary>
    TournamentEvent m_currentEvent, m_previousEvent;
    /// <summary>
    /// Stays false until the network clock is ready. UpdateView does nothing beyond clearing the
    /// view while it is false.
    /// </summary>
    bool m_synced;

    protected TournamentModal m_view
    {
        get { return base.m_view as TournamentModal; }
    }

    protected override string Path
    {
        get { return "_poupup_events"; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_dictionary = new Dictionary<string, PlayerHero>();
        m_eventList = new List<TournamentEvent>();
        m_synced = false;
    }

    public void HandleLevelUp(string p_heroName)
    {
        // Only owned heroes added by the last refresh are in the dictionary, so any other name is
        // logged and the purchase popup is not opened.
        if (!m_dictionary.ContainsKey(p_heroName))
        {
            UnityEngine.Debug.LogError("TournamentModalController::HandleLevelUpButton Couldn't find key " + p_heroName + " in the dictionary.");
            return;
        }
        PlayerHero t_playerHero;
        if (!m_dictionary.TryGetValue(p_heroName, out t_playerHero))
        {
            UnityEngine.Debug.LogError("TournamentModalController::HandleLevelUpButton Couldn't value by key " + p_heroName + " in the dictionary.");
            return;
        }
        // This controller is passed along with the hero, so the purchase flow knows which modal
        // asked for the level-up.
        QCApplication.Instance.UI.Modal.Purchase.DisplayLevelUp(t_playerHero, this);
    }

    protected override void Start()
    {
        base.Start();
        // If the server connection is not up yet, server time cannot be used, so syncing waits for
        // the clock-ready event. Otherwise the clock is treated as already usable.
        if (!NetworkManager.networkManager.serverController.isConnected)
        {
            NetworkManager.networkManager.clock.onClockReady += new OnClockReady(HandleonClockReady);
        }
        else
        {
            m_synced = true;
        }
    }

    void HandleonClockReady(ClockReadyEvent clockReadyEvent)
    {
        // The handler removes itself so it runs only once. The new delegate compares equal to the
        // one added because both wrap the same target and method.
        NetworkManager.networkManager.clock.onClockReady -= new OnClockReady(HandleonClockReady);
        m_synced = true;
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled(); 
        StartCoroutine(UpdateView());
    }

    public IEnumerator UpdateView()
    {
        Clear();
        // The rest of the refresh resumes on the next frame, after the view and state have been
        // cleared.
        yield return null;

        if (m_synced)
        {
            if (GetEvents())
            {
                if (CheckEvents())
                {
                    if (m_view != null)
                    {
                        m_view.SetEventWindow(true);
                        FillPrizeContent();
                        SetViewClasses();
                    }
                    // The join button is enabled only when the current event passes the hero and
                    // level, rating and time checks.
                    bool t_enableButton = CheckCurrentEventRestrictions();
                    if (m_view != null) m_view.EnableTournamentButton(t_enableButton);
                }
                // The header is filled even when no event is current, falling back to another
                // event inside FillViewHeader.
                if (m_view != null) FillViewHeader();
            }
            else if (m_view != null)
            {
                // With no event settings at all, the bottom label is shown in its inactive state
                // with a zero countdown.
                m_view.SetBottomLabel(false, false, 0L);
            }
        }
    }

    bool CheckCurrentEventRestrictions()
    {
        if (m_currentEvent != null)
        {
            // Because && short-circuits, a failed hero check skips the rating check, and the time
            // check (with its countdown label) runs only when both earlier checks pass.
            if (
                CheckHeroAndLevelRestrictions() &&
                CheckPlayerRating()
                )
            {
                return IsCurrentEventTimeStampAvailable();
            }
        }
        else
        {
            UnityEngine.Debug.LogError("TournamentModalController::CheckCurrentEventRestrictions Current event is null.");
            return false;
        }
        return false;
    }

    /// <summary>
    /// A missing, empty or null first entry in the rating range list counts as no restriction and
    /// returns true, with a warning logged.
    /// </summary>
    bool CheckPlayerRating()
    {
        if (m_currentEvent.AvailableRatingRangeList != null)
        {
            if (m_currentEvent.AvailableRatingRangeList.Count > 0)
            {
                if (m_currentEvent.AvailableRatingRangeList[0] != null)
                {
                    // Despite the variable names, t_ratingTop holds the lower bound and
                    // t_ratingBottom the upper bound, so the check accepts ratings in [bottom,
                    // top] inclusive. For example, with a range of 1000–1500, a rating of 1600
                    // fails.
                    int t_ratingTop = m_currentEvent.AvailableRatingRangeList[0].RatingBottomRange;
                    int t_ratingBottom = m_currentEvent.AvailableRatingRangeList[0].RatingTopRange;
                    int t_playerRating = com.branevia.platform.UserProfile.Instance.UserData.Rating;
                    if (m_view != null) m_view.SetRatingRequirement(t_ratingTop, t_ratingBottom);
                    if (t_playerRating < t_ratingTop || t_playerRating > t_ratingBottom)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    UnityEngine.Debug.LogWarning("TournamentModalController::CheckPlayerRating First element from AvailableRatingRangeList is null. Returning true");
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("TournamentModalController::CheckPlayerRating No AvailableRatingRangeList.Count is zero. Returning true");
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning("TournamentModalController::CheckPlayerRating No AvailableRatingRangeList found. Returning true");
        }
        return true;
    }

    bool CheckHeroAndLevelRestrictions()
    {        
        if (m_currentEvent != null)
        {
            // An absent or empty hero list means every hero class is allowed, and an absent or
            // empty level range becomes 1–30. These defaults are written into the event object
            // itself, so they remain for later checks.
            if (m_currentEvent.AvailableHeroList == null)
            {
                m_currentEvent.AvailableHeroList = new List<HeroClass>();
            }
            if (m_currentEvent.AvailableHeroList.Count == 0)
            {
                m_currentEvent.AvailableHeroList = HeroClassUtils.HeroClassList;
            }

            if (m_currentEvent.AvailableLevelRangeList == null)
            {
                m_currentEvent.AvailableLevelRangeList = new List<LevelRangeEntry>();
            }
            if (m_currentEvent.AvailableLevelRangeList.Count == 0)
            {
                m_currentEvent.AvailableLevelRangeList.Add(new LevelRangeEntry(1, 30));
            }

            // Only the first level range entry is used, even when the event lists several.
            int t_levelBottomRange = m_currentEvent.AvailableLevelRangeList[0].LevelBottomRange;
            int t_levelTopRange = m_currentEvent.AvailableLevelRangeList[0].LevelTopRange;

            if (m_view != null) m_view.SetLevelRequirement(t_levelBottomRange, t_levelTopRange);

            for (int i = 0; i < m_currentEvent.AvailableHeroList.Count; i++)
            {
                // The lowercased class name must match the lowercased UniqueIdentifier keys built
                // in SetViewClasses. Classes the player does not own are simply skipped.
                string t_heroClass = m_currentEvent.AvailableHeroList[i].ToString().ToLower();
                PlayerHero t_playerHero;
                if (m_dictionary.ContainsKey(t_heroClass))
                {
                    if (m_dictionary.TryGetValue(t_heroClass, out t_playerHero))
                    {
                        if (t_playerHero != null)
                        {
                            // The first owned allowed hero whose level falls within the inclusive
                            // range passes the check. For example, with a range of 5–10, an
                            // allowed hero at level 7 returns true.
                            if (t_playerHero.Level >= t_levelBottomRange && t_playerHero.Level <= t_levelTopRange)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
        }
        return false;
    }

    void FillViewHeader()
    {
        // Header priority is the current event, then the first upcoming event, then the latest
        // past event.
        if (m_currentEvent != null)
        {
            AddHeader(m_currentEvent);
        }
        else if (m_eventList.Count > 0)
        {
            AddHeader(m_eventList[0]);
        }
        else if (m_previousEvent != null)
        {
            AddHeader(m_previousEvent);
        }
    }

    /// <summary>
    /// Returns the index of the first range, in list order, that has not ended yet. Times are
    /// compared as Unix milliseconds against server time.
    /// </summary>
    int GetCurrentEventIndex(List<TimeRangeEntry> p_list)
    {
        long t_unixTimeStampInMillis = NetworkManager.networkManager.clock.ServerTime;
        for (int i = 0; i < p_list.Count; i++)
        {
            if ((long)p_list[i].EndTime >= t_unixTimeStampInMillis)
            {
                int t_index = i;
                return t_index;
            }
        }
        // When every range has ended, the last four are shown. For example, with 6 ranges the
        // start index is 2, so entries 2–5 are shown. With 4 or fewer ranges, or an empty list,
        // the start index is 0.
        int t_indexFor = p_list.Count - 4 > 0 ? p_list.Count - 4 : 0;
        return t_indexFor;
    }
    /// <summary>
    /// Keeps only the ranges for the player's current server region, in their original order.
    /// </summary>
    List<TimeRangeEntry> GetValidTimeRanges(EventInfo p_info)
    {
        List<TimeRangeEntry> t_list = new List<TimeRangeEntry>();
        for (int i = 0; i < p_info.TimeRangeList.Count; i++)
        {
            if (p_info.TimeRangeList[i].ServerRegion != PlatformCanvas.Instance.RAPI.Localization.CurrentRegion)
            {
                continue;
            }
            t_list.Add(p_info.TimeRangeList[i]);
        }
        return t_list;
    }

    void AddHeader(EventInfo p_info)
    {
        List<TimeRangeEntry> t_list = GetValidTimeRanges(p_info);
        int t_runningIndex = GetCurrentEventIndex(t_list);
        // The tier label is the 1-based position in the filtered list. For example, a start index
        // of 2 gives "3" on the first header added.
        int t_tier = t_runningIndex == 0 ? 1 : t_runningIndex + 1;

        for (int i = t_runningIndex; i < t_list.Count; i++)
        {
            int t_eventSituation = 0; // 0 - current    -1 past    1 - future
            if ((long)t_list[i].EndTime < NetworkManager.networkManager.clock.ServerTime)
            {
                t_eventSituation = -1; // past
            }
            else if((long)t_list[i].StartTime > NetworkManager.networkManager.clock.ServerTime)
            {
                t_eventSituation = 1; // future
            }
            string t_tierString = t_tier.ToString();
            // Headers are added only while the view has room, but t_tier still increments so later
            // labels stay aligned with their list positions.
            if (m_view.HasSpace())
            {
                // The Unix epoch in UTC is used as the base, because range times are milliseconds
                // since then. The result is converted to local time for display.
                System.DateTime t_dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                long t_unixTimeStampInMillis = 0L;
                if (t_eventSituation == -1)
                {
                    t_dateTime = t_dateTime.AddMilliseconds((double)t_list[i].EndTime).ToLocalTime();
                }
                else if (t_eventSituation == 0)
                {
                    t_dateTime = t_dateTime.AddMilliseconds((double)t_list[i].EndTime).ToLocalTime();
                    // Remaining seconds use integer division. For example, 90500 ms left gives 90
                    // seconds.
                    t_unixTimeStampInMillis = (t_list[i].EndTime - NetworkManager.networkManager.clock.ServerTime) / 1000;
                    m_view.SetBottomLabel(true, true, 0L);
                }
                else // future
                {
                    t_dateTime = t_dateTime.AddMilliseconds((double)t_list[i].StartTime).ToLocalTime();
                }
                if (m_view != null) m_view.AddHeader(t_dateTime, t_tierString, t_eventSituation, t_unixTimeStampInMillis);
            }
            t_tier++;
        }
    }

    bool CheckEvents()
    {
        // Only the first EventSettings entry is read. GetEvents guarantees that it exists.
        List<EventInfo> t_eventList = m_settings[0].PromotionList;
        for (int i = 0; i < t_eventList.Count; i++)
        {
            if(t_eventList[i] is TournamentEvent)
            {
                TournamentEvent t_event = t_eventList[i] as TournamentEvent;
                int t_eventSituation = CheckEventSituation(t_event);
                switch(t_eventSituation)
                {
                    case -1:
                        if(m_previousEvent == null)
                        {
                            m_previousEvent = t_event;
                        }
                        else
                        {
                            // Past events are compared on their first time range regardless of
                            // region, and the one ending later is kept.
                            if(m_previousEvent.TimeRangeList[0].EndTime < t_event.TimeRangeList[0].EndTime)
                            {
                                m_previousEvent = t_event;
                            }
                        }
                        break;
                    case 0:
                        // If several events are running, the last one found in the list wins.
                        m_currentEvent = t_event;
                        break;
                    case 1:
                        m_eventList.Add(t_event);
                        break;
                }
            }
        }

        // With nothing running, the earliest-listed upcoming event becomes current and is removed
        // from the upcoming list, so it is not shown twice.
        if (m_currentEvent == null && m_eventList.Count > 0)
        {
            m_currentEvent = m_eventList[0];
            m_eventList.Remove(m_currentEvent);
        }
        return m_currentEvent != null;
    }

    /// <summary>
    /// Returns true when any region range of the current event is running. Otherwise it finds the
    /// earliest future start, using 0 to mean none found yet, and shows a countdown to it.
    /// </summary>
    bool IsCurrentEventTimeStampAvailable()
    {
        long t_futureUNIXTimeStamp = 0L;
        for (int i = 0; i < m_currentEvent.TimeRangeList.Count; i++)
        {
            if (m_currentEvent.TimeRangeList[i].ServerRegion != PlatformCanvas.Instance.RAPI.Localization.CurrentRegion)
            {
                continue; // Ignore that range since it isn't for the player's current region
            }

            int t_timeSituation = CheckTimeStampSituation(m_currentEvent.TimeRangeList[i]);

            if (t_timeSituation == 0)
            {
                //its current
                return true; // the event is valid right now
            }
            else if (t_timeSituation == 1)
            {
                long t_eventStartTime = (long)m_currentEvent.TimeRangeList[i].StartTime;
                if (t_futureUNIXTimeStamp == 0)
                {
                    t_futureUNIXTimeStamp = t_eventStartTime;
                }
                else if (t_futureUNIXTimeStamp > t_eventStartTime)
                {
                    t_futureUNIXTimeStamp = t_eventStartTime;
                }
            }
        }
        long t_diffSeconds = (t_futureUNIXTimeStamp - NetworkManager.networkManager.clock.ServerTime) / 1000;
        // When no future range exists, the stored start is 0, the difference is negative, and no
        // countdown is shown. For example, a start 120000 ms away shows 120 seconds.
        if(t_diffSeconds > 0 && m_view != null) m_view.SetBottomLabel(false, true, t_diffSeconds);
        return false;
    }

    /// <summary>
    /// Returns -1 when the range has ended, 0 when it is running, and 1 when it has not started.
    /// Both comparisons are strict, so EndTime equal to server time counts as past and StartTime
    /// equal to server time counts as future.
    /// </summary>
    int CheckTimeStampSituation(TimeRangeEntry p_time)
    {
        if ((long)p_time.EndTime > NetworkManager.networkManager.clock.ServerTime)
        {
            if (NetworkManager.networkManager.clock.ServerTime > (long)p_time.StartTime)
            {
                return 0; // currently available
            }
            else
            {
                return 1; // its in the future
            }
        }
        else
        {
            return -1; // its in the past
        }
    }

    /// <summary>
    /// Returns 0 as soon as any region range is running. Otherwise the result comes from the last
    /// region range checked, and it is -1 when no range matches the region. For example, ranges
    /// ordered past then future give 1, while future then past give -1.
    /// </summary>
    int CheckEventSituation(TournamentEvent p_event)
    {
        List<TimeRangeEntry> t_ranges = p_event.TimeRangeList;
        int t_eventStatus = -1;

        for (int i = 0; i < t_ranges.Count; i++)
        {
            if (t_ranges[i].ServerRegion != PlatformCanvas.Instance.RAPI.Localization.CurrentRegion)
            {
                continue; // Ignore because it`s not the correct region
            }

            t_eventStatus = CheckTimeStampSituation(t_ranges[i]);
            if (t_eventStatus == 0)
            {
                return t_eventStatus;
            }
        }
        return t_eventStatus;
    }

    void FillPrizeContent()
    {
        if (m_currentEvent != null)
        {
            // Only the first prize is shown, and only when it is an item prize. Its value is an
            // item name that is looked up as a weapon.
            if (m_currentEvent.AvailableTournamentPrizeList.Count > 0 && m_currentEvent.AvailableTournamentPrizeList[0] is TournamentItemPrizeEntry)
            {
                TournamentItemPrizeEntry t_entry = m_currentEvent.AvailableTournamentPrizeList[0] as TournamentItemPrizeEntry;
                string t_prizeItemName = t_entry.TournamentPrizeValue;

                Weapon t_weapon = GameItemContainer.Instance.GetGameItemByName(t_prizeItemName) as Weapon;

                if (t_weapon != null)
                {
                    // The weapon's Tier is cast to int and shifted up by one for the displayed
                    // tier number.
                    m_view.FillWeaponDescription(t_weapon.ItemModel, (int)t_weapon.Tier + 1, t_weapon.ItemName);
                }
                else
                {
                    UnityEngine.Debug.LogError("TournamentModalController::FillViewContent Can't fetch prize by name: " + t_prizeItemName);
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError("TournamentModalController::FillViewContent currentEvent is null.");
        }
    }

    void Clear()
    {
        if (m_view != null)
        {
            m_view.SetEventWindow(false);
            m_view.EnableTournamentButton(false);
            m_view.Clear();
        }
        // Emptying the dictionary each refresh is what lets SetViewClasses Add the same heroes
        // again without duplicate-key exceptions.
        m_dictionary.Clear();
        m_eventList.Clear();
        m_currentEvent = null;
    }

    bool GetEvents()
    {
        m_settings = SettingsContainer.Instance.GetSettingsOfType<EventSettings>();
        // CheckEvents indexes m_settings[0], so a null or empty result stops the refresh here.
        return m_settings != null && m_settings.Count > 0;
    }

    void SetViewClasses()
    {
        List<PlayerHero> t_playerHeroList = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
        for (int i = 0; i < t_playerHeroList.Count; i++)
        {
            if (PlayerItemUtils.IsItemOwned(t_playerHeroList[i]))
            {
                string t_heroKey = (t_playerHeroList[i].BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower();
                // Dictionary.Add throws on a duplicate key, so two owned heroes with the same
                // identifier would abort the refresh.
                m_dictionary.Add(t_heroKey, t_playerHeroList[i]);
            }
        }

        foreach (KeyValuePair<string, PlayerHero> p in m_dictionary)
        {
            m_view.AddHero(p.Key, p.Value.Level);
        }
    }

    /// <summary>
    /// Returns -1 with an error logged when no event is current. SelectedTournament treats negative
    /// values as nothing to join.
    /// </summary>
    public int GetCurrentEventIdentifier()
    {
        if (m_currentEvent != null)
        {
            return m_currentEvent.UniqueIdentifier;
        }
        else
        {
            UnityEngine.Debug.LogError("TournamentModalController::GetCurrentEventIdentifier Current Event is null.");
        }
        return -1;
    }

    /// <summary>
    /// Must only be called after a refresh has set a current event, because m_currentEvent is
    /// dereferenced directly.
    /// </summary>
    public void PlayNow()
    {
        QCApplication.Instance.Matchmaking.JoinEvent(m_currentEvent.UniqueIdentifier);
    }
}
