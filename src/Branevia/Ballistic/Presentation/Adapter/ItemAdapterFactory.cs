using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;

namespace Branevia.Ballistic.Presentation.Adapter
{
	/// <summary>
	/// Makes the store view of game items: a weapon gives an IWeaponAdapter, a hero skin an IHeroSkinAdapter, a
	/// lockbox an ILockboxAdapter, a lockbox pack an ILockboxBundleAdapter, a boost an item of type Boost and any
	/// other item (heroes, vanity items ...) an item of type Unknown.
	/// </summary>
	public static class ItemAdapterFactory
	{
		public static IItemAdapter Get(GameItem p_item)
		{
			if (p_item is Weapon)
			{
				return new WeaponAdapter((Weapon)p_item);
			}
			if (p_item is HeroSkin)
			{
				return new HeroSkinAdapter((HeroSkin)p_item);
			}
			if (p_item is LockboxGameItem)
			{
				return new LockboxAdapter((LockboxGameItem)p_item);
			}
			if (p_item is LockboxBundle)
			{
				return new LockboxBundleAdapter((LockboxBundle)p_item);
			}
			return new GameItemAdapter(p_item, p_item is Boost ? ItemType.Boost : ItemType.Unknown);
		}

		/// <summary>The store views of the items, in order.</summary>
		public static List<IItemAdapter> Get(IEnumerable<GameItem> p_items)
		{
			List<IItemAdapter> l_adapters = new List<IItemAdapter>();
			foreach (GameItem l_item in p_items)
			{
				l_adapters.Add(Get(l_item));
			}
			return l_adapters;
		}
	}
}
