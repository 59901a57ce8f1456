/*
 * Describes a scheduled event: its kind, a numeric identifier and a list of per-region time
 * windows, each with a region string and start and end stamps. Both types take every value in the
 * constructor and expose read-only getters, but the window list is handed out by reference and
 * stays mutable.
 */
using System.Collections.Generic;

namespace com.branevia.ballistic.model.settings.eventInfo
{
	public class EventInfo
	{
		private EventInfoType								eventTypeInfo;
		private int									uniqueIdentifier;
		private List<TimeRangeEntry>		timeRangeList;

		public EventInfo(EventInfoType eventTypeInfo, int uniqueIdentifier, List<TimeRangeEntry> timeRangeList)
		{
			this.eventTypeInfo = eventTypeInfo;
			this.uniqueIdentifier = uniqueIdentifier;
			this.timeRangeList = timeRangeList;
		}

		public EventInfoType EventTypeInfo 
		{ 
			get
			{
				return eventTypeInfo; 
			}
		}

		public int UniqueIdentifier 
		{
			get
			{
				return uniqueIdentifier;
			}
		}

		public List<TimeRangeEntry> TimeRangeList
		{
			get
			{
				return timeRangeList;
			}
		}
	}

	/// <summary>
	/// Start and end are stored as given; nothing here checks their order.
	/// </summary>
	public class TimeRangeEntry
	{
		private string	serverRegion;
		private long	startTime;
		private long	endTime;

		public TimeRangeEntry(string serverRegion, long startTime, long endTime)
		{
			this.serverRegion	= serverRegion;
			this.startTime		= startTime;
			this.endTime		= endTime;
		}

		public string ServerRegion
		{
			get
			{
				return serverRegion;
			}
		}

		public long StartTime
		{
			get
			{
				return startTime;
			}
		}

		public long EndTime
		{
			get
			{
				return endTime;
			}
		}
	}
}
