/*
 * Looks up a float FSM variable by name and writes the controller's bonus of the chosen type into
 * it, on entry and optionally every frame. With clearOnExit set, it zeroes the variable on exit.
 */
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Gets a skill's current bonus value and stores it inside a given variable")]
public class GetBonusValue : CustomActionModifier
{
	public SkillEnums.BonusType bonusType;
	public bool everyFrame;
	
	[RequiredField]
	public string variableToStore;

	public bool clearOnExit;
	
	private FsmFloat internalVariable;

	public override void OnEnter()
	{
		base.OnEnter();

		// An empty name skips the lookup and only logs a message.
		if(variableToStore != string.Empty)
		{
			// The lookup happens only here. OnUpdate and OnExit reuse the cached variable, and
			// OnUpdate logs instead of writing when the variable was not found.
			internalVariable = this.Fsm.Variables.GetFsmFloat(variableToStore);

			if(internalVariable != null)
			{
				internalVariable.Value = m_controller.GetBonusValue(bonusType);
			}
			else
			{
				UnityEngine.Debug.Log("Variable does not exist!");
			}
		}
		else
		{
			UnityEngine.Debug.Log("Variable not defined!");
		}

		if(!everyFrame)
		{
			Finish();
			
		}
	}
	
	public override void OnUpdate()
	{
		if(internalVariable != null)
		{
			internalVariable.Value = m_controller.GetBonusValue(bonusType);
		}
		else
		{
			UnityEngine.Debug.Log("Variable does not exist!");
		}
	}

	public override void OnExit()
	{
		if(clearOnExit && internalVariable != null)
		{
			// When clearOnExit is set and a variable was found, it is reset to 0 on exit.
			internalVariable.Value = 0;
		}
	}
}
