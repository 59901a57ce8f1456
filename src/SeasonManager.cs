/*
 * Singleton that answers questions about the current seasonal event: whether one is running, its
 * name, dates, colors, entry cost, item sets, lockboxes and daily reward. The ongoing event list
 * is fetched from ConfigItemContainer whenever it is null or empty, and list entry 0 is treated as
 * the current event once EventActive finds any running entry. Ownership and lockbox counts come
 * from PlayerItemContainer, item details from GameItemContainer. IsEventMatch is a flag set by
 * callers and read back by LastMatchWasEventMatch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Branevia.Ballistic.Business.Item;
using Ballistic.Asset.Utils;

using com.branevia.ballistic.model.item.player.config;
using com.branevia.ballistic.model.item.config.events;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.platform.utils;

/// <summary>
/// Controls the manager of the current season item(s) and relative functions.
/// </summary>
public class SeasonManager : MonoBehaviour
{
	public static SeasonManager Instance;
	
	/// <summary>
	/// Refetched only when null or empty, so an ended event stays listed until RefreshOngoingEvents
	/// is called; EventActive still checks IsEventRunning on each call.
	/// </summary>
	private List<SeasonEventItem> m_ongoingSeasonEvents;

	private bool m_matchWasEvent = false;
	public bool IsEventMatch
	{
		get { return m_matchWasEvent; }
		set { m_matchWasEvent = value; }
	}

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			// A second instance removes only this component, not its GameObject.
			Destroy(this);
		}
	}

	public bool LastMatchWasEventMatch()
	{
		return m_matchWasEvent;
	}

	public void RefreshOngoingEvents()
	{
		m_ongoingSeasonEvents = ConfigItemContainer.Instance.GetOngoingEventItems();
	}

	/// <summary>
	/// Checks if an event is currently active
	/// </summary>
	public bool EventActive()
	{
		if (m_ongoingSeasonEvents == null || m_ongoingSeasonEvents.Count == 0)
		{
			RefreshOngoingEvents();
		}
		for (int i = 0; i < m_ongoingSeasonEvents.Count; i++)
		{
			if (m_ongoingSeasonEvents[i].IsEventRunning())
			{
				return true;
			}
		}
		return false;
	}

	public string GetCurrentEventName()
	{
		if (EventActive())
		{
			// The name comes from list entry 0 whenever any entry is running.
			return m_ongoingSeasonEvents[0].ItemName;
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns a localized string listing the start and end dates of the current event.
	/// </summary>
	public string GetLocalizedEventDuration()
	{
		if (!EventActive())
		{
			return string.Empty;
		}

		SeasonEventItem currentEvent = GetCurrentSeasonEventItem();

		long eventStart = currentEvent.DisplayStartDate;
		long eventEnd = currentEvent.DisplayEndDate;

		// Display dates that are non-positive, or whose end is not after the start, fall back to
		// the first pair in TimeRangeList as start and end; with no ranges the result is empty.
		if (eventStart <= 0 || eventEnd <= 0 || eventEnd <= eventStart)
		{
			if (currentEvent.TimeRangeList.Count <= 0)
			{
				return string.Empty;
			}
			foreach (KeyValuePair<long, long> pair in currentEvent.TimeRangeList)
			{
				eventStart = pair.Key;
				eventEnd = pair.Value;
				break;
			}
		}

		// Both dates are epoch milliseconds converted to local time and printed with the "M"
		// month-day pattern of the current localization culture.
		System.Globalization.CultureInfo cultureInfo = NGUILocalization.instance.GetCurrentCultureInfo();
		return string.Format(
			NGUILocalization.Localize("date_from_to"),
			(ConversionUtil.MSEpochToLocalDateTime(eventStart))
				.ToString("M", cultureInfo),
			(ConversionUtil.MSEpochToLocalDateTime(eventEnd))
				.ToString("M", cultureInfo)
		);
	}

	public SeasonEventItem GetCurrentSeasonEventItem()
	{
		if (EventActive())
		{
			return m_ongoingSeasonEvents[0];
		}
		return null;
	}

	public Color GetCurrentEventColor()
	{
		if (EventActive())
		{
			// The integer color is formatted as uppercase hex without leading zeros, e.g. 16711680
			// gives FF0000 and 255 gives FF, before ColorMapper converts it.
			return Branevia.Ballistic.Presentation.Tools.ColorMapper.Instance.HexToColor(m_ongoingSeasonEvents[0].SeasonEventColor.ToString("X"));
		}
		return Color.white;
	}

	public Color GetCurrentEventColorSecondary()
	{
		if (EventActive())
		{
			return Branevia.Ballistic.Presentation.Tools.ColorMapper.Instance.HexToColor(m_ongoingSeasonEvents[0].SeasonEventColorSecondary.ToString("X"));
		}
		return Color.white;
	}

	public SeasonEventUITemplate GetCurrentSeasonEventUITemplate()
	{
		if (EventActive())
		{
			return GetCurrentSeasonEventItem().UITemplate;
		}

		Debug.LogWarning("[SeasonManager.GetCurrentSeasonEventUITemplate] No event active!");
		return SeasonEventUITemplate.None;
	}
	
	public int GetMatchEventEnterCost()
	{
		// -1 means no current event; otherwise the cheapest EventToken price for the event's price
		// model, truncated to int.
		int cost = -1;
		if (GetCurrentSeasonEventItem() != null)
		{
			cost = (int)GameItemUtils.GetCheapestPurchaseOptionByPriceModelId(GetCurrentSeasonEventItem().PriceModelId, InGameCurrency.EventToken);
		}
		return cost;
	}

	public List<ItemSet> GetEventSets()
	{
		List<ItemSet> sets = new List<ItemSet>();
		SeasonEventItem eventItem = this.GetCurrentSeasonEventItem();
		if (eventItem != null)
		{
			// Ids that resolve to no game item, or to an item that is not an ItemSet, are skipped.
			List<string> itemIds = new List<string>(eventItem.EventItemIds);
			for (int i = 0; i < itemIds.Count; i++)
			{
				GameItem gameItem = GameItemContainer.Instance.GetGameItem(itemIds[i]);
				if (gameItem != null && gameItem is ItemSet)
				{
					sets.Add(gameItem as ItemSet);
				}
			}
		}
		return sets;
	}

	public bool EventHasMultipleLockboxes()
	{
		// Requires an active event: GetCurrentSeasonEventItem returns null otherwise and is
		// dereferenced directly here and in the lockbox helpers below.
		return GetEventLockboxItemIds().Count > 1;
	}

	public string GetEventLockboxItemIdByBracket(int p_bracket)
	{
		List<string> lockboxes = GetCurrentSeasonEventItem().EventLockboxItemIds;
		if (lockboxes == null || lockboxes.Count == 0)
		{
			return string.Empty;
		}
		// Brackets past the end fall back to the first lockbox, e.g. bracket 3 with two lockboxes
		// returns index 0.
		if (lockboxes.Count > p_bracket)
		{
			return lockboxes[p_bracket];
		}
		return lockboxes[0];
	}

	public List<string> GetEventLockboxItemIds()
	{
		return GetCurrentSeasonEventItem().EventLockboxItemIds;
	}

	public int GetNumberOfLockboxesOpened()
	{
		// Reads the open count from the player's first config item for this event; with none the
		// count is zero.
		List<PlayerSeasonEventConfigItem> playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerSeasonEventConfigItem>(GetCurrentSeasonEventItem().ItemId);
		if (playerItems != null && playerItems.Count > 0)
		{
			return playerItems[0].EventLockboxOpenCount;
		}
		return 0;
	}

	/// <summary>
	/// True only when every item in every event set resolves and the player owns its first player
	/// item; ids that resolve to no game item are skipped rather than failing the check.
	/// </summary>
	public bool HasAllCurrentEventItems()
	{
		List<ItemSet> sets = GetEventSets();
		if (sets == null || sets.Count == 0)
		{
			Debug.LogError("SeasonManager::HasAllCurrentEventItems Current event has no itemSets. Returning false.");
			return false;
		}
		for (int i = 0; i < sets.Count; i++)
		{
			if (sets[i].ItemBundle == null || sets[i].ItemBundle.Count <= 0)
			{
				Debug.LogWarning(string.Format("SeasonManager::HasAllCurrentEventItems ItemSet {0} has an empty list of items. Returning false.", sets[i].ItemName));
				return false;
			}
			List<string> items = new List<string>(sets[i].ItemBundle);

			for (int j = 0; j < items.Count; j++)
			{
				GameItem gItem = GameItemContainer.Instance.GetGameItem(items[j]);

				if(gItem == null)
				{
					Debug.LogWarning(string.Format("SeasonManager::HasAllCurrentEventItems ItemSet {0} has a non-GameItem listed: {1}.", sets[i].ItemName, items[j]));
					continue;
				}

				List<PlayerItem> playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerItem>(gItem.ItemId);
				
				if (playerItems == null || playerItems.Count <= 0)
				{
					return false;
				}
				if (!PlayerItemUtils.IsItemOwned(playerItems[0]))
				{
					return false;
				}
			}
		}
		return true;
	}

	public int GetDailyTickets()
	{
		// -1 when the daily item is missing or not a CreditPrize; like the lockbox helpers, this
		// needs an active event.
		int ticketValue = -1;
		SeasonEventItem eventItem = GetCurrentSeasonEventItem();
		GameItem gItem = GameItemContainer.Instance.GetGameItem(eventItem.EventDailyItemId);

		if (gItem != null && gItem is CreditPrize)
		{
			ticketValue = ((CreditPrize)gItem).CreditAmmount;
		}
		return ticketValue;
	}
}
