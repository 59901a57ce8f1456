/*
 * Asks the controller whether the player has one given skill and sends isTrue or isFalse, on entry
 * and with everyFrame set on every frame after. The editor flags the action when neither event is
 * set.
 */
using System;
using com.branevia.ballistic.model.item.game.hero.skill;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Checks if the player has some skill.")]
public class HasSkill : CustomActionModifier
{
	public HeroSkill skill;
	public bool everyFrame;
	
	[Tooltip("Event to send if the Bool variable is True.")]
	public FsmEvent isTrue;
	
	[Tooltip("Event to send if the Bool variable is False.")]
	public FsmEvent isFalse;
	
	public override void OnEnter()
	{
		base.OnEnter();

		this.Fsm.Event(m_controller.HasSkill(skill) ? isTrue : isFalse);

		if(!everyFrame)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		// An event is sent each frame whether or not the answer changed.
		this.Fsm.Event(m_controller.HasSkill(skill) ? isTrue : isFalse);
	}

	public override String ErrorCheck()
	{
		if(FsmEvent.IsNullOrEmpty(isTrue) && FsmEvent.IsNullOrEmpty(isFalse))
		{
			return "Action sends no events!";
		}
		
		return string.Empty;
	}
}
