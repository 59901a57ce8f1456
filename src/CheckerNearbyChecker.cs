/*
 * Stores how many characters the controller's nearby checker for this skill reports, once or every
 * frame. It stores 0 when the controller returns no checker.
 */
using HutongGames.PlayMaker;

[ActionCategoryAttribute("Ballistic")]
[TooltipAttribute("Registers or removes a nearby checker.")]
public class CheckerNearbyChecker : CustomActionModifier
{
	public FsmInt VariableToStore;

	public FsmBool EveryFrame;

	public override void OnEnter()
	{
		base.OnEnter();

		UpdateValue();
		
		if(!EveryFrame.Value)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		UpdateValue();
	}

	private void UpdateValue()
	{
		NetworkCharacterList.NearbyChecker nearbyChecker = m_controller.GetNearbyChecker(m_skill);

		if(nearbyChecker != null)
		{
			VariableToStore.Value = nearbyChecker.GetNumberOfCharactersNear();
		}
		else
		{
			VariableToStore.Value = 0;
		}
	}
}
