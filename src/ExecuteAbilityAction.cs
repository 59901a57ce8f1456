/*
 * Hands one ability event, together with this action's skill, to the controller to run, sends the
 * follow-up event when one is set, and finishes at once.
 */
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Fires an event")]
public class ExecuteAbilityAction : CustomActionModifier
{
	public SkillEnums.PlayerAbilityEvent actionToExecute;

	public HutongGames.PlayMaker.FsmEvent eventToExecuteAfterwards;

	public override void OnEnter()
	{
		base.OnEnter();

		m_controller.ExecuteAction(actionToExecute, m_skill);

		if(!FsmEvent.IsNullOrEmpty(eventToExecuteAfterwards))
		{
			this.Fsm.Event(eventToExecuteAfterwards);
		}

		Finish();
	}
}
