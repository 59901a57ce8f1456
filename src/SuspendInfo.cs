/*
 * Suspension state read from a server EsObject by short single-letter keys, each with a fallback
 * when absent, then exposed read-only. Helper methods convert the remaining milliseconds to days
 * and hours.
 */
using Electrotank.Electroserver5.Api;
using UnityEngine;

public class SuspendInfo {
	protected const string ES_STATE_B = "a";
	protected const string ES_COUNT_I = "b";
	protected const string ES_REASON_S = "c";
	protected const string ES_DATE_L = "d";
	protected const string ES_DURATION_I = "e";
	protected const string ES_TIME_LEFT_L = "f";

	protected const float MILLISECONDS_PER_DAY = 86400000f;

	protected bool m_state;
	protected int m_count;
	protected string m_reason;
	protected long m_date;
	protected int m_duration;
	protected long m_timeLeft;

	public SuspendInfo(EsObject p_data) {
		m_state    = p_data.getBoolean(ES_STATE_B, false);
		m_count    = p_data.getInteger(ES_COUNT_I, 0);
		m_reason   = p_data.getString(ES_REASON_S, string.Empty);
		m_date     = p_data.getLong(ES_DATE_L, 0L);
		// An absent duration defaults to -1, unlike the other numbers, which default to 0.
		m_duration = p_data.getInteger(ES_DURATION_I, -1);
		m_timeLeft = p_data.getLong(ES_TIME_LEFT_L, 0L);
	}

	public bool State {
		get {
			return m_state;
		}
	}

	public int Count {
		get {
			return m_count;
		}
	}

	public string Reason {
		get {
			return m_reason;
		}
	}

	public long Date {
		get {
			return m_date;
		}
	}

	public int Duration {
		get {
			return m_duration;
		}
	}

	public long TimeLeft {
		get {
			return m_timeLeft;
		}
	}

	public float GetDaysLeft()
	{
		return m_timeLeft / MILLISECONDS_PER_DAY;
	}

	public int GetHoursLeft()
	{
		// Rounds days×24 to whole hours and floors the result at 1. For example, 600000 ms is
		// about 0.17 h, which rounds to 0 and is reported as 1; 7200000 ms gives 2; a TimeLeft of
		// 0 also reports 1.
		int r = Mathf.RoundToInt(GetDaysLeft() * 24f);
		if (r < 1)
			r = 1;

		return r;
	}
}
