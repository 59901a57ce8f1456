/*
 * Declares a LevelUp subtype with no fields of its own; ToString wraps the inherited LevelUp text.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class MaximizeLevel : LevelUp
	{
		public MaximizeLevel()
		{
		}

		public override string ToString()
		{
			return string.Format("[MaximizeLevel: Base={0}]", base.ToString());
		}
	}
}
