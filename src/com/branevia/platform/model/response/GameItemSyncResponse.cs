/*
 * Same shape as the config sync result, but for GameItem objects: a list of updated items plus a
 * list of removed item strings, fixed at construction.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.player;

namespace com.branevia.platform.model.response
{
    public class GameItemSyncResponse
    {
        public GameItemSyncResponse(List<GameItem> p_updatedItems, List<string> p_remodeItems)
        {
            UpdatedItems = p_updatedItems;
            RemovedItems = p_remodeItems;
        }

        public List<GameItem> UpdatedItems {
            get;
            private set;
        }

        public List<string> RemovedItems
        {
            get;
            private set;
        }
    }
}
