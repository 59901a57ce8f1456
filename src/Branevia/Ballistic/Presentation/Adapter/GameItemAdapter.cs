using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.ballistic.model.utils;
using com.branevia.ballistic.model.settings.marketing;
using com.branevia.platform;

namespace Branevia.Ballistic.Presentation.Adapter
{
	/// <summary>
	/// The store view of a game item: its id, name, model, quality and rental time come from the item shown; its
	/// prices, availability, level requirements, UI states, sort priorities, discount and marketing tag from the
	/// item sold (PricedItem, the same item unless a subclass sells another). Prices come from the item's price
	/// model; a price counts as valid when above 0 in platinum or credits.
	/// </summary>
	public class GameItemAdapter : IItemAdapter
	{
		private readonly GameItem m_item;
		private readonly ItemType m_itemType;

		public GameItemAdapter(GameItem p_item, ItemType p_itemType)
		{
			m_item = p_item;
			m_itemType = p_itemType;
		}

		/// <summary>The item bought through this view.</summary>
		protected virtual GameItem PricedItem
		{
			get { return m_item; }
		}

		#region Shown item

		public string GetId()
		{
			return m_item.ItemId;
		}

		public string GetName()
		{
			return m_item.ItemName;
		}

		public string GetModel()
		{
			return m_item.ItemModel;
		}

		public ItemQuality GetItemQuality()
		{
			return m_item.Quality;
		}

		/// <summary>Seconds left on the player's rental of the item (server clock); 0 when not rented.</summary>
		public long GetTimeLeftToExpire()
		{
			List<PlayerItem> l_playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerItem>(m_item.ItemId);
			if (l_playerItems.Count > 0 && l_playerItems[0].ExpireDate > 0 && !PlayerItemUtils.IsItemOwned(l_playerItems[0]))
			{
				return (l_playerItems[0].ExpireDate - NetworkManager.networkManager.clock.ServerTime) / TimeUtils.ONE_SECOND_MILLISECONDS;
			}
			return 0;
		}

		public ItemType GetItemType()
		{
			return m_itemType;
		}

		public GameItem GetGameItem()
		{
			return m_item;
		}

		#endregion

		#region Sold item

		public int GetCheapestPrice(InGameCurrency p_currency)
		{
			return GameItemUtils.GetPriceModel(PricedItem).GetCheapestPurchaseOption(p_currency);
		}

		public bool GetAvailability()
		{
			return PricedItem.Available;
		}

		public bool IsUIStateSet(UIState p_state)
		{
			return PricedItem.IsUIStateSet(p_state);
		}

		public int GetLowestLevelRequirement()
		{
			return PricedItem.GetLowestLevelRequirement();
		}

		public int GetLevelRequirement(InGameCurrency p_currency)
		{
			return PricedItem.GetLevelRequirement(p_currency);
		}

		public int GetSortPriority()
		{
			return PricedItem.SortPriority;
		}

		public int GetFeatureScreenSortPriority()
		{
			return PricedItem.FeatureScreenSortPriority;
		}

		/// <summary>The discount of the item's price model.</summary>
		public int GetShopDiscount()
		{
			return GameItemUtils.GetPriceModel(PricedItem).Discount;
		}

		/// <summary>The key of the item's marketing tag; empty when it has none.</summary>
		public string GetMarketingTagKey()
		{
			MarketingTag l_tag = GameItemUtils.GetMarketingTag(PricedItem);
			return l_tag == null ? string.Empty : l_tag.Key;
		}

		/// <summary>Whether the permanent purchase has a price.</summary>
		public bool HasValidBuyPrice()
		{
			return IsValidPrice(GameItemUtils.GetPriceModel(PricedItem).GetPermanentPurchaseOption());
		}

		/// <summary>Whether some rental (non-permanent) purchase has a price.</summary>
		public bool HasValidRentPrice()
		{
			foreach (PurchaseOption l_option in GameItemUtils.GetPriceModel(PricedItem).PurchaseOptions)
			{
				if (l_option.PurchasePeriod.Mode != PeriodMode.Permanent && IsValidPrice(l_option))
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsValidPrice(PurchaseOption p_option)
		{
			return p_option.GetPriceForCurrency(InGameCurrency.Platinum) > 0 || p_option.GetPriceForCurrency(InGameCurrency.Credits) > 0;
		}

		#endregion
	}
}
