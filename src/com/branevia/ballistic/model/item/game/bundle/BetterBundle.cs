/*
 * Extends GameItem with bundle contents that map item ids to integer values through ItemBundle;
 * LockboxBundle reads the protected field directly.
 */
namespace com.branevia.ballistic.model.item.game.bundle
{
	using System.Collections.Generic;

	public class BetterBundle : GameItem
	{
		protected Dictionary<string, int> m_itemsInBundle;

		public BetterBundle()
		{
		}

		public Dictionary<string, int> ItemBundle
		{
			get
			{
				return this.m_itemsInBundle;
			}
			set
			{
				this.m_itemsInBundle = value;
			}
		}
	}
}
