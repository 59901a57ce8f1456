/*
 * Holds a level and a count as an immutable pair, with both values set only by the constructor.
 */
namespace com.branevia.ballistic.model.item.game.levelgate.weaponshop
{
	public class HeroCountRequirement
	{
		public HeroCountRequirement(int p_level, int p_count)
		{
			this.RequiredLevel = p_level;
			this.RequiredCount = p_count;
		}

		public int RequiredLevel { get; private set; }

		public int RequiredCount { get; private set; }
	}
}
