/*
 * Describes a weapon item notification that only passes its item id or JSON to
 * GameItemNotification and keeps no other data.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;


namespace com.branevia.ballistic.notification.model
{
    public class WeaponNotification : GameItemNotification
    {
        public WeaponNotification(string p_itemId) : base(p_itemId)
        {
            
        }
        public WeaponNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            
        }
    }
}
