/*
 * Serves IGameItemProvider lookups by passing each item id straight to the shared
 * GameItemContainer instance and returning its result.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.platform;

namespace Branevia.Ballistic.Business.Item
{
    class GameItemContainerProvider : IGameItemProvider
    {
        public GameItemContainerProvider()
        {
        }

        public GameItem GetGameItem(string p_itemId)
        {
            return GameItemContainer.Instance.GetGameItem(p_itemId);
        }
    }
}
