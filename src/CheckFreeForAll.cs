/*
 * On entry, sends IsFFA when the static game mode type is FreeForAll and IsNotFFA for every other
 * mode.
 */
using HutongGames.PlayMaker;

public class CheckFreeForAll : CustomActionModifier
{
	public FsmEvent IsFFA;
	public FsmEvent IsNotFFA;

	public override void OnEnter()
	{
		base.OnEnter();

		if(GameController.gameModeType == GameModeType.FreeForAll)
		{
			this.Fsm.Event(IsFFA);
		}
		else
		{
			this.Fsm.Event(IsNotFFA);
		}
	}
}
