/*
 * Party lobby screen for playing with friends. It shows a shared friend list plus one of two
 * widget groups, host or guest, chosen by whether the controller reports the player as the owner.
 * Most setters go through m_current, which picks the group again on every call, while friend-list
 * calls go to the shared component. User actions are forwarded to the controller, and OnEnable
 * resets the status and back-button texts every time the screen is shown.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using Branevia.Ballistic.Presentation.Controller;

using UnityEngine;

public class InviteFriendsModal : BallisticScreen
{
    /// <summary>
    /// Widget group for one role; the modal keeps one instance for the host and one for the guest,
    /// both filled in the inspector.
    /// </summary>
    [System.Serializable]
    public class Component
    {
        public MapModeSelectionComponent MapMode;
        public PartyListComponent PartyList;
        public GameObject Go;
        public GameObject GoSoldiers;

        [SerializeField]
        private HeroListController m_heroList;
        [SerializeField]
        private UILabel m_lblLevels;
        [SerializeField]
        private UIButtonMultiTarget m_eventButton;

        public void SetBracketLevels(int p_bracket, int p_lowerLevel, int p_higherLevel)
        {
            // The localized pattern takes the lower level and then the higher one; the hero list
            // is given the bracket number separately.
            m_lblLevels.text = string.Format(NGUILocalization.Localize("play_with_friends_no_bracket"), p_lowerLevel, p_higherLevel);
            m_heroList.SetBracket(p_bracket);
        }

        public void SetEventMatchEnabled(bool p_value, bool p_hasTickets)
        {
            //only updates the event button if the user can't play the event, no need to re-enabled it otherwise
            if (p_hasTickets == false)
                m_eventButton.DisableButton(true);
        }

        public bool GetEventMatchValue()
        {
            return m_eventButton.IsToggleActive;
        }

        public void DisableEventButton(bool p_value)
        {
            m_eventButton.DisableButton(p_value);
        }

        /// <summary>
        /// Waits half a second, then clicks the event toggle only when its state differs from
        /// p_value, so the toggle ends in the requested state rather than flipping blindly. The
        /// modal starts it with its own StartCoroutine because Component is not a MonoBehaviour.
        /// </summary>
        public System.Collections.IEnumerator ClickIt(bool p_value)
        {
            yield return new WaitForSeconds(0.5f);

            if (m_eventButton.IsToggleActive != p_value)
            {
                // SendMessage calls OnClick on the button's components, just as a user click
                // would.
                m_eventButton.SendMessage("OnClick");
            }
        }
    }

    [SerializeField]
    private FriendListComponent m_friendListComponent;
    [SerializeField]
    private UILabel m_lblStatus;
    [SerializeField]
    private Component m_host;
    [SerializeField]
    private Component m_guest;
    [SerializeField]
    private UILabel m_lblBackButton;
    [SerializeField]
    private UIButtonMultiTarget m_btnStartMatch;
    [SerializeField]
    private List<GameObject> m_goEvents;
    
    protected new InviteFriendsModalController m_controller
    {
        get { return base.m_controller as InviteFriendsModalController; }
    }

    /// <summary>
    /// Evaluated on each access, so it follows the current IsOwner value, and later calls address
    /// the other group if ownership changes.
    /// </summary>
    private Component m_current
    {
        get { return (m_controller.IsOwner) ? m_host : m_guest; }
    }

    public void SetEventGameObjectsActive(bool p_value)
    {
        for (int i = 0; i < m_goEvents.Count; i++)
        {
            m_goEvents[i].SetActive(p_value);
        }
    }

    public void ClearFriendList()
    {
        m_friendListComponent.Clear();
    }

    public void AddFriend(InviteFriendsModalController.FriendInfo p_info)
    {
        m_friendListComponent.AddFriend(p_info);
    }

    public void Invite(string p_gukey)
    {
        m_controller.OnInvite(p_gukey);
    }

    public void Message(string p_gukey)
    {
        m_controller.Message(p_gukey);
    }
    
    private void OnStartMatch()
    {
        // The screen hides before the controller starts the match.
        Hide();
        m_controller.StartMatch();
    }

    private void OnBack()
    {
        m_controller.OnBack();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Exactly one group is visible, matching the current role.
        m_host.Go.SetActive(m_controller.IsOwner);
        m_guest.Go.SetActive(!m_controller.IsOwner);

        // Every opening starts in the not-ready state with the plain back label.
        SetReady(false);
        SetBackButtonLabel(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Closes the soldiers panel of the current role's group so that the next opening starts
        // with it hidden.
        m_current.GoSoldiers.SetActive(false);
    }

    public void SetBackButtonLabel(bool p_hasParty)
    {
        string _key = (p_hasParty) ? "play_with_friends_disband" : "back";
        // The label reads disband when a party exists and back otherwise, in upper case.
        m_lblBackButton.text = NGUILocalization.Localize(_key).ToUpper();
    }

    public void UpdateMapModeInfo(GameMap p_currentMap, GameModeType p_currentMode)
    {
        m_controller.UpdateMapModeInfo(p_currentMap, p_currentMode);
    }

    public void CheckIfMapModeValuesAreNotDefault()
    {
        m_current.MapMode.CheckIfValuesAreNotDefault();
    }

    public void SetPartyMaxSize(int p_size)
    {
        m_current.PartyList.SetPartyMaxSize(p_size);
    }

    public void AddPartyFriend(string p_gukey, string p_screenName, Branevia.Ballistic.Party.MemberState p_state, bool p_isMe, bool p_isHost)
    {
        m_current.PartyList.AddPartyFriend(p_gukey, p_screenName, p_state, p_isMe, p_isHost);
    }

    internal void UncheckPartyList()
    {
        m_current.PartyList.UncheckList();
    }

    internal void ClearPartyList()
    {
        m_current.PartyList.Clear();
    }

    public void SetFriendInvited(string p_gukey)
    {
        m_friendListComponent.SetFriendInvited(p_gukey);
    }

    private void OnLeaveParty()
    {
        m_controller.OnLeaveParty();
    }

    public void ClearPartyExcess()
    {
        m_current.PartyList.ClearExcess();
    }

    internal GameMap GetMap()
    {
        return m_current.MapMode.GetMap();
    }

    internal GameModeType GetMode()
    {
        return m_current.MapMode.GetMode();
    }

    internal void OnKickFriend(string p_gukey)
    {
        m_controller.OnKickFriend(p_gukey);
    }

    internal void OnReadyClick()
    {
        m_controller.OnReadyClick();
    }

    internal void OnNotReadyClick()
    {
        m_controller.OnNotReadyClick();
    }

    internal void SetReady(bool p_value)
    {
        string _key = p_value ? "play_with_friends_ready" : "play_with_friends_not_ready";
        m_lblStatus.text = NGUILocalization.Localize(_key);
    }

    internal void SetWaitingForHost()
    {
        m_lblStatus.text = NGUILocalization.Localize("play_with_friends_waiting_for_host");
    }

    public void EnableStartMatch(bool p_value)
    {
        // The host gets the start button enabled or disabled. A guest only sees the waiting text
        // when starting is possible, and false leaves the status label unchanged.
        if (m_controller.IsOwner)
        {
            m_btnStartMatch.DisableButton(!p_value);
        }
        else
        {
            if (p_value == true)
                SetWaitingForHost();
        }
    }

    internal void SetMapAndMode(GameMap p_map, GameModeType p_mode)
    {
        m_current.MapMode.SetMapAndMode(p_map, p_mode);
    }

    internal void DisableInviteButtons(bool p_value)
    {
        m_friendListComponent.DisableInviteButtons(p_value);
    }

    private void OnSoldiersClick()
    {
        // Toggles the soldiers panel of the current group.
        m_current.GoSoldiers.SetActive(!m_current.GoSoldiers.activeSelf);
    }

    private void OnSoldierSettingsClick()
    {
        m_controller.OnSoldierSettingsClick();
    }

    private void OnSoldierLevelUpClick()
    {
        m_controller.OnSoldierLevelUpClick();
    }

    internal void SetUnavailabeAtFriends()
    {
        m_friendListComponent.SetUnavailable();
        m_current.PartyList.SetUnavailable();
    }

    internal void SetBracket(int p_bracket, int p_lowerLevel, int p_higherLevel)
    {
        m_current.SetBracketLevels(p_bracket, p_lowerLevel, p_higherLevel);
    }

    private void OnGetMoreTicketsClick()
    {
        m_controller.OnGetMoreTicketsClick();
    }

    public void SetEventMatchEnabled(bool p_value, bool p_hasEnoughTickets)
    {
        // The event button is disabled when tickets are short, and after the coroutine's delay the
        // toggle is moved to p_value.
        m_current.DisableEventButton(!p_hasEnoughTickets);
        StartCoroutine(m_current.ClickIt(p_value));
    }

    private void OnEventMatchClick()
    {
        // Reads the toggle state after the click and passes it to the controller.
        bool _value = m_current.GetEventMatchValue();
        m_controller.OnEventMatchClick(_value);
    }
}
