using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using com.branevia.ballistic.notification.model;
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.notification;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Branevia.Integration.Rumble;

/// <summary>
/// A notification sender
/// Responsible for retaining notifications and comunicating
/// with the notification controls.
/// 
/// Currently notifications are retained in the device to preserve
/// them between executions
/// </summary>
public class NotificationController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The last component awakened wins.
    /// </summary>
    private static NotificationController m_instance;

    private NotificationSystem m_notificationSystem;

    /// <summary>
    /// Event called whenever a notification receives an update.
    /// Update means add new, remove or update count
    /// </summary>
    public Action<Notification> onNotificationUpdate;

    /// <summary>
    /// Event called whenever a new notification is received
    /// </summary>
    public Action<Notification> onNotificationAdd;

    /// <summary>
    /// Event called whenever a notification is removed
    /// </summary>
    public Action<Notification> onNotificationRemove;

    /// <summary>
    /// the Instance is not desirable to be created anywhere but
    /// Awake, so the top classes in the call list should have control
    /// over the initialization, so the public constructor is not provided
    /// </summary>
    private NotificationController() { }

    /// <summary>
    /// Singleton property. No setter is provided so a true Singleton
    /// is created.
    /// </summary>
    public static NotificationController Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Created on first use.
    /// </summary>
    private NotificationSystem NotificationSystem
    {
        get
        {
            if (m_notificationSystem == null)
            {
                m_notificationSystem = new NotificationSystem();
            }

            return m_notificationSystem;
        }
    }

    /// <summary>
    /// Instantiate the instance, making sure to no do stuff in it
    /// </summary>
    public void Awake()
    {
        // No duplicate check is made. A second instance replaces the reference.
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }


    /// <summary>
    /// Performs initializations that are relevant and requires some action
    /// to take place.
    /// </summary>
    public void Initialize()
    {
        NotificationSystem.LoadNotifications();
    }

    private void OnApplicationQuit()
    {
        // Notifications are saved only on application quit.
        NotificationSystem.SaveNotifications();
    }

    private void OnNotificationUpdate(Notification notification)
    {
        if (onNotificationUpdate != null)
        {
            onNotificationUpdate(notification);
        }
    }

    /// <summary>
    /// Add fires onNotificationAdd, then onNotificationUpdate.
    /// </summary>
    private void OnNotificationAdd(Notification notification)
    {
        if (onNotificationAdd != null)
        {
            onNotificationAdd(notification);
        }

        OnNotificationUpdate(notification);
    }

    /// <summary>
    /// Fires only for notifications that NotificationSystem actually removed.
    /// </summary>
    private void OnNotificationRemove(Notification notification)
    {
        if (onNotificationRemove != null)
        {
            onNotificationRemove(notification);
        }

        OnNotificationUpdate(notification);
    }

    /// <summary>
    /// Any existing notification for the same item is replaced. The type is matched by class name,
    /// so renaming an item class silently stops its notifications.
    /// </summary>
    private void CheckItemType(GameItem gameItem)
    {
        List<GameItemNotification> list = GetNotificationOfType<GameItemNotification>();
        if (list.Count > 0)
        {
            foreach (GameItemNotification gin in list)
            {
                if (gin.ItemId.Equals(gameItem.ItemId))
                {
                    RemoveNotification(gin);
                }
            }
        }

        string gameItemString = gameItem.GetType().Name;

        switch (gameItemString)
        {
            case "Weapon":
                AddNotification(new WeaponNotification(gameItem.ItemId));
                break;
            case "Hero":
                AddNotification(new HeroNotification(gameItem.ItemId));
                break;
            case "Loadout":
                AddNotification(new LoadoutNotification(gameItem.ItemId));
                break;
            case "HeroSkin":
                AddNotification(new HeroSkinNotification(gameItem.ItemId));
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Removes all action listeners.
    /// </summary>
    public void ResetListeners()
    {
        onNotificationUpdate = null;
        onNotificationAdd = null;
        onNotificationRemove = null;
    }

    /// <summary>
    /// Uses +=, so each call adds another subscription and a handler can fire several times.
    /// </summary>
    public void ReattachListeners()
    {
        // Item Purchases
        PlatformManager.Instance.onItemPurchase += OnItemPurchase;

        // Chat and friend-request handlers are hooked up only when chat is enabled.
        if (PlatformCanvas.Instance.RAPI.Chat.ChatEnabled)
        {
            // Xmpp Chat Message
            XmppController.Instance.onMessageReceived += OnXmppChatMessageReceived;

            // Relationship Update
            RelationshipManager.Instance.onRelationshipUpdate += OnRelationshipUpdate;
        }

        // ES Server Message
        NetworkManager.networkManager.serverController.onChatMessage += OnChatReceived;
    }

    /// <summary>
    /// The owner of the notification will call this method when a condition is reached
    /// </summary>
    /// <param name="notification"></param>
    public void RemoveNotification(Notification notification)
    {
        if (notification != null)
        {
            if (NotificationSystem.Remove(notification))
            {
                OnNotificationRemove(notification);
            }
        }
    }

    /// <summary>
    /// The owner of the notification will call this method when a condition is reached
    /// </summary>
    /// <param name="notification"></param>
    public void AddNotification(Notification notification)
    {
        if (notification != null)
        {
            NotificationSystem.Add(notification);
            OnNotificationAdd(notification);
        }
    }

    public List<T> GetNotificationOfType<T>()
        where T : Notification
    {
        return NotificationSystem.GetNotificationOfType<T>();
    }

    public List<Notification> ListAllNotifications()
    {
        return NotificationSystem.ListAllNotifications();
    }

    public void LevelUp(HeroClass p_heroClass, int p_level)
    {
        AddNotification(new LevelUpNotification(p_heroClass, p_level));
    }

    private void OnChatReceived(EsCustomMessage message)
    {
        // Only server messages become notifications. Other custom messages are ignored.
        if (message is EsServerMessage)
        {
            AddNotification(new ServerMessageNotification(message.GetMessage()));
        }
    }

    /// <summary>
    /// Synchronizes friend-request notifications with the pending list: one per pending account,
    /// and none for accounts no longer pending.
    /// </summary>
    private void OnRelationshipUpdate(List<RumAccount> rumbleFriends)
    {
        List<RumAccount> friends = RelationshipManager.Instance.GetFriendList(RelationshipManager.RelatioshipType.pending);
        List<FriendRequestNotification> notifications = GetNotificationOfType<FriendRequestNotification>();

        // Friend List is Empty and notifications exist
        if (friends == null || friends.Count == 0)
        {
            foreach (FriendRequestNotification frn in notifications)
            {
                RemoveNotification(frn);
            }
            return;
        }

        // Iterate over friends
        bool found;
        foreach (RumAccount rg in friends)
        {
            found = false;
            foreach (FriendRequestNotification frn in notifications)
            {
                if (rg.Gukey.Equals(frn.PlayerId))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                AddNotification(new FriendRequestNotification(rg.Gukey));
            }
        }

        // Iterate over notifications
        foreach (FriendRequestNotification frn in notifications)
        {
            found = false;
            foreach (RumAccount rg in friends)
            {
                if (rg.Gukey.Equals(frn.PlayerId))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                RemoveNotification(frn);
            }
        }
    }

    /// <summary>
    /// Keeps at most one chat notification per sender, replaced on each message. Its count covers
    /// only unread custom chat messages in the stored history.
    /// </summary>
    private void OnXmppChatMessageReceived(XmppMessage xmppMessage)
    {
        List<XmppMessage> playerChats = XmppController.Instance.GetMessages(xmppMessage.Sender.Gukey);
        List<XmppChatMessageNotification> notifications = GetNotificationOfType<XmppChatMessageNotification>();

        // Remove existing notifications from this sender
        if (notifications.Count > 0)
        {
            foreach (XmppChatMessageNotification cmn in notifications)
            {
                if (cmn.PlayerId.Equals(xmppMessage.Sender.Gukey))
                {
                    RemoveNotification(cmn);
                }
            }
        }

        // Count Unread Messages
        int unreadMessages = 0;
        if (playerChats.Count > 0)
        {
            foreach (XmppMessage cm in playerChats)
            {
                if (!cm.Read && cm.Message.data is XmppCustomChatMessage)
                {
                    unreadMessages++;
                }
            }
        }

        // Add Notification
        XmppChatMessageNotification xcm = new XmppChatMessageNotification(xmppMessage.Sender.Gukey, unreadMessages);
        AddNotification(xcm);
    }

    private void OnItemPurchase(bool p_success, string p_gameItemkey)
    {
        if (!p_success)
        {
            return;
        }

        // A failed purchase is ignored above. A null item would throw in CheckItemType.
        GameItem gameItem = GameItemContainer.Instance.GetGameItem(p_gameItemkey);
        CheckItemType(gameItem);
    }
}
