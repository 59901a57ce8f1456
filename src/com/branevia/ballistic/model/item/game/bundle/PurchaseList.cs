/*
 * Declares a purchase list as a Bundle subtype with no members.
 */
namespace com.branevia.ballistic.model.item.game.bundle
{
	public class PurchaseList : Bundle
	{
		public PurchaseList()
		{
		}
	}
}
