/*
 * Carries the result of a config item sync: a list of updated ConfigItem objects and a list of
 * removed item strings. Both are stored as the references passed to the constructor and cannot be
 * reassigned afterwards.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.config;
using com.branevia.ballistic.model.item.player.config;

namespace com.branevia.platform.model.response
{
    public class ConfigItemSyncResponse
    {
        public ConfigItemSyncResponse(List<ConfigItem> p_updatedItems, List<string> p_remodeItems)
        {
            UpdatedItems = p_updatedItems;
            RemovedItems = p_remodeItems;
        }

        public List<ConfigItem> UpdatedItems {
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
