/*
 * Runs private chat between the local player and their friends through the XMPP and notification
 * controllers. Initialize creates the profanity filter and starts the XMPP controller when
 * platform chat is enabled; ShowChat then subscribes handlers to player state, friend state,
 * notification, player search and relationship events. The open conversation is held in
 * m_currentTab, and selecting a tab, sending text or receiving a chat notification all end in
 * RefreshChatTabInfo and ShowText, which mark that friend's messages read and drop their chat
 * notifications. A friend invite goes from a screen name to an asynchronous gukey search, whose
 * result arrives in SearchCallBack and becomes a friendship offer.
 */
using Branevia.Integration.Rumble;
using com.branevia.ballistic.notification.model;
using com.branevia.platform;
using com.branevia.platform.rapi;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Obsolete("Kunai based code will be removed <<Muahahahaha>>. Please consider using one of the NGUI based solutions.")]
public class UIChatController : MonoBehaviour {

    /// <summary>
    /// Account whose conversation is open; null means no tab is selected, so ShowText returns at
    /// once and HandleTextInput sends nothing.
    /// </summary>
    RumAccount m_currentTab;

    public void Initialize()
    {              
        // HandleTextInput calls Filter on this field, so Initialize must run before any text is
        // handled.
        m_profanityFilter = new ProfanityFilter();
        if (PlatformCanvas.Instance.RAPI.Chat.ChatEnabled)
        {
            XmppController.Instance.Initialize();
        }

        m_currentTab = null;
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return))
        {
        }
    }

    public void ShowChat()
    {   
        // Event handlers are attached only when chat is enabled; with chat off, the window is
        // still displayed but no updates reach it.
        if( PlatformCanvas.Instance.RAPI.Chat.ChatEnabled )
        {
            XmppController.Instance.onStateChanged += OnMyStateChanged;
            XmppController.Instance.onFriendStateChanged += OnFriendStateChanged;
            NotificationController.Instance.onNotificationUpdate += OnNotificationUpdate;
            PlatformManager.Instance.onPlayerSearchComplete += SearchCallBack;   
            RelationshipManager.Instance.onRelationshipUpdate += OnRelationshipUpdate;            
        }
        
        DisplayChatWindow();        
    }

    void InvitePlayer(string p_playerName)
    {   
        if ( !string.IsNullOrEmpty(p_playerName) )
        {            
            // The search result is not returned here; it comes back through onPlayerSearchComplete
            // to SearchCallBack, which ShowChat subscribes.
            PlatformManager.Instance.SearchRumPlayerGukey(p_playerName);
        }
    }

    void SearchCallBack( bool p_success, string p_receivedGukey )
    {
        // Both a success flag and a non-empty gukey are needed, so a successful search with an
        // empty gukey sends no friend offer.
        if (p_success && !string.IsNullOrEmpty(p_receivedGukey))
        {
            OfferFriendRequest(p_receivedGukey);
        }
    }

    void AcceptFriendRequest(string p_playerId)
    {                
        if (!string.IsNullOrEmpty(p_playerId))
        {
            RelationshipManager.Instance.AcceptRumbleFriendship(p_playerId);
        }        
    }

    void DeclineFriendRequest(string p_playerId)
    {
        if (!string.IsNullOrEmpty(p_playerId))
        {
            RelationshipManager.Instance.DeclineRumbleFriendship(p_playerId);            
        }        
    }

    void OfferFriendRequest(string p_playerId)
    {
        if (!string.IsNullOrEmpty(p_playerId))
        {
            RelationshipManager.Instance.OfferRumbleFriendship(p_playerId);
        }
    }

    void DisplayChatWindow()
    {
    }

    void ShowFriends()
    {
        

        Dictionary<string, RumAccount> accounts = XmppController.Instance.GetFriends();
        if (accounts == null)
        {            
            return;
        }

        List<KeyValuePair<string, RumAccount>> friendList = accounts.ToList();

        // Friends are ordered by status, and by screen name within the same status; for two
        // friends with equal status named "Bea" and "Al", "Al" comes first.
        friendList.Sort((firstPair, nextPair) =>
        {
            int value = firstPair.Value.CurrentStatus.CompareTo(nextPair.Value.CurrentStatus);
            if (value == 0)
            {
                return firstPair.Value.ScreenName.CompareTo(nextPair.Value.ScreenName);
            }
            else return value;
        }
        );

        foreach (KeyValuePair<string, RumAccount> element in friendList)
        {
            // Friends with no matching SocialFriend record are skipped.
            SocialFriend friend = SocialFriend.GetAccount(element.Key);
            if (friend == null)
            {
                continue;
            }

            
        }
        
    }

    void ShowPending()
    {
        List<RumAccount> accounts = null;

        // Only accounts in the pending relationship type are listed here.
        accounts = RelationshipManager.Instance.GetFriendList(RelationshipManager.RelatioshipType.pending);

        if (accounts == null)
        {            
            return;
        }

        foreach (RumAccount friend in accounts) 
        {
            SocialFriend friendFromDatabase = SocialFriend.GetAccount(friend.Gukey);
            if (friendFromDatabase == null)
            {
                continue;
            }            
            
        }
    }

    void ShowRecent()
    {
        

        List<RumAccount> accounts = null;

        accounts = RelationshipManager.Instance.GetFriendList(RelationshipManager.RelatioshipType.socialFriend);

        if (accounts == null)
        {            
            return;
        }

        // ToList gives a separate list, so the loop walks a copy rather than the manager's own
        // list.
        List<RumAccount> recentList = accounts.ToList();

        foreach (RumAccount account in recentList) 
        {
            SocialFriend friend = SocialFriend.GetAccount(account.Gukey);
            if (friend == null)
            {
                continue;
            }

            
        }
    }

    

    void SelectTab(RumAccount p_account)
    {
        if (p_account == null)
        {
            return;                        
        }

        // The tab is set before refreshing, so the tab info and the message text both use the
        // newly chosen account.
        m_currentTab = p_account;
        RefreshChatTabInfo();
        ShowText();        
    }

    void ShowText()
    {
        

        if (m_currentTab == null)
        {
            return; // click on empty tab disabled
        }

        List<XmppMessage> messages = XmppController.Instance.GetMessages(m_currentTab.Gukey);
        if (messages == null)
        {            
            return;
        }

        foreach (XmppMessage message in messages) 
        {            
            
            // Only readable messages are marked read; any others stay unread.
            if (message.Message.IsReadable())
            {                
                if (message.IsMine == false) 
                {
                } 
                
                message.MarkRead();
            }
        }

        // Once the conversation has been shown, every chat notification whose PlayerId equals the
        // open tab's gukey is removed, which clears that tab's unread count.
        List<XmppChatMessageNotification> notifications = NotificationController.Instance.GetNotificationOfType<XmppChatMessageNotification>();

        foreach (XmppChatMessageNotification notification in notifications)
        {
            if (notification.PlayerId.Equals(m_currentTab.Gukey))
            {
                NotificationController.Instance.RemoveNotification(notification);
            }
        }
    }

    void HandleTextInput(string p_message)
    {
        // Trims spaces, line feeds and carriage returns at both ends only; " hi\n" becomes "hi",
        // while inner newlines and tabs stay.
        p_message = p_message.Trim(new char[] { ' ', '\n', '\r' });

        // Filtering runs after trimming; if the result is empty, nothing is sent.
        p_message = m_profanityFilter.Filter(p_message);

        if ( !string.IsNullOrEmpty(p_message) && m_currentTab != null) 
        {            
            XmppController.Instance.SendPrivateMessage(m_currentTab, p_message);
        }

        // The text is refreshed even when nothing was sent.
        ShowText();
    }

    void RefreshChatWindow()
    {        
        RefreshChatTabInfo();
        ShowText();        
    }
    
    void CloseCurrentTab()
    {
        if (m_currentTab == null)
        {
            return;
        }

        m_currentTab = null;        
    }

    void AddTab(RumAccount p_account)
    {
        if (p_account == null )
        {
            return;
        }  
    }

    void RefreshChatTabInfo()
    {
        

        List<XmppChatMessageNotification> xmppNotifications = NotificationController.Instance.GetNotificationOfType<XmppChatMessageNotification>();

        foreach (RumAccount account in XmppController.Instance.GetFriends().Values)
        {
            SocialFriend friend = SocialFriend.GetAccount(account.Gukey);
            int unreadMessages = 0;
            foreach (XmppChatMessageNotification messageNotification in xmppNotifications) 
            {
                // If several notifications match the same friend, the last one's MessageCount wins
                // instead of a sum; counts 2 then 3 give 3.
                if (messageNotification.PlayerId.Equals(account.Gukey))
                {
                    unreadMessages = messageNotification.MessageCount;
                }
            }
            
            if (unreadMessages > 0) 
            {                
            }
            
            if (account.CurrentStatus == PlayerStatus.Status.Offline) 
            {                
            }
            
            // Reference comparison: only the same RumAccount instance counts as the open tab.
            if (account == m_currentTab) 
            {
            }
            
            if (friend == null) 
            {                
            }            
        }        
    }

    void OnNotificationUpdate(Notification notification)
    {      
        // The two type checks are independent, so each matching type triggers its own handler.
        if( notification is XmppChatMessageNotification ) 
        {
            CheckChatNotifications();
        }
        if( notification is FriendRequestNotification ) 
        {
            CheckFriendlistNotifications();
        }
    }

    void CheckChatNotifications()
    {
        List<XmppChatMessageNotification> notifications = NotificationController.Instance.GetNotificationOfType<XmppChatMessageNotification>();
        int missedMsg = 0;                

        foreach (XmppChatMessageNotification messageNotification in notifications)
        {   
            // The account is looked up by the notification's PlayerId and compared by reference to
            // m_currentTab below.
            RumAccount rumAccount = RumAccount.GetAccount( messageNotification.PlayerId );

            AddTab( rumAccount );

            if ( m_currentTab == rumAccount )
            {
                ShowText();
            }
            else
            {
                // Unread counts from conversations other than the open one add up; notifications
                // of 2 and 3 messages give 5.
                missedMsg += messageNotification.MessageCount;
            }   
        }
        
        if ( missedMsg != 0 )
        {         
        }
        // Tab info is refreshed once, after all notifications have been processed.
        RefreshChatTabInfo();
    }

   

    void CheckFriendlistNotifications()
    {
        List<FriendRequestNotification> requests = NotificationController.Instance.GetNotificationOfType<FriendRequestNotification>();
        if (requests.Count == 0)
        {            
        }
        else if (requests.Count > 0)
        {            
        }
    }

    void OnFriendStateChanged(RumAccount p_friendRumAccount)
    {
        RefreshChatTabInfo();
    }

    void OnMyStateChanged(PlayerStatus.Status status)
    {
        DisplayChatWindow();
    }

    void OnRelationshipUpdate(List<RumAccount> rumbleFriends) 
    {        
    }

    ProfanityFilter m_profanityFilter;
}
