/*
 * Groups boost items as a Consumable subtype that adds no fields or behavior.
 */
namespace com.branevia.ballistic.model.item.game.boost
{
	using com.branevia.ballistic.model.item.game.consumable;

	public class Boost : Consumable
	{
		public Boost()
		{
		}
	}
}
