/*
 * Extends GameItem with a list of item ids and helpers that add or remove a single id.
 */
namespace com.branevia.ballistic.model.item.game.bundle
{
	using System.Collections.Generic;

	public class Bundle : GameItem
	{
		private List<string> m_itemsInBundle;

		public Bundle()
		{
		}

		public List<string> ItemBundle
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

		/// <summary>
		/// Requires ItemBundle to be assigned first, because the list is not created here;
		/// duplicates are not checked.
		/// </summary>
		public void addItemToBundle(string itemId)
		{
			this.m_itemsInBundle.Add(itemId);
		}

		public void removeItemFromBundle(string itemId)
		{
			// List.Remove drops only the first matching id and does nothing if the id is absent.
			this.m_itemsInBundle.Remove(itemId);
		}
	}
}
