/*
 * Extends GameItem with a VanityLocation, which ToString prints by name ahead of the inherited
 * GameItem text.
 */
namespace com.branevia.ballistic.model.item.game.hero
{
	public class VanityItem : GameItem
	{
		private VanityLocation m_location;

		public VanityItem()
		{
		}

		public VanityLocation Location
		{
			get
			{
				return this.m_location;
			}
			set
			{
				this.m_location = value;
			}
		}

		public override string ToString()
		{
			return string.Format(
				"[VanityItem: VanityLocation={0}, Base={1}]", 
				this.Location.ToString(), 
				base.ToString());
		}
	}
}
