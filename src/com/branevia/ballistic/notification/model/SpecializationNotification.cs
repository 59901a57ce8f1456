/*
 * Describes a specialization notification that only passes its item id or JSON to
 * GameItemNotification and has no state of its own.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.model
{
    public class SpecializationNotification : GameItemNotification
    {
        public SpecializationNotification(string p_itemId) : base(p_itemId)
        {
            
        }

        public SpecializationNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            
        }
    }
}
