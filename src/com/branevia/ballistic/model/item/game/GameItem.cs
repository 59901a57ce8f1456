/*
 * Defines the base shop item that most item types here extend, with pricing, gating, availability,
 * display and sort fields, plus level-requirement and UI-flag queries. Level requirements are
 * stored per currency in a byte-keyed dictionary that only this class can read.
 * GetLevelRequirement looks up one currency, and GetLowestLevelRequirement compares the Platinum
 * and Credits results.
 */
namespace com.branevia.ballistic.model.item.game
{
	using System.Collections.Generic;

	using com.branevia.platform;

	public class GameItem : NonGameItem
	{
		public int PriceModelId;

		public int LevelGateId;

		public bool Available;

		public bool AvailableForSubscribers;

		public string ItemModel;

		public ItemQuality Quality;

		public Branevia.Utils.BigBitMask UIState;

		public int MarketingTagId;

		public int SortPriority;

		public int FeatureScreenSortPriority;

		/// <summary>
		/// Starts as an empty list rather than null, so callers can add item sets without creating
		/// the list first.
		/// </summary>
		public List<com.branevia.ballistic.model.item.game.bundle.ItemSet> ItemSets =
			new List<com.branevia.ballistic.model.item.game.bundle.ItemSet>();

		public GameItem()
		{
		}

		/// <summary>
		/// Keyed by an InGameCurrency value cast to byte; the getter is private, so outside code
		/// reads entries only through GetLevelRequirement.
		/// </summary>
		public Dictionary<byte, int> LevelRequirement { private get; set; }

		public virtual int GetLowestLevelRequirement()
		{
			int levelRequirement = this.GetLevelRequirement(InGameCurrency.Platinum);
			int levelRequirement2 = this.GetLevelRequirement(InGameCurrency.Credits);
			// Takes the smaller requirement. For example, Platinum 5 and Credits 3 gives 3, and
			// with no Credits entry Credits counts as 1, so the result is 1.
			return (levelRequirement < levelRequirement2) ? levelRequirement : levelRequirement2;
		}

		public virtual int GetLevelRequirement(InGameCurrency p_currency)
		{
			byte key = (byte)p_currency;
			if (this.LevelRequirement != null && this.LevelRequirement.ContainsKey(key))
			{
				return this.LevelRequirement[key];
			}

			// With no dictionary, or no entry for this currency, the requirement defaults to level
			// 1.
			return 1;
		}

		public virtual bool IsUIStateSet(UIState p_state)
		{
			// Passes the state's integer value to the BigBitMask's IsSet, so UIState must have
			// been assigned before this is called.
			return this.UIState.IsSet((int)p_state);
		}

		public override string ToString()
		{
			return string.Format(
				"[GameItem: ItemModel={5}, LevelRequirement={0}, PriceModelId={1}, LevelGateId={2}, Available={3}, AvailableForSubscribers={4}, Quality={6}, UIState={7}, MarketingTagId={8}, SortPriority={9}, FeatureScreenSortPriority={10}, base={11}]",
				this.LevelRequirement, 
				this.PriceModelId, 
				this.LevelGateId, 
				this.Available, 
				this.AvailableForSubscribers, 
				this.ItemModel, 
				this.Quality, 
				this.UIState, 
				this.MarketingTagId, 
				this.SortPriority, 
				this.FeatureScreenSortPriority, 
				base.ToString());
		}
	}
}
