/*
 * Static helpers that copy an untyped Array into a typed List and turn millisecond Unix timestamps
 * into DateTime values.
 */
using System;
using System.Collections.Generic;

namespace com.branevia.platform.utils
{
	public class ConversionUtil
	{
		public ConversionUtil ()
		{

		}

		private static DateTime BaseEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Null input gives an empty list; an element that can't be cast to T makes the cast throw.
		/// </summary>
		public static List<T> CreateListFromArray<T>( Array p_array )
		{
			List<T> toReturn = new List<T>();
			if( p_array != null )
			{
				for( int i = 0; i < p_array.Length; i++ )
				{
					toReturn.Add( (T)p_array.GetValue( i ) );
				}
			}
			return toReturn;
		}

		public static DateTime MSEpochToUTCDateTime(long p_time)
		{
			// E.g. 1000 gives one second past the epoch, in UTC.
			return BaseEpoch.AddMilliseconds( p_time );
		}

		public static DateTime MSEpochToLocalDateTime(long p_time)
		{
			return MSEpochToUTCDateTime( p_time ).ToLocalTime();
		}

		public static List<DateTime> MSEpochToUTCDateTimeList( long[] p_array )
		{
			List<DateTime> toReturn = new List<DateTime>();
			// p_array must not be null; it is read without a check.
			for( int i = 0; i < p_array.Length; i++ )
			{
				toReturn.Add( MSEpochToUTCDateTime( p_array[ i ] ) );
			}
			return toReturn;
		}
	}
}
