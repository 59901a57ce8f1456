/*
 * Declares the vanity item filter contract over Filter<VanityItem> and one implementation. The
 * abstract class sits in the global namespace while VanityItemFilterImpl sits in
 * com.branevia.ballistic.filter. Every filter method follows the same steps: copy m_list, remove
 * rejected items from the copy while reading from the untouched original, then assign the copy to
 * m_list. Calls therefore narrow the list cumulatively and never alter a list returned earlier by
 * GetResult; Clear restores the starting set.
 */
using System.Collections.Generic;
using com.branevia.ballistic.filter;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using Branevia.Ballistic.Presentation.Adapter;

/// <summary>
/// The starting list is copied twice by the base constructor: once as the working list and once as
/// the cache that Clear restores.
/// </summary>
public abstract class VanityItemFilter : Filter<VanityItem> {
	public VanityItemFilter( List<VanityItem> p_list ) : base( p_list ) { }
	public abstract void FilterAvailableByValue( bool p_isAvailable );
	public abstract void FilterOwnedByValue( bool p_isOwned );
	public abstract void FilterOwnedOrRentedByValue( bool b );
	public abstract void FilterByCheapestPrice( com.branevia.platform.InGameCurrency p_currency, int p_price );
	public abstract List<GameItem> GetResultAsGameItem();
	public abstract List<IItemAdapter> GetResultAsItemAdapter();
	public abstract void FilterByState( UIState p_state );
}

namespace com.branevia.ballistic.filter {
	public class VanityItemFilterImpl : VanityItemFilter {
		public VanityItemFilterImpl( List<VanityItem> p_list ) : base( p_list ) { }

		public override void FilterAvailableByValue( bool p_isAvailable ) {
			List<VanityItem> filteredList = new List<VanityItem>( m_list );
			// Iterating the unchanged m_list while removing from filteredList keeps indexes
			// stable; List.Remove drops the first equal item per failing index.
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				if( p_isAvailable != m_list[i].Available ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterOwnedByValue( bool p_isOwned ) {
			List<VanityItem> filteredList = new List<VanityItem>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				List<PlayerVanityItem> playerItems;
				playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerVanityItem>( m_list[i].ItemId );
				// Ownership is judged from the first player entry for the item id only; null or
				// empty lookups count as not owned, so p_isOwned false keeps them.
				bool isOwned = playerItems != null && playerItems.Count > 0 && PlayerItemUtils.IsItemOwned( playerItems[0] );
				if( p_isOwned != isOwned ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterOwnedOrRentedByValue( bool p_isOwned ) {
			List<VanityItem> filteredList = new List<VanityItem>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				List<PlayerVanityItem> playerItems;
				playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerVanityItem>( m_list[i].ItemId );
				bool isOwned = playerItems != null && playerItems.Count > 0 && PlayerItemUtils.IsItemOwnedOrRented( playerItems[0] );
				if( p_isOwned != isOwned ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		/// <summary>
		/// Returns a new list of the current items typed as GameItem, detached from further
		/// filtering.
		/// </summary>
		public override List<GameItem> GetResultAsGameItem() {
			List<GameItem> result = new List<GameItem>();
			for( int i = 0; i < m_list.Count; i++ ) {
				result.Add( m_list[i] );
			}
			return result;
		}

		public override List<IItemAdapter> GetResultAsItemAdapter() {
			List<IItemAdapter> result = new List<IItemAdapter>();
			for( int i = 0; i < m_list.Count; i++ ) {
				// One adapter per item, in the working list's current order.
				result.Add( Branevia.Ballistic.Presentation.Adapter.ItemAdapterFactory.Get( m_list[i] ) );
			}
			return result;
		}

		public override void FilterByState( UIState p_state ) {
			List<VanityItem> filteredList = new List<VanityItem>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				if( !m_list[i].IsUIStateSet( p_state ) ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}

		public override void FilterByCheapestPrice( com.branevia.platform.InGameCurrency p_currency, int p_price ) {
			List<VanityItem> filteredList = new List<VanityItem>( m_list );
			for( int i = 0, i_max = m_list.Count; i < i_max; i++ ) {
				// Keeps items whose cheapest option in p_currency is at least p_price and removes
				// the cheaper ones. Example: with p_price 100, an item whose cheapest option is 99
				// is removed, one at 100 stays.
				if( GameItemUtils.GetPriceModel( m_list[i] ).GetCheapestPurchaseOption( p_currency ) < p_price ) {
					filteredList.Remove( m_list[i] );
				}
			}
			m_list = filteredList; // Reassign instead of copy.
		}
	}
}
