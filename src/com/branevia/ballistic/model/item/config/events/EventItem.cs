/*
 * Event item whose activity is defined by a set of start and end time pairs, checked against the
 * server clock.
 */
using System;
using System.Collections.Generic;

using com.branevia.platform.utils;

namespace com.branevia.ballistic.model.item.config.events {
	
	public class EventItem : ConfigItem {
		
		public EventItem() {
		}

		public HashSet<KeyValuePair<long, long>> TimeRangeList {
			get;
			set;
		}

		/// <summary>
		/// Returns true when the converted server time falls in any range, with both ends
		/// inclusive. With a range of (1000, 5000), a server time of 5000 counts as running.
		/// TimeRangeList must be set before calling, because a null set makes the List constructor
		/// throw.
		/// </summary>
		public bool IsEventRunning() {
			DateTime now = ConversionUtil.MSEpochToLocalDateTime(NetworkManager.networkManager.clock.ServerTime);
			bool result = false;
			List<KeyValuePair<long, long>> rangeList = new List<KeyValuePair<long, long>>(TimeRangeList);
			foreach(KeyValuePair<long, long> range in rangeList) {
				DateTime startRangeDate = ConversionUtil.MSEpochToLocalDateTime(range.Key);
				DateTime endRangeDate = ConversionUtil.MSEpochToLocalDateTime(range.Value);
				
				if(now >= startRangeDate && now <= endRangeDate) {
					result = true;
					break;
				}
			}

			return result;
		}
		
	}

}
