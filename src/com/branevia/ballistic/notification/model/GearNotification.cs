/*
 * Describes a gear item notification with no fields of its own. Querying for GearNotification also
 * returns the head gear, misc item and soldier notifications derived from it.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.model
{
    public class GearNotification : GameItemNotification
    {
        public GearNotification(string p_itemId) : base(p_itemId)
        {
            
        }

        public GearNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            
        }
    }
}
