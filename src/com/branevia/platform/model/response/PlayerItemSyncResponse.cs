/*
 * Carries a player-item sync result: the items that were updated, and the string identifiers of
 * items that were removed. Both lists are kept as given.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.player;

namespace com.branevia.platform.model.response
{
    public class PlayerItemSyncResponse
    {

        public PlayerItemSyncResponse(List<PlayerItem> p_updatedItems, List<string> p_remodeItems)
        {
            UpdatedItems = p_updatedItems;
            RemovedItems = p_remodeItems;
        }

        public List<PlayerItem> UpdatedItems { get; private set; }
        public List<string> RemovedItems { get; private set; }
    }
}
