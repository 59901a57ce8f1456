/*
 * Extends GameItem with the HeroClass of the hero it belongs to, which ToString prints before the
 * inherited GameItem text.
 */
namespace com.branevia.ballistic.model.item.game.hero
{
	public class HeroSkin : GameItem
	{
		private HeroClass m_heroUniqueIdentifier;

		public HeroSkin()
		{
		}

		public HeroClass HeroUniqueIdentifier
		{
			get
			{
				return this.m_heroUniqueIdentifier;
			}
			set
			{
				this.m_heroUniqueIdentifier = value;
			}
		}

		public override string ToString()
		{
			return string.Format("[HeroSkin: HeroUniqueIdentifier={0}, Base={1}]", this.HeroUniqueIdentifier, base.ToString());
		}
	}
}
