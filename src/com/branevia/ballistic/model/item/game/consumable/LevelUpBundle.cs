/*
 * Extends LevelUp with a level count, which ToString prints ahead of the inherited LevelUp text.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class LevelUpBundle : LevelUp
	{
		private int m_levelCount;

		public LevelUpBundle()
		{
		}

		public int LevelCount
		{
			get
			{
				return this.m_levelCount;
			}
			set
			{
				this.m_levelCount = value;
			}
		}

		public override string ToString()
		{
			return string.Format("[LevelUpBundle: LevelCount={0}, Base={1}]", this.LevelCount, base.ToString());
		}
	}
}
