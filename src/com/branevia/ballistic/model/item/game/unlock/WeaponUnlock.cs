/*
 * Declares the weapon unlock as a HeroUnlock subtype with no members.
 */
namespace com.branevia.ballistic.model.item.game.unlock
{
	public class WeaponUnlock : HeroUnlock
	{
		public WeaponUnlock()
		{
		}
	}
}
