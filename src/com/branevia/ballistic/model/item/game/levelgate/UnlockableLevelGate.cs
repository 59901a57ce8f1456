/*
 * Declares an unlockable level gate as a GameItem subtype.
 */
namespace com.branevia.ballistic.model.item.game.levelgate
{
	public class UnlockableLevelGate : GameItem
	{
		public UnlockableLevelGate()
		{
		}
	}
}
