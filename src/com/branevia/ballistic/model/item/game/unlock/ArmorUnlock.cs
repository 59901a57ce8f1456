/*
 * Declares the armor unlock as a HeroUnlock subtype with no members.
 */
namespace com.branevia.ballistic.model.item.game.unlock
{
	public class ArmorUnlock : HeroUnlock
	{
		public ArmorUnlock()
		{
		}
	}
}
