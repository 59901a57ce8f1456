/*
 * Contract for looking up a GameItem by its string identifier.
 */
using com.branevia.ballistic.model.item.game;

namespace Branevia.Ballistic.Business.Item
{
	public interface IGameItemProvider
	{
		GameItem GetGameItem(string p_itemId);
	}
}
