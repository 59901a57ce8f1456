/*
 * Builds a new filter on each call. The weapon, skin and vanity filters are seeded with the items
 * of that type that GameItemContainer holds at that moment, so items added later need a new
 * filter. The lock box filter takes no items.
 */
using com.branevia.ballistic.filter;
using UnityEngine;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.hero;

namespace com.branevia.ballistic.factory
{
    public class FilterFactory : MonoBehaviour
    {
        public static WeaponFilter GetWeaponFilter()
        {
            return new WeaponFilterImpl(GameItemContainer.Instance.GetItemsOfType<Weapon>());
        }

        public static SkinFilter GetSkinFilter()
        {
            return new SkinFilterImpl(GameItemContainer.Instance.GetItemsOfType<HeroSkin>());
        }

        public static VanityItemFilter GetVanityItemFilter()
        {
            return new VanityItemFilterImpl(GameItemContainer.Instance.GetItemsOfType<VanityItem>());
        }

        public static LockBoxFilter GetLockBoxFilter()
        {
            return new DefaultLockBoxFilter();
        }
    }
}
