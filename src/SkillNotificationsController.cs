/*
 * Mirrors SkillNotificationManager's create, modify and remove events into the skill feedback
 * view. It keeps a dictionary keyed by notification id, so the view only gets updates for
 * notifications it has created. Duplicate creates and modifies of unknown ids are ignored, and
 * removing an unknown id logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillNotificationsController : BallisticScreenController {
    protected override string Path {
        get {
            return "_hud_skill_feedback";
        }
    }

    protected SkillNotificationsView m_view {
        get {
            return base.m_view as SkillNotificationsView;
        }
    }

    private Dictionary<string, SkillNotification> m_notifications;

    protected override void Awake() {
        base.Awake();
        m_notifications = new Dictionary<string, SkillNotification>();

        SkillNotificationManager.Instance.onSkillNotificationCreate += NotificationCreate;
        SkillNotificationManager.Instance.onSkillNotificationModify += NotificationModify;
        SkillNotificationManager.Instance.onSkillNotificationRemove += NotificationRemove;
    }

    public SkillNotification GetSkillNotification(string p_id) {
        // The indexer throws KeyNotFoundException for an unknown id, so callers should check
        // NotificationOnList first.
        return m_notifications[p_id];
    }

    public bool NotificationOnList(string p_id) {
        return m_notifications.ContainsKey(p_id);
    }

    private void NotificationCreate(SkillNotification p_notification) {
        // A repeated create with an id already held is dropped, so this controller never gives the
        // view two copies.
        if(m_notifications.ContainsKey(p_notification.Id)) {
            return;
        }
        m_notifications.Add(p_notification.Id, p_notification);
        m_view.InstantiateNotification(p_notification);
    }

    private void NotificationModify(SkillNotification p_notification) {
        if(!m_notifications.ContainsKey(p_notification.Id)) {
            return;
        }
        // The stored entry is not replaced; the view receives the incoming object.
        m_view.UpdateNotification(p_notification);
    }

    private void NotificationRemove(SkillNotification p_notification) {
        if(!m_notifications.ContainsKey(p_notification.Id)) {
            Debug.LogError("[Ctl.RemoveNotification] keyNotFound!");
            return;
        }
        m_notifications.Remove(p_notification.Id);
        m_view.RemoveNotification(p_notification);
    }

    protected override void OnDestroy() {
        SkillNotificationManager.Instance.onSkillNotificationCreate -= NotificationCreate;
        SkillNotificationManager.Instance.onSkillNotificationModify -= NotificationModify;
        SkillNotificationManager.Instance.onSkillNotificationRemove -= NotificationRemove;
    }
}
