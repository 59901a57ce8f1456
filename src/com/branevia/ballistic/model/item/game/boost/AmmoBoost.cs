/*
 * Declares the ammo boost as a Boost subtype with no members of its own.
 */
using com.branevia.ballistic.model.item.game.consumable;

namespace com.branevia.ballistic.model.item.game.boost
{
	public class AmmoBoost : Boost
	{
		public AmmoBoost()
		{
		}
	}
}
