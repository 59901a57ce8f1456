/*
 * Extends HeroUnlock with an AmmoType exposed through the Ammo property.
 */
namespace com.branevia.ballistic.model.item.game.unlock
{
	using com.branevia.ballistic.model.item.game.hero;

	public class AmmoUnlock : HeroUnlock
	{
		private AmmoType m_ammoType;

		public AmmoUnlock()
		{
		}

		public AmmoType Ammo
		{
			get
			{
				return this.m_ammoType;
			}
			set
			{
				this.m_ammoType = value;
			}
		}
	}
}
