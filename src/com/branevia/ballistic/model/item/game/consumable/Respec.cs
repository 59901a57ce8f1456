/*
 * Declares the respec item as a Consumable subtype with no members.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class Respec : Consumable
	{
		public Respec()
		{
		}
	}
}
