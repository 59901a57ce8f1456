using com.branevia.ballistic.model.item.game.hero;

namespace Branevia.Ballistic.Presentation.Adapter
{
	/// <summary>The store view of a hero skin: the common item data plus the skin's hero.</summary>
	public class HeroSkinAdapter : GameItemAdapter, IHeroSkinAdapter
	{
		private readonly HeroSkin m_skin;

		public HeroSkinAdapter(HeroSkin p_skin) : base(p_skin, ItemType.HeroSkin)
		{
			m_skin = p_skin;
		}

		public HeroClass GetHero()
		{
			return m_skin.HeroUniqueIdentifier;
		}
	}
}
