/*
 * Keeps the on-screen list of skill notifications: one component per notification Id, created from
 * a prefab chosen by type and parented under a UITable. New data for an Id either updates the live
 * component or replaces it. Removal goes through the component's Terminate. The component then
 * reports back through NotificationFinishedVanishSequence or NotificationDisabled, where the Id is
 * dropped or, if the controller still lists it, re-created from the controller's data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillNotificationsView : BallisticScreen 
{
    [SerializeField]
    private SkillNotificationComponent m_simpleNotification;
    [SerializeField]
    private SkillNotificationComponent m_timedNotification;
    [SerializeField]
    private SkillNotificationComponent m_cumulativeNotification;

    [SerializeField]
    private UITable m_notificationTable;

    /// <summary>
    /// Live component for each notification Id. There is at most one per Id, since
    /// SetupNotification destroys any earlier one first.
    /// </summary>
    private Dictionary<string, SkillNotificationComponent> m_activeNotifications;
    /// <summary>
    /// Counter prefixed to object names. It resets only when the dictionary is empty after a
    /// removal.
    /// </summary>
    private int m_nameIndex;

    protected SkillNotificationsController m_controller
    {
        get { return base.m_controller as SkillNotificationsController;}
    }

    protected override void Awake()
    {
        base.Awake();
        m_activeNotifications = new Dictionary<string, SkillNotificationComponent>();
    }

    public void InstantiateNotification(SkillNotification p_notification)
    {
        switch(p_notification.Type)
        {
            case SkillNotificationManager.NotificationType.Simple :
                SkillNotificationComponent notificationRef = Instantiate(m_simpleNotification) as SkillNotificationComponent;
                SetupNotification(p_notification, notificationRef);
                break;

            case SkillNotificationManager.NotificationType.Timer:
                notificationRef = Instantiate(m_timedNotification) as SkillNotificationComponent;
                SetupNotification(p_notification, notificationRef);
                break;

            case SkillNotificationManager.NotificationType.Cumulative:
                notificationRef = Instantiate(m_cumulativeNotification) as SkillNotificationComponent;
                SetupNotification(p_notification, notificationRef);
                break;

            // Sticky reuses the simple prefab. A type not listed in this switch creates nothing.
            case SkillNotificationManager.NotificationType.Sticky:
                notificationRef = Instantiate(m_simpleNotification) as SkillNotificationComponent;
                SetupNotification(p_notification, notificationRef);
                break;
        }
    }

    private void SetupNotification(SkillNotification p_notificationInfo, SkillNotificationComponent p_newNotification)
    {
        if (m_activeNotifications.ContainsKey(p_notificationInfo.Id))
        {
            // Replacing an Id destroys the old object, so two rows never show for the same
            // notification.
            Destroy(m_activeNotifications[p_notificationInfo.Id].gameObject);
            m_activeNotifications.Remove(p_notificationInfo.Id);
        }
        m_activeNotifications.Add(p_notificationInfo.Id, p_newNotification);
        
        p_newNotification.Initialize(this, p_notificationInfo);

        p_newNotification.transform.parent = m_notificationTable.transform;
        // Local position and scale are reset after reparenting, so the row starts from a neutral
        // transform inside the table.
        p_newNotification.transform.localPosition = Vector3.zero;
        p_newNotification.transform.localScale = Vector3.one;
        // The prefix pads the counter to four digits, so 7 gives "0007". Names then compare as
        // strings in creation order, for example "0009" before "0010".
        p_newNotification.transform.name = m_nameIndex.ToString("0000") + p_newNotification.transform.name;

        m_notificationTable.repositionNow = true;
        m_nameIndex++;
    }

    public void RemoveNotification(SkillNotification p_notification)
    {
        RemoveNotification(p_notification.Id);

        // RemoveNotification(string) leaves the entry in the dictionary. Entries go away only in
        // NotificationFinishedVanishSequence or NotificationDisabled, so this check sees the count
        // as it stood before termination finishes.
        if (m_activeNotifications.Count == 0)
        {
            m_nameIndex = 0;
        }
    }

    public void RemoveNotification(string p_id)
    {
        // Unknown ids are ignored.
        if (m_activeNotifications.ContainsKey(p_id))
        {
            SkillNotificationComponent notificationToRemove = m_activeNotifications[p_id];
            notificationToRemove.Terminate();
        }
    }

    public void NotificationFinishedVanishSequence(string p_id)
    {
        // If the controller still holds this Id, the notification returned while vanishing. It is
        // rebuilt from the controller's current data, and SetupNotification then destroys the
        // vanished object.
        if (!m_controller.NotificationOnList(p_id))
        {
            m_activeNotifications.Remove(p_id);
        }
        else
        {
            InstantiateNotification(m_controller.GetSkillNotification(p_id));
        }
    }

    public void RepositionTable()
    {
        m_notificationTable.repositionNow = true;
    }

    public void UpdateNotification(SkillNotification p_notification)
    {
        // An existing Id is updated in place; otherwise a new component is created.
        if (m_activeNotifications.ContainsKey(p_notification.Id))
        {
            m_activeNotifications[p_notification.Id].UpdateInfo(p_notification);
        }
        else
        {
            InstantiateNotification(p_notification);
        }
    }

    public void NotificationDisabled(string p_id, GameObject p_go)
    {
        SkillNotificationComponent tracked;
        // Drops the entry only if it still points at this object, or at one already destroyed
        // (Unity compares destroyed objects equal to null). A replacement registered under the
        // same Id stays tracked.
        if (m_activeNotifications.TryGetValue(p_id, out tracked) && (tracked == null || tracked.gameObject == p_go))
        {
            m_activeNotifications.Remove(p_id);
        }
        // The object is destroyed and the table reflowed whether or not it was tracked.
        Destroy(p_go);
        RepositionTable();
    }
}
