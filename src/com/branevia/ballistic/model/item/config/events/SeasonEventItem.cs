/*
 * Holds the configuration of a seasonal event on top of EventItem: the ids of its grouped items,
 * one daily item id, a list of lockbox item ids, a price model id, a display start and end, two
 * integer colors and a UI template.
 */
namespace com.branevia.ballistic.model.item.config.events
{
	using System.Collections.Generic;

	public class SeasonEventItem : EventItem
	{
		public SeasonEventItem()
		{
		}

		public HashSet<string> EventItemIds { get; set; }

		public string EventDailyItemId { get; set; }

		public List<string> EventLockboxItemIds { get; set; }

		public int PriceModelId { get; set; }

		public long DisplayStartDate { get; set; }

		public long DisplayEndDate { get; set; }

		public int SeasonEventColor { get; set; }

		public int SeasonEventColorSecondary { get; set; }

		public SeasonEventUITemplate UITemplate { get; set; }
	}
}
