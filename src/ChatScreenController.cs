/*
 * Runs a private chat screen with one tab per conversation partner, backed by the XMPP controller
 * for messages and the notification controller for unread chat notices. Nothing starts until
 * Update finds the user logged in and chat enabled. Update then initializes the base controller
 * and XMPP and builds tabs from pending chat notifications. New chat notifications add tabs and
 * refresh the unread counter, while switching tabs or sending redraws the active conversation,
 * marks its messages read and clears that partner's notifications. Most methods branch on the
 * active tab held in m_currentTab.
 */
using UnityEngine;
using System.Collections.Generic;

using com.branevia.ballistic.notification.model;

using Branevia.Integration.Rumble;
using com.branevia.platform;
using com.branevia.platform.rapi;
using com.branevia.platform.model;
using com.branevia.platform.model.response;

/// <summary>
/// Chat screen controller.
/// </summary>
public class ChatScreenController : BaseChatController
{	
	/// <summary>
	/// Partner of the active tab, null until one is chosen. AddTab makes the first added account
	/// current when this is null.
	/// </summary>
	private com.branevia.platform.rapi.RumAccount m_currentTab;
	
	protected override string Path {
		get {
			return "notifications/notifications/screens/chat";
		}
	}
	
	protected ChatScreenView m_view {
		get { return base.m_view as ChatScreenView; }
	}
	
	
	#region build view
	
	/// <summary>
	/// Reached only from Update, and the follow-up notification check builds tabs for messages that
	/// arrived before initialization.
	/// </summary>
	private void InitializeWithXmpp ()
	{
		base.Initialize();
		XmppController.Instance.Initialize();
		CheckChatNotifications();
	}

	protected override void RegisterListeners(){
		XmppController.Instance.onFriendStateChanged += OnFriendStateChanged;
		NotificationController.Instance.onNotificationUpdate += OnNotificationUpdate;
	}
	
	protected override void UnregisterListeners(){
		XmppController.Instance.onFriendStateChanged -= OnFriendStateChanged;
		NotificationController.Instance.onNotificationUpdate -= OnNotificationUpdate;
	}
	
	public override void OnViewEnabled ()
	{
		base.OnViewEnabled ();

		CheckChatNotifications();
	}
	
	#endregion
	
	#region user action
	
	public void OnFriendListTemplateClick(string p_gukey){
		ChangeTab(p_gukey);
	}
	
	public void OnTemplateClick(string p_gukey){
		ChangeTab(p_gukey);
	}
	
	/// <summary>
	/// Looks up the account for the key, shows its name, highlights its tab and redraws its
	/// messages, which also marks them read.
	/// </summary>
	public void ChangeTab(string p_gukey){
		m_currentTab = RumAccount.GetAccount(p_gukey);
		m_view.SetCurrentPlayerName(m_currentTab.ScreenName);
		RefreshTabDisplay();
		ShowText();
	}
	
	/// <summary>
	/// Filtering happens first, so input that filters down to empty is not sent. The output is
	/// redrawn in every case.
	/// </summary>
	public void OnTextInput(string p_inputString){
		p_inputString = FilterMessage(p_inputString);
		if(!string.IsNullOrEmpty(p_inputString) && m_currentTab != null){
			XmppController.Instance.SendPrivateMessage(m_currentTab, p_inputString);

			RenameTab(m_currentTab.Gukey);
		}
		ShowText();
	}
	
	#endregion
	
	#region xmpp part
	
	private void OnFriendStateChanged (RumAccount p_friendRumAccount)
	{
		// An offline partner's tab is removed only when no unread messages remain; a server status
		// and any other status change nothing.
		switch (p_friendRumAccount.CurrentStatus) {
		case PlayerStatus.Status.Offline:
			if(XmppController.Instance.GetUnreadMessageCount( p_friendRumAccount.Gukey ) == 0){
				RemoveTab(p_friendRumAccount);
			}
			break;
		case PlayerStatus.Status.Server:
			break;
		}
	}

	private void OnNotificationUpdate (com.branevia.ballistic.notification.model.Notification notification)
	{
		// Only chat-message notifications trigger a rebuild; other notification types are ignored.
		if(notification is XmppChatMessageNotification){
			CheckChatNotifications();
		}
	}
	
	/// <summary>
	/// A null account is ignored. The first account added with no active tab becomes active. Other
	/// accounts with unread messages get their tab renamed and marked unread.
	/// </summary>
	private void AddTab(RumAccount p_account){
		if(p_account == null){
			return;
		}
		m_view.AddChatTab(p_account.Gukey);

		if(m_currentTab == null){
			ChangeTab(p_account.Gukey);
		}else if(m_currentTab != p_account){
			int unreadMessagesCount = XmppController.Instance.GetUnreadMessageCount( p_account.Gukey );
			if(unreadMessagesCount > 0){
				RenameTab(p_account.Gukey);
				MarkTabAsUnread(p_account);
			}
		}
	}
	
	private void RemoveTab(RumAccount p_account){
		if(p_account == null){
			return;
		}
		
		// The active tab is never removed, so the conversation being read stays open.
		if(m_currentTab != p_account){
			m_view.RemoveChatTab(p_account.Gukey);
		}
	}
	
	private void MarkTabAsUnread(RumAccount p_account){
		if(p_account == null){
			return;
		}
		
		m_view.MarkIconAsUnread( p_account.Gukey );
	}

	private void RefreshTabDisplay () {
		if(m_currentTab != null){
			m_view.ActiveChatTab (m_currentTab.Gukey);
		}
	}
	
	/// <summary>
	/// Clearing first means a hidden screen or missing tab leaves the output empty. Readable
	/// messages are shown under the player's own name or the partner's, and each is marked read.
	/// The partner's chat notifications are then removed so the counter stops including them.
	/// </summary>
	private void ShowText () {
		
		m_view.ClearOutputText ();
		if(m_currentTab == null || !m_view.IsVisible){
			return;
		}

		List<XmppMessage> xmppMessages = XmppController.Instance.GetMessages ( m_currentTab.Gukey  );
		if(xmppMessages == null){
			return;
		}
		foreach (XmppMessage xmppMessage in xmppMessages) {
			if(xmppMessage.Message.IsReadable()){
				if(xmppMessage.IsMine){
					m_view.AddChatContent (null, UserProfile.Instance.ScreenName,
					                                           xmppMessage.Message.DisplayMessage(),
					                                           GameChatOrigin.None, false, false);
				}else {
					m_view.AddChatContent (null, m_currentTab.ScreenName,  xmppMessage.Message.DisplayMessage (),
					                       GameChatOrigin.None, false, false);
				}
				xmppMessage.MarkRead();
			}
		
		}
		
		List<XmppChatMessageNotification> notificationList = NotificationController.Instance.GetNotificationOfType<XmppChatMessageNotification>();
		foreach (XmppChatMessageNotification notification in notificationList) {
			if(notification.PlayerId.Equals( m_currentTab.Gukey )){
				NotificationController.Instance.RemoveNotification(notification);
			}
		}


	}

	/// <summary>
	/// Adds a tab for the sender of each pending chat notification and redraws if it is the active
	/// one. The counter shows the number of notifications, not messages, and is hidden while the
	/// screen is visible or when none are pending.
	/// </summary>
	private void CheckChatNotifications(){

		List<XmppChatMessageNotification> chatMessageList = NotificationController.Instance.GetNotificationOfType<XmppChatMessageNotification>();
		int unreadMessageNumber = chatMessageList.Count;
		foreach (XmppChatMessageNotification chatMessageNotification in chatMessageList) {
			RumAccount account = RumAccount.GetAccount(chatMessageNotification.PlayerId);
			AddTab(account);
			if(m_currentTab == account){
				ShowText ();
			}
		}
		if(unreadMessageNumber == 0 || m_view.IsVisible){
			m_view.HideCounter();
		}else{
			m_view.ShowCounter();
			m_view.SetCounterNumber(unreadMessageNumber);
		}

		RefreshTabDisplay();
	}
	#endregion

	// Update is called once per frame
	void Update () {
		// Polled every frame until initialized; waits while the user is not logged in or chat is
		// disabled.
		if (m_initialized || !QCApplication.Instance.UserLoggedIn || !PlatformCanvas.Instance.RAPI.Chat.ChatEnabled)
		{
			return;
		}

		InitializeWithXmpp ();
	}
	
	private void RenameTab(string p_gukey){
		m_view.RenameTab(p_gukey);
	}
}
