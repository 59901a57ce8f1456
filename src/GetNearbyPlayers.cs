/*
 * Stores the controller's count of nearby players into a float, once on entry or every frame when
 * EveryFrame is set. Dead and Enemy are passed straight through to the controller.
 */
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategoryAttribute("Ballistic")]
[HutongGames.PlayMaker.TooltipAttribute("Gets amount of nearby players, alive or dead, friend or foe.")]
public class GetNearbyPlayers : CustomActionModifier
{
	public bool Dead;

	public bool Enemy;
	
	public FsmFloat variableToStore;
	
	public bool EveryFrame;

	public override void OnEnter()
	{
		base.OnEnter();

		if(variableToStore != null)
		{
			variableToStore.Value = m_controller.GetNumberOfNearbyPlayers(Dead, Enemy);
		}

		if(!EveryFrame)
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		if(variableToStore != null)
		{
			variableToStore.Value = m_controller.GetNumberOfNearbyPlayers(Dead, Enemy);
		}
	}
}
