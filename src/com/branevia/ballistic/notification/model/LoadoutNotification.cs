/*
 * Describes a loadout item notification created from an item id; it declares no JsonData
 * constructor.
 */
using LitJson;
using UnityEngine;
using com.branevia.ballistic.notification.model;
namespace com.branevia.ballistic.notification.model
{
    public class LoadoutNotification : GameItemNotification
    {
        public LoadoutNotification(string p_itemId) : base(p_itemId)
        {
            
        }
    }
}
