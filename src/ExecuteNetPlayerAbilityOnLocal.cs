/*
 * Asks the controller to run a foreign ability event on the local player, passing this action's
 * skill. It then sends the follow-up event when the field is non-null and finishes.
 */
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Fires an event on the Local player. To be used on skills that are fired by an NetworkedPlayer")]
public class ExecuteNetPlayerAbilityOnLocal : CustomActionModifier
{
	public SkillEnums.ForeignAbilityEvent actionToExecute;

	public HutongGames.PlayMaker.FsmEvent eventToExecuteAfterwards;

	public override void OnEnter()
	{
		base.OnEnter();

		m_controller.ExecuteActionOnLocalPlayer(actionToExecute, m_skill);
		
		if(eventToExecuteAfterwards != null)
		{
			this.Fsm.Event(eventToExecuteAfterwards);
		}

		Finish();
	}
}
