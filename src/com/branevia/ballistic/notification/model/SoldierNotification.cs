/*
 * Describes a soldier notification that only forwards to GearNotification, so queries for gear
 * notifications return it too.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.model
{
    public class SoldierNotification : GearNotification
    {
        public SoldierNotification(string p_itemId) : base(p_itemId)
        {
            
        }

        public SoldierNotification(JsonData p_jsonData) : base(p_jsonData)
        {
        }
    }
}
