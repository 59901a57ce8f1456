/*
 * Carries a settings sync result: the settings objects that were updated, and the removed entries
 * identified by byte values. Both lists are kept as given.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.settings;

namespace com.branevia.platform.model.response
{
    public class SettingsSyncResponse
    {

        public SettingsSyncResponse(List<BaseSettings> p_updatedItems, List<byte> p_remodeItems)
        {
            UpdatedItems = p_updatedItems;
            RemovedItems = p_remodeItems;
        }

        public List<BaseSettings> UpdatedItems { get; private set; }
        public List<byte> RemovedItems { get; private set; }
    }
}
