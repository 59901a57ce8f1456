/*
 * Marks consumable items as a GameItem subtype that adds no members.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class Consumable : GameItem
	{
		public Consumable()
		{
		}
	}
}
