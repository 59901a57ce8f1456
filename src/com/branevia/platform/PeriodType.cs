/*
 * Fixed set of period values, each with a byte id and a length in days, where -1 means no fixed
 * length; findId turns a stored id back into its shared instance.
 */
namespace com.branevia.platform
{
	using System;
	using System.Collections.Generic;

	public class PeriodType
	{

		public static readonly PeriodType NONE = new PeriodType(0, -1);
		public static readonly PeriodType ONE_DAY = new PeriodType(1, 1);
		public static readonly PeriodType THREE_DAYS = new PeriodType(2, 3);
		public static readonly PeriodType SEVEN_DAYS = new PeriodType(3, 7);
		public static readonly PeriodType THIRDY_DAYS = new PeriodType(5, 30);
		public static readonly PeriodType PERMANENT = new PeriodType(4, -1);

		private byte m_id;
		private int m_durationDays;

		private static Dictionary<byte, PeriodType> instances;

		private PeriodType(byte p_id, int p_durationDays)
		{
			m_id = p_id;
			m_durationDays = p_durationDays;

			// Created here rather than in a field initializer, which would run after the six
			// fields above and wipe the instances they registered.
			if (instances == null)
			{
				instances = new Dictionary<byte, PeriodType>();
			}
			instances[this.Id] = this;
		}

		public int DurationDays
		{
			get
			{
				return this.m_durationDays;
			}
		}

		public byte Id
		{
			get
			{
				return this.m_id;
			}
		}

		public static PeriodType findId(byte p_id)
		{
			if (instances.ContainsKey(p_id))
			{
				return instances[p_id];
			}

			// An id with no instance, such as 6, throws instead of returning null.
			throw new ArgumentException("Invalid argument");
		}

		public static List<PeriodType> GetValues()
		{
			return new List<PeriodType>(instances.Values);
		}
	}
}
