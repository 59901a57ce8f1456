/*
 * Groups hero unlock items as a Consumable subtype with no members.
 */
namespace com.branevia.ballistic.model.item.game.unlock
{
	using com.branevia.ballistic.model.item.game.consumable;

	public class HeroUnlock : Consumable
	{
		public HeroUnlock()
		{
		}
	}
}
