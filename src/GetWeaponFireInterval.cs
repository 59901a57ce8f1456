/*
 * Writes the controller's current weapon fire time, increased by 0.1, into a float once and then
 * finishes.
 */
using HutongGames.PlayMaker;

[ActionCategoryAttribute("Ballistic")]
[TooltipAttribute("Gets the current weapon's time between shots.")]
public class GetWeaponFireInterval : CustomActionModifier
{
	public FsmFloat VariableToStore;

	public override void OnEnter()
	{
		base.OnEnter();

		// For example, a fire time of 0.25 is stored as 0.35.
		VariableToStore.Value = m_controller.GetCurrentWeaponFireTime() + 0.1f;

		Finish();
	}
}
