/*
 * Describes a hero skin notification that only passes its item id or JSON to GameItemNotification,
 * adding no state of its own.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.model
{
    public class HeroSkinNotification : GameItemNotification
    {
        public HeroSkinNotification(string p_itemId) : base(p_itemId)
        {

        }

        public HeroSkinNotification(JsonData p_jsonData) : base(p_jsonData)
        {

        }
    }
}
