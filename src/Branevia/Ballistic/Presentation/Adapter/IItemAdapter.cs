/*
 * Item view used by the presentation layer: identity, name and model, prices and level
 * requirements per currency, sort priorities, shop discount, marketing tag, expiry time, quality,
 * UI state flags and the item type, plus the underlying GameItem. The weapon, lockbox and hero
 * skin adapters extend it.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.platform;

namespace Branevia.Ballistic.Presentation.Adapter
{
	public interface IItemAdapter
	{
		string GetId();

		string GetName();

		string GetModel();

		int GetCheapestPrice(InGameCurrency p_currency);

		bool GetAvailability();

		ItemQuality GetItemQuality();

		bool IsUIStateSet(UIState p_state);

		int GetLowestLevelRequirement();

		int GetLevelRequirement(InGameCurrency p_currency);

		int GetSortPriority();

		int GetFeatureScreenSortPriority();

		int GetShopDiscount();

		string GetMarketingTagKey();

		long GetTimeLeftToExpire();

		ItemType GetItemType();

		bool HasValidBuyPrice();

		bool HasValidRentPrice();

		GameItem GetGameItem();
	}
}
