/*
 * Copies the controller's value for one modifier type into an FSM float, on entry and with
 * everyFrame set on each frame. With clearOnExit set, it sets that float to 0 when the state
 * exits.
 */
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Gets a skill's current modifier value and stores it inside a given variable")]
public class GetModifierValue : CustomActionModifier
{
	public SkillEnums.ModifierType modifierType;
	public bool everyFrame;
	
	[RequiredField]
	public FsmFloat variableToStore;

	public bool clearOnExit;

	public override void OnEnter()
	{
		base.OnEnter();

		// A null variable makes every method here skip its write instead of failing.
		if(variableToStore != null)
		{
			variableToStore.Value = m_controller.GetModifierValue(modifierType);
		}

		if(!everyFrame)
		{
			Finish();
			
		}
	}
	
	public override void OnUpdate()
	{
		if(variableToStore != null)
		{
			variableToStore.Value = m_controller.GetModifierValue(modifierType);
		}
	}

	public override void OnExit()
	{
		if(clearOnExit)
		{
			if(variableToStore != null)
			{
				variableToStore.Value = 0f;
			}
		}
	}
}
