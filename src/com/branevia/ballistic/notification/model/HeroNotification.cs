/*
 * Describes a hero item notification that only passes its item id or JSON to GameItemNotification,
 * so it is saved and restored with ItemId and Count.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.model
{
    public class HeroNotification : GameItemNotification
    {
        public HeroNotification(string p_itemId) : base(p_itemId)
        {
        }

        public HeroNotification(JsonData p_jsonData) : base(p_jsonData)
        {
            
        }
    }
}
