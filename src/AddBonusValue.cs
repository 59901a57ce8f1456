/*
 * Adds a bonus of the chosen type through the controller when the state is entered. It can also
 * show a notification for the skill named by this FSM's game object. With everyFrame set, the
 * applied amount is kept in step with the float each frame. With restoreOnExit set, the bonus is
 * removed when the state exits.
 */
using System;
using com.branevia.ballistic.model.item.game.hero.skill;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.TooltipAttribute("Adds a skill bonus value. WARNING: If there is a greater bonus, this bonus is just added to a list!")]
[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
public class AddBonusValue : CustomActionModifier
{
	public SkillEnums.BonusType bonusType;

	public FsmFloat bonusValue;

	public bool everyFrame;

	public bool restoreOnExit;

	public SkillNotificationManager.NotificationType notification;

	private float m_addedValue;

	public override void OnEnter()
	{
		base.OnEnter();
		
		m_controller.AddBonusValue(bonusType, bonusValue.Value);
		// m_addedValue holds the exact amount applied, so OnUpdate can remove that amount before
		// applying the current one.
		m_addedValue = bonusValue.Value;

		if(notification != SkillNotificationManager.NotificationType.None)
		{
			// The game object's name must match a HeroSkill member exactly, or Enum.Parse throws.
			HeroSkill mySkill = (HeroSkill)Enum.Parse(typeof(HeroSkill), this.Fsm.GameObjectName);

			m_controller.ShowNotification(notification, mySkill, bonusType, bonusValue.Value);
		}

		if(!everyFrame)
		{
			Finish();
		}
	}
	
	public override void OnUpdate()
	{
		m_controller.RemoveBonus(bonusType, m_addedValue);
		m_controller.AddBonusValue(bonusType, bonusValue.Value);
		m_addedValue = bonusValue.Value;
	}

	public override void OnExit()
	{
		if(restoreOnExit)
		{
			m_controller.RemoveBonus(bonusType, bonusValue.Value);
		}
	}
}
