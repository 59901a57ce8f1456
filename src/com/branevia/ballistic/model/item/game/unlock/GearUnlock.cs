/*
 * Declares the gear unlock as a HeroUnlock subtype with no members.
 */
namespace com.branevia.ballistic.model.item.game.unlock
{
	public class GearUnlock : HeroUnlock
	{
		public GearUnlock()
		{
		}
	}
}
