/*
 * Extends Consumable with a skill point count, which is 1 unless it is assigned.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class SkillPoint : Consumable
	{
		private int m_skillPoints = 1;

		public SkillPoint()
		{
		}

		public int SkillPoints
		{
			get
			{
				return this.m_skillPoints;
			}
			set
			{
				this.m_skillPoints = value;
			}
		}
	}
}
