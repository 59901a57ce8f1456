/*
 * Drives skill notifications on the controller. The skill comes from parsing the owning
 * GameObject's name as a HeroSkill, and useBonus picks whether bonusType or modifierType
 * identifies the notification. actionType chooses between launching (timed or plain), modifying,
 * removing, or updating the time of a notification. The action then finishes after this single
 * pass.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using com.branevia.ballistic.model.item.game.hero.skill;

[ActionCategory("Ballistic")]
[Tooltip("Manually notifies skill stuff.")]
public class LaunchSkillNotification : CustomActionModifier
{
    public enum NotificationActionType { Launch = 0, Modify, Remove, UpdateTime };
    public SkillEnums.ModifierType modifierType;
    public SkillEnums.BonusType bonusType;
    public NotificationActionType actionType;
    public SkillNotificationManager.NotificationType notificationType;
    public FsmFloat modifierValue;
    public FsmFloat newTime;
    public bool useBonus;
    public FsmFloat notificationDuration;

    public override void OnEnter()
    {
        base.OnEnter();

        // Enum.Parse throws if the GameObject name does not match a HeroSkill member name, so the
        // object has to be named after its skill.
        HeroSkill skill = (HeroSkill)System.Enum.Parse(typeof(HeroSkill), Fsm.GameObjectName);

        string id = string.Empty;
        // The id is read only by the UpdateTime case and is built as skill, a dot, then the type
        // name; for example, skill X with modifierType Y gives "X.Y".
        if (useBonus)
            id = skill.ToString() + "." + bonusType.ToString();
        else
            id = skill.ToString() + "." + modifierType.ToString();

        switch (actionType)
        {
            case NotificationActionType.Launch:
                // Timer notifications also pass notificationDuration; every other notification
                // type goes through ShowNotification without a duration.
                if (notificationType == SkillNotificationManager.NotificationType.Timer)
                {
                    if (useBonus)
                        m_controller.ShowTimedNotification(skill, bonusType, modifierValue.Value, notificationDuration.Value);
                    else
                        m_controller.ShowTimedNotification(skill, modifierType, modifierValue.Value, notificationDuration.Value);
                }
                else
                {
                    if (useBonus)
                        m_controller.ShowNotification(notificationType, skill, bonusType, modifierValue.Value);
                    else
                        m_controller.ShowNotification(notificationType, skill, modifierType, modifierValue.Value);
                }
                break;

            // Modify makes the same ShowNotification call as a non-timer Launch, whatever
            // notificationType is set to.
            case NotificationActionType.Modify:
                if (useBonus)
                    m_controller.ShowNotification(notificationType, skill, bonusType, modifierValue.Value);
                else
                    m_controller.ShowNotification(notificationType, skill, modifierType, modifierValue.Value);
                break;

            case NotificationActionType.Remove:
                if (useBonus)
                    m_controller.RemoveNotification(skill, bonusType);
                else
                    m_controller.RemoveNotification(skill, modifierType);
                break;

            case NotificationActionType.UpdateTime:
                m_controller.UpdateTimedNotification(id, newTime.Value);
                break;
        }

        Finish();
    }

    /// <summary>
    /// If a controller exists and the action is set to Launch, Reset parses the skill again from
    /// the GameObject name and removes that skill's notification by modifierType.
    /// </summary>
    public override void Reset()
    {
        if (m_controller != null && actionType == NotificationActionType.Launch)
        {
            HeroSkill skill = (HeroSkill)System.Enum.Parse(typeof(HeroSkill), Fsm.GameObjectName);
            m_controller.RemoveNotification(skill, modifierType);
        }
    }
}
