/*
 * Narrows a list of lockbox items in place. Each public Filter… method passes a predicate to the
 * private Filter loop, which deletes every item the predicate rejects, so successive calls combine
 * as an AND over the same working list until Clear restores it. Most predicates look at the weapon
 * inside the lockbox's rare prize and drop any lockbox that has none. Default weapon ids are
 * gathered once from all heroes and cached for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;

namespace com.branevia.ballistic.filter {
	public class DefaultLockBoxFilter : LockBoxFilter {
		/// <summary>
		/// Ids of every hero's default primary, secondary, melee and explosive item. Null until
		/// FilterSpecificDefaultWeapons first calls FetchDefaultWeapons.
		/// </summary>
		HashSet<string> m_defaultWeapons;

		/// <summary>
		/// Starts from every lockbox the game item container holds at construction time; the base
		/// class copies that list, so later filtering never changes the container's own list.
		/// </summary>
		public DefaultLockBoxFilter() : base( GameItemContainer.Instance.GetItemsOfType<LockboxGameItem>() ) {
		}

		public override void FilterAvailableByValue( bool p_keepAvailable ) {
			Filter( ( item ) => {
				return item.Available == p_keepAvailable;
			} );
		}

		public override void FilterByState( UIState p_stateToKeep ) {
			Filter( ( item ) => {
				return item.IsUIStateSet( p_stateToKeep );
			} );
		}

		public override void FilterSpecificWeapons( bool p_keepSpecificWeapons ) {
			Filter( ( item ) => {
				DropChance di = item.GetRarePrize();
				// A lockbox counts as weapon-specific only when it has a rare prize and that prize
				// resolves to a weapon.
				bool hasSpecificWeapon = di != null && di.GetWeaponLockboxItem() != null;
				return hasSpecificWeapon == p_keepSpecificWeapons;
			} );
		}

		public override void FilterOwnedSpecificWeaponsByValue( bool p_keepOwned ) {
			Filter( ( item ) => {
				DropChance di = item.GetRarePrize();
				Weapon weapon = ( di == null ) ? null : di.GetWeaponLockboxItem();
				// Lockboxes without a prize weapon are removed whatever p_keepOwned is, so passing
				// false keeps only lockboxes whose weapon is not owned, not every lockbox.
				if( weapon == null ) {
					return false;
				}
				List<PlayerWeapon> playerItems;
				playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>( weapon.ItemId );
				// Only the first player entry for the weapon id is checked; a null or empty lookup
				// counts as not owned.
				bool isOwned = playerItems != null && playerItems.Count > 0 && PlayerItemUtils.IsItemOwned( playerItems[0] );
				return p_keepOwned == isOwned;
			} );
		}

		public override void FilterOwnedOrRentedSpecificWeaponsByValue( bool p_keepOwned ) {
			Filter( ( item ) => {
				DropChance di = item.GetRarePrize();
				Weapon weapon = ( di == null ) ? null : di.GetWeaponLockboxItem();
				if( weapon == null ) {
					return false;
				}
				List<PlayerWeapon> playerItems;
				playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>( weapon.ItemId );
				bool isOwned = playerItems != null && playerItems.Count > 0 && PlayerItemUtils.IsItemOwnedOrRented( playerItems[0] );
				return p_keepOwned == isOwned;
			} );
		}

		public override void FilterBySpecificWeaponQuality( ItemQuality p_qualityToKeep ) {
			Filter( ( item ) => {
				DropChance di = item.GetRarePrize();
				Weapon weapon = ( di == null ) ? null : di.GetWeaponLockboxItem();
				if( weapon == null ) {
					return false;
				}
				return weapon.Quality == p_qualityToKeep;
			} );
		}

		public override void FilterBySpecificWeaponHeroClass( HeroClass p_heroToKeep ) {
			Filter( ( item ) => {
				DropChance di = item.GetRarePrize();
				Weapon weapon = ( di == null ) ? null : di.GetWeaponLockboxItem();
				if( weapon == null ) {
					return false;
				}
				return weapon.isAvailableForHero( (int)p_heroToKeep );
			} );
		}

		public override void FilterBySpecificWeaponHeroClasses( List<HeroClass> p_heroesToKeep ) {
			Filter( ( item ) => {
				DropChance di = item.GetRarePrize();
				Weapon weapon = ( di == null ) ? null : di.GetWeaponLockboxItem();
				if( weapon == null ) {
					return false;
				}
				// Intersect yields the distinct classes shared by both lists, so a weapon survives
				// if it fits any requested class; an empty p_heroesToKeep removes every lockbox.
				List<HeroClass> commonHeroes = weapon.GetHeroes().Intersect( p_heroesToKeep ).ToList();
				return commonHeroes != null && commonHeroes.Count > 0;
			} );
		}

		public override void FilterSpecificDefaultWeapons( bool p_removeDefaultWeapons ) {
			// Must run before the predicate, which reads m_defaultWeapons.
			FetchDefaultWeapons();
			Filter( ( item ) => {
				DropChance di = item.GetRarePrize();
				Weapon weapon = ( di == null ) ? null : di.GetWeaponLockboxItem();
				if( weapon == null ) {
					return false;
				}
				// Keeps the item when membership differs from the flag: with
				// p_removeDefaultWeapons true only non-default weapons stay, with false only
				// default weapons stay.
				return !( m_defaultWeapons.Contains( weapon.ItemId ) == p_removeDefaultWeapons );
			} );
		}

		public override void OrderByShopStandards() {
			// Highest SortPriority first, ties broken by Type descending, then ItemId ascending;
			// the result is a new list, so a list returned earlier by GetResult keeps its old
			// order.
			m_list = m_list.OrderByDescending( (a) => a.SortPriority ).ThenByDescending( (a) => a.Type ).ThenBy( (a) => a.ItemId ).ToList();
		}

		public override List<IWeaponAdapter> GetResultAsWeaponAdapter() {
			List<IWeaponAdapter> weaponAdapters = new List<IWeaponAdapter>();
			for( int i = 0; i < m_list.Count; i++ ) {
				// Lockboxes whose rare prize has no weapon are skipped, so the adapter list can be
				// shorter than m_list.
				Weapon w = ( m_list[i].GetRarePrize() == null ) ? null : m_list[i].GetRarePrize().GetWeaponLockboxItem();
				if( w != null ) {
					weaponAdapters.Add( new LockboxWeaponAdapter( m_list[i], w ) );
				}
			}
			return weaponAdapters;
		}

		void FetchDefaultWeapons() {
			// Built once per filter instance; heroes added to the container afterwards are not
			// picked up.
			if( m_defaultWeapons != null ) {
				return;
			}
			m_defaultWeapons = new HashSet<string>();
			List<Hero> hList = GameItemContainer.Instance.GetItemsOfType<Hero>();
			for( int i = 0; i < hList.Count; i++ ) {
				m_defaultWeapons.Add( hList[i].DefaultPrimaryWeaponId );
				m_defaultWeapons.Add( hList[i].DefaultSecondaryWeaponId );
				m_defaultWeapons.Add( hList[i].DefaultMeleeWeaponId );
				m_defaultWeapons.Add( hList[i].DefaultExplosiveId );
			}
		}

		void Filter( Func<LockboxGameItem, bool> predicate ) {
			if( m_list == null ) {
				return;
			}
			// Removing at i shifts the rest left, so i and count both step back to re-check the
			// same slot. Example: [A, B, C] with B rejected: i=1 removes B, i becomes 0 then 1
			// again, count drops to 2, and C is tested next.
			for( int i = 0, count = m_list.Count; i < count; ++i ) {
				if( !predicate( m_list[i] ) ) {
					m_list.RemoveAt( i );
					--i;
					--count;
				}
			}
		}
	}
}
