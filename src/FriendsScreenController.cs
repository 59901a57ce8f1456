/*
 * Keeps the friends screen's two lists, chat friends and social friends, in step with chat and
 * notification events. Update polls each frame until a user is logged in and chat is enabled.
 * Initialize then starts the chat controller once and subscribes to own-state, friend-state and
 * notification events, which OnDestroy unsubscribes. Each trigger, including the view being
 * enabled, starts both refresh coroutines. Each coroutine clears its view list and re-adds one
 * entry per frame. Each has its own busy flag, so a refresh requested while one is still running
 * is dropped, not queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.branevia.platform.rapi;
using com.branevia.ballistic.notification.model;
using Branevia.Integration.Rumble;
using UnityEngine;

public class FriendsScreenController : BallisticScreenController
{
    private bool m_initialized;

	/// <summary>
	/// Busy flag for RefreshSuggestedList; it is false only while that coroutine is adding entries.
	/// </summary>
	private bool isFinished = true;
	/// <summary>
	/// Separate busy flag for RefreshFriendList, so the two lists can rebuild at the same time
	/// without blocking each other.
	/// </summary>
	private bool isFinished2 = true;

    protected override string Path
    {
        get
        {
            return "notifications/notifications/screens/friends";
        }
    }

    protected FriendsScreenView m_view
    {
        get
        {
            return base.m_view as FriendsScreenView;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    private void Initialize()
    {
        // Guards against starting chat twice and against subscribing the same handlers twice,
        // which would make every event refresh the lists twice.
        if (m_initialized)
        {
            return;
        }

        m_initialized = true;

        // Start chat related
        XmppController.Instance.Initialize();

        AppendListeners();
    }

    private void AppendListeners()
    {
        XmppController.Instance.onStateChanged += OnMyStateChanged;
        XmppController.Instance.onFriendStateChanged += OnFriendStateChanged;
        NotificationController.Instance.onNotificationUpdate +=
            OnNotificationUpdate;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        RemoveListeners();
    }

    /// <summary>
    /// Forwards a click on a friend list entry to the game chat UI, identified only by its gukey.
    /// </summary>
    public void OnTemplateClick(string p_gukey) {

        QCApplication.Instance.UI.GameChat.OnFriendListTemplateClick(p_gukey);
    }

    private void RemoveListeners()
    {
        XmppController.Instance.onStateChanged -= OnMyStateChanged;
        XmppController.Instance.onFriendStateChanged -= OnFriendStateChanged;
        NotificationController.Instance.onNotificationUpdate -=
            OnNotificationUpdate;
    }
	
	
	/// <summary>
	/// If a refresh is already in progress, the call ends at once and leaves the view to the
	/// running one; otherwise the list is cleared before any entries are read.
	/// </summary>
	private IEnumerator RefreshSuggestedList()
	{
		if(isFinished)
		{
			isFinished = false;
			m_view.ClearSuggestedList();
			List<RumAccount> t_list = RelationshipManager.Instance.GetFriendList(RelationshipManager.RelatioshipType.socialFriend);
			
			if(t_list != null) 
			if(t_list.Count > 0)
			{
				// A copy: a friend list refresh clears and refills the manager's list between the frames.
				foreach(RumAccount rc in new List<RumAccount>(t_list))
				{
					m_view.AddFacebookUser (rc.Gukey, rc.ScreenName, rc.League);
					
					// Yields after each entry, so a list of n friends takes n frames to fill.
					yield return null;
				}
			}
			
			isFinished = true;
		}
	}
	
	
	
	private IEnumerator RefreshFriendList()
	{
		if(isFinished2)
		{
			isFinished2 = false;
			m_view.ClearChatUserList();
			
			
			Dictionary<string, RumAccount> friends = XmppController.Instance.GetFriends();
			if (friends != null && friends.Count > 0)
			{
				List<KeyValuePair<string, RumAccount>> sortedFriendList = friends.ToList();
				// Sorts by CurrentStatus first; two friends with equal status are ordered by
				// comparing their ScreenName strings.
				sortedFriendList.Sort(
					delegate (KeyValuePair<string, RumAccount> firstPair, KeyValuePair<string, RumAccount> nextPair) {
						
						int result = firstPair.Value.CurrentStatus.CompareTo(nextPair.Value.CurrentStatus);
						if(result == 0) 
						{
							return firstPair.Value.ScreenName.CompareTo(nextPair.Value.ScreenName);
						}
						return result;
					}
				);
				foreach (KeyValuePair<string, RumAccount> friend in sortedFriendList)
				{
					m_view.AddChatUser(friend.Value.Gukey, friend.Value.ScreenName, friend.Value.CurrentStatus, friend.Value.League);
					
					yield return null;
				}
				
			}
			
			isFinished2 = true;
		}
	}
	
    /// <summary>
    /// A change to the player's own presence rebuilds both lists, the same as a friend's change.
    /// </summary>
    private void OnMyStateChanged(PlayerStatus.Status status)
    {
        StartCoroutine(RefreshFriendList());
		StartCoroutine(RefreshSuggestedList());
    }

    private void OnFriendStateChanged(RumAccount p_friendRumAccount)
    {
        StartCoroutine(RefreshFriendList());
		StartCoroutine(RefreshSuggestedList());
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
        CheckFriendlistNotifications();
    }

    /// <summary>
    /// Only friend request notifications trigger a refresh; all other notification types are
    /// ignored.
    /// </summary>
    private void OnNotificationUpdate(Notification notification)
    {
        if (notification is FriendRequestNotification)
        {
            CheckFriendlistNotifications();
        }
    }

    private void CheckFriendlistNotifications()
    {
        NotificationController.Instance.GetNotificationOfType<FriendRequestNotification>();

        StartCoroutine(RefreshFriendList());
		StartCoroutine(RefreshSuggestedList());
    }

    /// <summary>
    /// Once Initialize has run, the first check returns at once every frame. Until then, both login
    /// and chat availability must hold in the same frame.
    /// </summary>
    private void Update()
    {
        if (m_initialized)
        {
            return;
        }

        if (!QCApplication.Instance.UserLoggedIn)
        {
            return;
        }

        if (!Singleton<PlatformCanvas>.Instance.RAPI.Chat.ChatEnabled)
        {
            return;
        }

        Initialize();
    }

    /// <summary>
    /// Sends the friendship offer through RelationshipManager; this method does not refresh either
    /// list itself.
    /// </summary>
    public void AddFriend(string p_gukey)
    {
        RelationshipManager.Instance.OfferRumbleFriendship(p_gukey);
    }
	
	public void OnAddFriendClick() {
		
		QCApplication.Instance.UI.Modal.AddFriend.Show();
		
	}
	
	
	/// <summary>
	/// Removal is handed to the AddFriend modal along with the screen name, not to
	/// RelationshipManager directly.
	/// </summary>
	public void OnDeleteFriend(string p_gukey, string p_screenName) {
		
		QCApplication.Instance.UI.Modal.AddFriend.ExcludeFriend(p_gukey, p_screenName);
	}
}
