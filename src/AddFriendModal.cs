/*
 * Runs the add-friend popup as a small state machine. SetState first calls OnStateEnd to hide the
 * old state's panel, stores the new state, then calls OnStateStart to show the new panel and set
 * its text. The button handlers either hide the popup, return to the search state, or pass the
 * typed alias to the controller's SearchUser. Two callout objects are opened or dismissed by
 * sending them "OnClick", and the error states start a two-second coroutine that dismisses the
 * callout again.
 */
using System.Collections;
using com.branevia.ballistic.model;
using UnityEngine;
using System.Collections.Generic;

// ReSharper disable PossibleNullReferenceException
public class AddFriendModal : BallisticScreen
{
    /// <summary>
    /// FriendExcluded has no panel in either switch, so entering it only hides the previous state's
    /// panel.
    /// </summary>
    public  enum ModalState
    {
        SearchPlayer,
        PlayerNotFound,
        RequestSent,
        ExcludeFriend,
        FriendExcluded,
        AlreadyYourFriend
    }
    #region Editor
    
    /// <summary>
    /// OnStateStart sends OnClick to this object in the two error states, and only while it is
    /// active in the hierarchy.
    /// </summary>
    [SerializeField]
    GameObject m_goCallInAliasNotFound;
    
    /// <summary>
    /// Sent OnClick when returning to SearchPlayer, after HideAlias's two-second wait, and on
    /// cancel, each time only if it is active in the hierarchy.
    /// </summary>
    [SerializeField]
    GameObject m_goCallOutAliasNotFound;
    
    [SerializeField]
    GameObject m_goSearchPlayer;
    
    [SerializeField]
    GameObject m_goPlayerInvited;
    
    [SerializeField]
    GameObject m_goExcludeFriend;
    
    [SerializeField]
    UIInput m_input;
    
    [SerializeField]
    UIButtonMultiTarget m_btnSendRequest;
    
    /// <summary>
    /// Every label in this list gets the same text: the typed alias on send, or the controller's
    /// screen name in ExcludeFriend.
    /// </summary>
    [SerializeField]
    List<UILabel> m_lblScreenNames;
	
	[SerializeField]
    FriendIconComponent m_icon;

    [SerializeField] 
    UILabel m_lblError;
    #endregion
    
    /// <summary>
    /// Yields null if the base controller is of another type.
    /// </summary>
    protected AddFriendModalController m_controller
    {
        get { return base.m_controller as AddFriendModalController; }
    }
    
    /// <summary>
    /// Starts as SearchPlayer, the enum's zero value, because it is not initialized anywhere.
    /// </summary>
    ModalState m_state;

    #region "State getting and setting"
    /// <summary>
    /// The order matters because OnStateEnd must see the old value to hide that state's panel
    /// before the new one is shown. Setting the current state again still runs both steps; for
    /// example, SearchPlayer to SearchPlayer hides the search panel, shows it again and resets the
    /// input prompt.
    /// </summary>
    public void SetState(ModalState p_state)
    {
        OnStateEnd(m_state);
        m_state = p_state;
        OnStateStart(m_state);
    }
    #endregion

    #region MonoBehaviour
    protected override void Start()
    {
        base.Start();
    }
	#endregion

    #region State Methods
    void OnStateStart(ModalState p_state)
    {
        switch(p_state)
        {
            case ModalState.SearchPlayer:
                m_goSearchPlayer.SetActive(true);
                if(m_goCallOutAliasNotFound.activeInHierarchy)
                {
                    m_goCallOutAliasNotFound.SendMessage("OnClick");
                }
                // Overwrites whatever alias was in the input label with the localized prompt.
                m_input.label.text = NGUILocalization.Localize("_poupup_add_friends_enter_alias_here");
                break;
            case ModalState.PlayerNotFound:
                m_goSearchPlayer.SetActive(true);
                if(m_goCallInAliasNotFound.activeInHierarchy)
                {
                    m_goCallInAliasNotFound.SendMessage("OnClick");
                }
                m_lblError.text = NGUILocalization.Localize("_poupup_add_friends_alias_not_found");
                // A new timer starts on each entry, so two errors within two seconds leave two
                // coroutines running, and each one checks the callout before sending OnClick.
                StartCoroutine(HideAlias());
                break;
            case ModalState.AlreadyYourFriend:
                m_goSearchPlayer.SetActive(true);
                if(m_goCallInAliasNotFound.activeInHierarchy)
                {
                    m_goCallInAliasNotFound.SendMessage("OnClick");
                }
                m_lblError.text = NGUILocalization.Localize("_poupup_add_friends_already_a_friend");
                StartCoroutine(HideAlias());
                break;
            case ModalState.RequestSent:
                // Shows the invited panel, hides the search panel and points the icon at the gukey
                // the controller reports.
                m_goPlayerInvited.SetActive(true);
                m_goSearchPlayer.SetActive(false);
                m_icon.SetGukey(m_controller.GetPlayerGukey());
			    break;
            case ModalState.ExcludeFriend:
                m_goExcludeFriend.SetActive(true);
                foreach (var uiLabel in m_lblScreenNames)
                {
                    uiLabel.text = m_controller.GetPlayerScreenName();
                }
                m_icon.SetGukey(m_controller.GetPlayerGukey());
                break;
            case ModalState.FriendExcluded:
                break;
        }
    }

    /// <summary>
    /// Waits two seconds of scaled game time, then sends OnClick to the out-callout only if it is
    /// still active.
    /// </summary>
    IEnumerator HideAlias()
    {
        yield return new WaitForSeconds(2);
        if(m_goCallOutAliasNotFound.activeInHierarchy)
        {
            m_goCallOutAliasNotFound.SendMessage("OnClick");
        }
    }

    /// <summary>
    /// Only hides panels; the error text and the callouts stay as they were.
    /// </summary>
    void OnStateEnd(ModalState p_state)
    {
        switch(p_state)
        {
            case ModalState.SearchPlayer:
                m_goSearchPlayer.SetActive(false);
                break;
            case ModalState.PlayerNotFound:
                m_goSearchPlayer.SetActive(false);
                break;
            case ModalState.RequestSent:
                m_goPlayerInvited.SetActive(false);
                break;
            case ModalState.ExcludeFriend:
                m_goExcludeFriend.SetActive(false);
                break;
            case ModalState.FriendExcluded:
                break;
        }
    }
    #endregion

    #region Button Triggers
    void OnCancelClick()
    {
        if (m_goCallOutAliasNotFound.activeInHierarchy)
        {
            m_goCallOutAliasNotFound.SendMessage("OnClick");
        }
        Hide();
    }

    void OnSendRequestClick()
    {
        string t_screenName = m_input.label.text;
        Debug.Log(string.Format("AddFriendModal::OnSendRequestClick t_screenName={0}", t_screenName));
        // The alias is copied to every screen-name label before the search starts, so panels shown
        // after the search already display it.
        foreach (var uiLabel in m_lblScreenNames)
        {
            uiLabel.text = t_screenName;
        }
        m_controller.SearchUser(t_screenName);
    }

    void OnAddAnotherClick()
    {
        SetState(ModalState.SearchPlayer);
    }

    void OnContinueClick()
    {
        Hide();
    }

    void OnExcludeFriendClick()
    {
        // The popup is hidden first, then the controller handles the exclusion.
        Hide();
		m_controller.OnExcludeFriendClick();
    }
    #endregion
}
