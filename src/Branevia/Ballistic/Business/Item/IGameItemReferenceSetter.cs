/*
 * Internal contract for setting references on a given GameItem.
 */
using com.branevia.ballistic.model.item.game;

namespace Branevia.Ballistic.Business.Item
{
	internal interface IGameItemReferenceSetter
	{
		void SetReferences(GameItem p_gameItem);
	}
}
