using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

/// <summary>
/// Keeps the local player's skill notices, one per skill and modifier (or bonus), and tells the HUD
/// (SkillNotificationsController) when one is created, changed or removed. A notice is removed when its
/// duration has run out since it was last shown, or when asked.
/// </summary>
public class SkillNotificationManager : SingletonBehaviour<SkillNotificationManager>
{
	/// <summary>
	/// Simple: shown for a few seconds. Timer: shown for the given duration, with a clock. Cumulative: a bar
	/// up to the modifier's cap, until removed. Sticky: until removed. None: not shown.
	/// </summary>
	public enum NotificationType
	{
		None,
		Simple,
		Timer,
		Cumulative,
		Sticky
	}

	#region Fields
	/// <summary>
	/// Seconds a simple notice stays up.
	/// </summary>
	private const float SIMPLE_DURATION = 3f;

	private Dictionary<string, SkillNotification> m_notifications = new Dictionary<string, SkillNotification>();
	/// <summary>
	/// Seconds since each notice was last shown.
	/// </summary>
	private Dictionary<string, float> m_elapsed = new Dictionary<string, float>();
	#endregion

	#region Events
	public event Action<SkillNotification> onSkillNotificationCreate;
	public event Action<SkillNotification> onSkillNotificationModify;
	public event Action<SkillNotification> onSkillNotificationRemove;
	#endregion

	#region Showing and removing
	/// <summary>
	/// Shows a notice about a modifier. p_duration counts for Timer notices only; p_maxValue is the cap of a
	/// cumulative modifier.
	/// </summary>
	public void ShowSkillNotification(NotificationType p_type, HeroSkill p_skill, SkillEnums.ModifierType p_modifier, float p_value, float p_duration, float p_maxValue)
	{
		if (p_type == NotificationType.None)
		{
			return;
		}

		bool l_isNew;
		SkillNotification l_notification = Take(p_skill + "." + p_modifier, out l_isNew);
		l_notification.IsBonus = false;
		l_notification.Modifier = p_modifier;
		l_notification.MaxModifierValue = p_maxValue;
		Show(l_notification, l_isNew, p_type, p_skill, p_value, p_duration);
	}

	/// <summary>
	/// Shows a notice about a bonus. p_duration counts for Timer notices only.
	/// </summary>
	public void ShowSkillNotification(NotificationType p_type, HeroSkill p_skill, SkillEnums.BonusType p_bonus, float p_value, float p_duration)
	{
		if (p_type == NotificationType.None)
		{
			return;
		}

		bool l_isNew;
		SkillNotification l_notification = Take(p_skill + "." + p_bonus, out l_isNew);
		l_notification.IsBonus = true;
		l_notification.Bonus = p_bonus;
		l_notification.MaxModifierValue = -1f;
		Show(l_notification, l_isNew, p_type, p_skill, p_value, p_duration);
	}

	/// <summary>
	/// Shows a notice about a modifier, without a value, until it is removed.
	/// </summary>
	public void ShowStickyNotification(HeroSkill p_skill, SkillEnums.ModifierType p_modifier)
	{
		ShowSkillNotification(NotificationType.Sticky, p_skill, p_modifier, 0f, -1f, -1f);
	}

	/// <summary>
	/// Gives the notice p_id a new duration, counted from now. An unknown id changes nothing.
	/// </summary>
	public void UpdateNotificationTime(string p_id, float p_time)
	{
		SkillNotification l_notification;
		if (!m_notifications.TryGetValue(p_id, out l_notification))
		{
			return;
		}

		l_notification.Duration = p_time;
		m_elapsed[p_id] = 0f;
		if (onSkillNotificationModify != null)
		{
			onSkillNotificationModify(l_notification);
		}
	}

	public void RemoveNotification(HeroSkill p_skill, SkillEnums.ModifierType p_modifier)
	{
		Remove(p_skill + "." + p_modifier);
	}

	public void RemoveNotification(HeroSkill p_skill, SkillEnums.BonusType p_bonus)
	{
		Remove(p_skill + "." + p_bonus);
	}
	#endregion

	#region Internals
	/// <summary>
	/// Removes the notices whose duration has run out.
	/// </summary>
	private void Update()
	{
		List<string> l_expired = new List<string>();
		foreach (KeyValuePair<string, SkillNotification> l_pair in m_notifications)
		{
			float l_elapsed = m_elapsed[l_pair.Key] + Time.deltaTime;
			m_elapsed[l_pair.Key] = l_elapsed;
			if (l_elapsed > l_pair.Value.Duration)
			{
				l_expired.Add(l_pair.Key);
			}
		}

		foreach (string l_id in l_expired)
		{
			Remove(l_id);
		}
	}

	/// <summary>
	/// The notice p_id, made and kept if there is none yet.
	/// </summary>
	private SkillNotification Take(string p_id, out bool p_isNew)
	{
		SkillNotification l_notification;
		p_isNew = !m_notifications.TryGetValue(p_id, out l_notification);
		if (p_isNew)
		{
			l_notification = new SkillNotification();
			l_notification.Id = p_id;
			m_notifications.Add(p_id, l_notification);
		}
		return l_notification;
	}

	/// <summary>
	/// Sets what the notice shows, restarts its time and tells the HUD.
	/// </summary>
	private void Show(SkillNotification p_notification, bool p_isNew, NotificationType p_type, HeroSkill p_skill, float p_value, float p_duration)
	{
		p_notification.Type = p_type;
		p_notification.Skill = p_skill;
		p_notification.ModifierValue = p_value;
		switch (p_type)
		{
			case NotificationType.Timer:
				p_notification.Duration = p_duration;
				break;
			case NotificationType.Simple:
				p_notification.Duration = SIMPLE_DURATION;
				break;
			default:
				p_notification.Duration = float.PositiveInfinity;
				break;
		}
		m_elapsed[p_notification.Id] = 0f;

		Action<SkillNotification> l_handler = p_isNew ? onSkillNotificationCreate : onSkillNotificationModify;
		if (l_handler != null)
		{
			l_handler(p_notification);
		}
	}

	private void Remove(string p_id)
	{
		SkillNotification l_notification;
		if (!m_notifications.TryGetValue(p_id, out l_notification))
		{
			return;
		}

		m_notifications.Remove(p_id);
		m_elapsed.Remove(p_id);
		if (onSkillNotificationRemove != null)
		{
			onSkillNotificationRemove(l_notification);
		}
	}
	#endregion
}
