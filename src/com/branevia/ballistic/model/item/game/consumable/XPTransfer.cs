/*
 * Extends Consumable with an XP amount exposed through the XPAmount property.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class XPTransfer : Consumable
	{
		private int m_xpAmount;

		public XPTransfer()
		{
		}

		public int XPAmount
		{
			get
			{
				return this.m_xpAmount;
			}
			set
			{
				this.m_xpAmount = value;
			}
		}
	}
}
