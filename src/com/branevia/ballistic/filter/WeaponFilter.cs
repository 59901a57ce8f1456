/*
 * Declares the weapon filter contract over Filter<Weapon>: category, quality, tier, type,
 * availability, ownership, class, price, UI state and default-weapon filters, result conversions
 * to game items, item adapters and weapon adapters, and two ordering operations.
 */
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.platform;

namespace com.branevia.ballistic.filter {
	public abstract class WeaponFilter : Filter<Weapon> {
		/// <summary>
		/// Hands the list to Filter&lt;Weapon&gt;, which keeps a working copy that filters narrow
		/// and a cached copy that Clear restores.
		/// </summary>
		public WeaponFilter( List<Weapon> p_list ) : base( p_list ) { }
		public abstract void FilterByCategory( WeaponCategory p_category );
		public abstract void FilterByQuality( ItemQuality p_quality );
		public abstract void FilterByTier( WeaponTier p_tier );
		public abstract void FilterByType( com.branevia.ballistic.model.item.game.WeaponType p_type );
		public abstract void FilterAvailableWeaponsByValue( bool p_isAvailable );
		public abstract void FilterOwnedWeaponsByValue( bool p_isOwned );
		public abstract void FilterOwnedOrRentedWeaponsByValue( bool p_isOwned );
		public abstract void FilterByClass( HeroClass p_class );
		public abstract void FilterByClasses( List<HeroClass> p_class );
		public abstract void FilterByCheapestPrice( com.branevia.platform.InGameCurrency p_currency, int p_price );
		public abstract List<GameItem> GetResultAsGameItem();
		public abstract List<IItemAdapter> GetResultAsItemAdapter();
		public abstract List<IWeaponAdapter> GetResultAsWeaponAdapter();
		public abstract void FilterByState( UIState p_state );
		public abstract void FilterDefaultWeapons( bool p_value );
		public abstract void FilterShadowWeapons( com.branevia.ballistic.model.item.game.WeaponType p_type );
		public abstract void OrderByShopStandards();
		public abstract void OrderByArsenalStandards();
	}
}
