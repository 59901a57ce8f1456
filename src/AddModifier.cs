/*
 * Pushes a modifier value onto the controller when the state is entered. If a notification kind is
 * chosen, it shows one for the skill whose HeroSkill name matches this FSM's game object. A Timer
 * notification gets its own duration, and any other kind gets -1 as the duration argument. With
 * everyFrame set, OnUpdate swaps the previously applied amount for the current value. With
 * restoreOnExit set, the value is removed on exit. ErrorCheck rejects the Cumulative kind in the
 * editor.
 */
using System;
using com.branevia.ballistic.model.item.game.hero.skill;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Adds current modifier to the stack. If the modifier value must be restored when the state exits, check \"Restore on exit\".")]
public class AddModifier : CustomActionModifier
{
	public SkillEnums.ModifierType modifierType;

	public FsmFloat modifierValue;

	public bool everyFrame;

	public bool restoreOnExit;

	public SkillNotificationManager.NotificationType notification = SkillNotificationManager.NotificationType.Simple;

	public FsmFloat notificationDuration;

	private float m_addedValue;

	public override void OnEnter()
	{
		base.OnEnter();
		
		m_controller.AddModifier(modifierType, modifierValue.Value);
		// Keeping the applied amount lets OnUpdate remove exactly that. For example, if 5 was
		// applied and the float becomes 8, then 5 is removed and 8 is added.
		m_addedValue = modifierValue.Value;

		if(notification != SkillNotificationManager.NotificationType.None)
		{
			HeroSkill mySkill = (HeroSkill)Enum.Parse(typeof(HeroSkill), this.Fsm.GameObjectName);

			if(notification == SkillNotificationManager.NotificationType.Timer)
			{
				m_controller.ShowTimedNotification(mySkill, modifierType, modifierValue.Value, notificationDuration.Value);
			}
			else
			{
				m_controller.ShowNotification(notification, mySkill, modifierType, modifierValue.Value, -1f);
			}
		}

		if(!everyFrame)
		{
			Finish();

		}
	}
	
	public override void OnUpdate()
	{
		// With everyFrame set, the modifier is replaced with the current value on every frame.
		m_controller.RemoveModifier(modifierType, m_addedValue);
		m_controller.AddModifier(modifierType, modifierValue.Value);
		m_addedValue = modifierValue.Value;
	}
	
	public override void OnExit()
	{
		if(restoreOnExit)
		{
			m_controller.RemoveModifier(modifierType, modifierValue.Value);
		}
	}

	public override string ErrorCheck()
	{
		if(notification == SkillNotificationManager.NotificationType.Cumulative)
		{
			return "Use the cumulative modifier actions instead!";
		}

		return string.Empty;
	}
}
