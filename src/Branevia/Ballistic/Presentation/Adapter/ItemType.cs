/*
 * Adapter item kinds numbered 0 to 3, with Unknown fixed at 255.
 */
namespace Branevia.Ballistic.Presentation.Adapter
{
	public enum ItemType
	{
		Weapon,
		Lockbox,
		HeroSkin,
		Boost,
		Unknown = 255
	}
}
