/// <summary>
/// On state entry, turns the chosen ability on through the controller, sends the follow-up event
/// when one is set, and finishes in the same call.
/// </summary>
[HutongGames.PlayMaker.TooltipAttribute("Enables an special ability (AKA: Skills that need special behaviours controlled via code.")]
[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
public class AddAbility : CustomActionModifier
{
	public SkillEnums.PlayerAbility ability;
	
	public HutongGames.PlayMaker.FsmEvent eventToExecuteAfterwards;

	public override void OnEnter()
	{
		base.OnEnter();

		m_controller.SetAbility(ability, true);

		if(eventToExecuteAfterwards != null)
		{
			this.Fsm.Event(eventToExecuteAfterwards);
		}

		Finish();
	}
}
