/*
 * Declares the XP prize as a Consumable subtype.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class XPPrize : Consumable
	{
		private int xpAmount;

		public XPPrize()
		{
		}
	}
}
