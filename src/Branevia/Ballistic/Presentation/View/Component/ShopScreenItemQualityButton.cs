/*
 * Unity component that holds a single public ItemQuality value on its game object.
 */
using Branevia.Ballistic.Presentation.View.Handler;
using com.branevia.ballistic.model.item.game;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.Component
{
    public class ShopScreenItemQualityButton : MonoBehaviour
    {
        public ItemQuality Quality;
    }
}
