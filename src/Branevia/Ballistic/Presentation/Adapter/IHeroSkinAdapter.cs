/*
 * Item adapter for hero skins that adds access to a HeroClass.
 */
using com.branevia.ballistic.model.item.game.hero;

namespace Branevia.Ballistic.Presentation.Adapter
{
	public interface IHeroSkinAdapter : IItemAdapter
	{
		HeroClass GetHero();
	}
}
