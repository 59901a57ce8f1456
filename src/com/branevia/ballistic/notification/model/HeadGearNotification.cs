/*
 * Describes a head gear notification that only forwards to GearNotification, so it is also
 * returned when querying for GearNotification or GameItemNotification.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.model
{
    public class HeadGearNotification : GearNotification
    {
        public HeadGearNotification(string p_itemId) : base(p_itemId)
        {
            
        }

        public HeadGearNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            
        }
    }
}
