/*
 * Supplies the shared list-narrowing base and the lockbox and skin filter contracts, plus a skin
 * filter implementation. Filter<T> keeps a working list that filter calls shrink and a cached copy
 * of the starting list; callers chain filter calls, read the outcome with GetResult or a
 * GetResultAs… conversion, and call Clear to start over from the cache. SkinFilterImpl never edits
 * m_list in place: each filter copies it, removes rejected skins from the copy, then swaps the
 * copy in.
 */
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.platform;

namespace com.branevia.ballistic.filter {
	public abstract class Filter<T> {
		/// <summary>
		/// Working list that filter methods narrow; GetResult hands out this same reference.
		/// </summary>
		protected List<T> m_list;
		/// <summary>
		/// Snapshot of the starting list that Clear copies from; filter methods never change it.
		/// </summary>
		protected List<T> m_cachedList;
		public Filter( List<T> p_list ) {
			// Both are shallow copies of p_list, so the caller's list is never changed by
			// filtering, though the items themselves are shared.
			m_list = new List<T>( p_list );
			m_cachedList = new List<T>( p_list );
		}

		/// <summary>
		/// Returns the live working list, not a copy: a filter that removes in place, such as
		/// DefaultLockBoxFilter, changes a list obtained earlier, while one that reassigns m_list
		/// leaves it untouched.
		/// </summary>
		public List<T> GetResult() {
			return m_list;
		}

		/// <summary>
		/// Builds a fresh list from the cache so later filtering cannot alter the snapshot.
		/// </summary>
		public void Clear() {
			m_list = new List<T>( m_cachedList );
		}
	}

	/// <summary>
	/// Lockbox filter operations; DefaultLockBoxFilter implements them over every lockbox item.
	/// </summary>
	public abstract class LockBoxFilter : Filter<com.branevia.ballistic.model.item.game.lockbox.LockboxGameItem> {
		public LockBoxFilter( List<com.branevia.ballistic.model.item.game.lockbox.LockboxGameItem> p_list ) : base( p_list ) {
		}
		public abstract void FilterAvailableByValue( bool p_isAvailable );
		public abstract void FilterOwnedSpecificWeaponsByValue( bool p_isOwned );
		public abstract void FilterOwnedOrRentedSpecificWeaponsByValue( bool p_isOwned );
		public abstract void FilterSpecificWeapons( bool p_includeSpecificWeapons );
		public abstract void FilterBySpecificWeaponQuality( com.branevia.ballistic.model.item.game.ItemQuality p_quality );
		public abstract void FilterBySpecificWeaponHeroClass( com.branevia.ballistic.model.item.game.hero.HeroClass p_class );
		public abstract void FilterBySpecificWeaponHeroClasses( List<com.branevia.ballistic.model.item.game.hero.HeroClass> p_classes );
		public abstract void FilterSpecificDefaultWeapons( bool p_value );
		public abstract void FilterByState( com.branevia.ballistic.model.item.game.UIState p_state );
		public abstract void OrderByShopStandards();
		public abstract List<IWeaponAdapter> GetResultAsWeaponAdapter();
	}

	public abstract class SkinFilter : Filter<com.branevia.ballistic.model.item.game.hero.HeroSkin> {
		public SkinFilter( List<com.branevia.ballistic.model.item.game.hero.HeroSkin> p_list ) : base( p_list ) {
		}
		public abstract void FilterAvailableByValue( bool p_isAvailable );
		public abstract void FilterOwnedByValue( bool p_isOwned );
		public abstract void FilterOwnedOrRentedByValue( bool b );
		public abstract void FilterByClass( com.branevia.ballistic.model.item.game.hero.HeroClass p_class );
		public abstract void FilterByCheapestPrice( com.branevia.platform.InGameCurrency p_currency, int p_price );
		public abstract List<com.branevia.ballistic.model.item.game.GameItem> GetResultAsGameItem();
		public abstract List<IItemAdapter> GetResultAsItemAdapter();
		public abstract void FilterByState( com.branevia.ballistic.model.item.game.UIState p_state );
		public abstract void FilterDefaultSkins( bool p_value );
	}
	public class SkinFilterImpl : SkinFilter {
		public SkinFilterImpl( List<com.branevia.ballistic.model.item.game.hero.HeroSkin> p_list ) : base( p_list ) {
		}

		public override void FilterAvailableByValue( bool p_isAvailable ) {
			List<com.branevia.ballistic.model.item.game.hero.HeroSkin> filteredList = new List<com.branevia.ballistic.model.item.game.hero.HeroSkin>( m_list );
			// i_max is read from m_list, which stays unchanged during the loop; removal happens
			// only on filteredList, so indexes never shift.
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				if( p_isAvailable != m_list[i].Available ) {
					// List.Remove deletes the first equal element; a skin listed twice that fails
					// is removed once per failing index, so both copies go.
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterOwnedByValue( bool p_isOwned ) {
			List<com.branevia.ballistic.model.item.game.hero.HeroSkin> filteredList = new List<com.branevia.ballistic.model.item.game.hero.HeroSkin>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				List<com.branevia.ballistic.model.item.player.PlayerHeroSkin> playerItems;
				playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.ballistic.model.item.player.PlayerHeroSkin>( m_list[i].ItemId );
				// Only the first player entry for the skin id decides ownership; a null or empty
				// lookup counts as not owned.
				bool isOwned = playerItems != null && playerItems.Count > 0 && PlayerItemUtils.IsItemOwned( playerItems[0] );
				if( p_isOwned != isOwned ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterOwnedOrRentedByValue( bool p_isOwned ) {
			List<com.branevia.ballistic.model.item.game.hero.HeroSkin> filteredList = new List<com.branevia.ballistic.model.item.game.hero.HeroSkin>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				List<com.branevia.ballistic.model.item.player.PlayerHeroSkin> playerItems;
				playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.ballistic.model.item.player.PlayerHeroSkin>( m_list[i].ItemId );
				bool isOwned = playerItems != null && playerItems.Count > 0 && PlayerItemUtils.IsItemOwnedOrRented( playerItems[0] );
				if( p_isOwned != isOwned ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		/// <summary>
		/// Copies the current skins into a new list typed as their GameItem base; later filtering
		/// does not affect it.
		/// </summary>
		public override List<com.branevia.ballistic.model.item.game.GameItem> GetResultAsGameItem() {
			List<com.branevia.ballistic.model.item.game.GameItem> result = new List<com.branevia.ballistic.model.item.game.GameItem>();
			for( int i = 0; i < m_list.Count; i++ ) {
				result.Add( m_list[i] );
			}
			return result;
		}

		/// <summary>
		/// Wraps each current skin through the shared adapter factory, one adapter per skin in list
		/// order.
		/// </summary>
		public override List<IItemAdapter> GetResultAsItemAdapter() {
			List<IItemAdapter> result = new List<IItemAdapter>();
			for( int i = 0; i < m_list.Count; i++ ) {
				result.Add( Branevia.Ballistic.Presentation.Adapter.ItemAdapterFactory.Get( m_list[i] ) );
			}
			return result;
		}

		public override void FilterByClass( com.branevia.ballistic.model.item.game.hero.HeroClass p_class ) {
			List<com.branevia.ballistic.model.item.game.hero.HeroSkin> filteredList = new List<com.branevia.ballistic.model.item.game.hero.HeroSkin>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				// Keeps only skins whose hero identifier equals the requested class.
				if( m_list[i].HeroUniqueIdentifier != p_class ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterByState( com.branevia.ballistic.model.item.game.UIState p_state ) {
			List<com.branevia.ballistic.model.item.game.hero.HeroSkin> filteredList = new List<com.branevia.ballistic.model.item.game.hero.HeroSkin>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				if( !m_list[i].IsUIStateSet( p_state ) ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterDefaultSkins( bool p_value ) {
			List<com.branevia.ballistic.model.item.game.hero.HeroSkin> filteredList = new List<com.branevia.ballistic.model.item.game.hero.HeroSkin>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				// Removes a skin when its being the hero's default skin matches p_value: true
				// drops default skins, false keeps only them.
				if( ( GameItemUtils.GetHero( m_list[i].HeroUniqueIdentifier ).DefaultSkinId == m_list[i].ItemId ) == p_value ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterByCheapestPrice( com.branevia.platform.InGameCurrency p_currency, int p_price ) {
			List<com.branevia.ballistic.model.item.game.hero.HeroSkin> filteredList = new List<com.branevia.ballistic.model.item.game.hero.HeroSkin>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				// Drops skins whose cheapest option in the given currency is below p_price, so
				// those priced at or above it stay; a price of 0 keeps all whose option is
				// non-negative.
				if( GameItemUtils.GetPriceModel( m_list[i] ).GetCheapestPurchaseOption( p_currency ) < p_price ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}
	}
}
