/*
 * Declares the XP boost as a Boost subtype with no members of its own.
 */
namespace com.branevia.ballistic.model.item.game.boost
{
	using com.branevia.ballistic.model.item.game.consumable;

	public class XPBoost : Boost
	{
		public XPBoost()
		{
		}
	}
}
