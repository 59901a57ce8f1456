/*
 * Keeps an item's id and display name as plain get/set properties and prints both in ToString;
 * GameItem and the item types derived from it build on this class.
 */
namespace com.branevia.ballistic.model.item.game
{
	public class NonGameItem
	{
		private string m_itemId;

		private string m_itemName;

		public NonGameItem()
		{
		}

		public string ItemId
		{
			get
			{
				return this.m_itemId;
			}
			set
			{
				this.m_itemId = value;
			}
		}

		public string ItemName
		{
			get
			{
				return this.m_itemName;
			}
			set
			{
				this.m_itemName = value;
			}
		}

		public override string ToString()
		{
			return string.Format("[NonGameItem: ItemId={0}, ItemName={1}]", this.ItemId, this.ItemName);
		}
	}
}
