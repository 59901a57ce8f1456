/*
 * Turns a span of milliseconds into one count and unit (days, hours, minutes or seconds) and into
 * localized text built from them. Each entry point picks the largest unit whose rounded count is
 * positive, trying days, then hours, then minutes, then seconds. GetNumberAndTime returns the
 * count itself, while GetCorrectTimeLeft and GetCorrectTime pass it to DaysLeftString or
 * DaysString for the wording. Negative spans map to TimeType.None or to the localized "inactive"
 * text.
 */
using UnityEngine;

public static class DateTimeLeftUtil
{
    /// <summary>
    /// All unit constants are in milliseconds: 1,000 per second, 60,000 per minute, 3,600,000 per
    /// hour and 86,400,000 per day.
    /// </summary>
    private const long SECONDS = 1000;
    private const long MINUTES = 60 * SECONDS;
    private const long HOURS = 60 * MINUTES;
    private const long DAYS = 24 * HOURS;

    public enum TimeType
    {
        None,
        Days,
        Hours,
        Minutes,
        Seconds,
        Milliseconds
    }

    /// <summary>
    /// Converts a count in the given unit to milliseconds. None and Milliseconds return the input
    /// unchanged, and the long multiplication has no overflow check.
    /// </summary>
    public static long ToMilliseconds(long p_time, TimeType p_unit)
    {
        switch (p_unit)
        {
            case TimeType.Milliseconds: return p_time;
            case TimeType.Seconds: return p_time * SECONDS;
            case TimeType.Minutes: return p_time * MINUTES;
            case TimeType.Hours: return p_time * HOURS;
            case TimeType.Days: return p_time * DAYS;
            default: return p_time;
        }
    }

    /// <summary>
    /// Gives the same count as GetNumberAndTime and discards the unit.
    /// </summary>
    public static int GetNumberOnly(long p_startDate, long p_finalDate)
    {
        TimeType type = TimeType.None;
        return GetNumberAndTime(p_startDate, p_finalDate, out type);
    }

    public static int GetNumberAndTime(long p_startDate, long p_finalDate, out TimeType p_time)
    {
        // Despite its name, this is the span in milliseconds between the two timestamps.
        long daysLeft = p_finalDate - p_startDate;
        if (daysLeft < 0)
        {
            p_time = TimeType.None;
            return 0;
        }

        // Subtracting 11 hours before rounding works out to flooring the day count after adding
        // one hour. For example, 30 h gives round(19/24 = 0.79) = 1 day, while 20 h gives
        // round(9/24 = 0.38) = 0 and falls through to 20 hours.
        int correctDaysPeriod = Mathf.RoundToInt((daysLeft - ToMilliseconds(11, TimeType.Hours)) / (float)ToMilliseconds(1, TimeType.Days));
        p_time = TimeType.Days;
        if (correctDaysPeriod <= 0)
        {
            p_time = TimeType.Hours;
            correctDaysPeriod = Mathf.RoundToInt((float)daysLeft / (float)ToMilliseconds(1, TimeType.Hours));
            if (correctDaysPeriod <= 0)
            {
                p_time = TimeType.Minutes;
                correctDaysPeriod = Mathf.RoundToInt((float)daysLeft / (float)ToMilliseconds(1, TimeType.Minutes));
                if (correctDaysPeriod <= 0)
                {
                    p_time = TimeType.Seconds;
                    // Seconds are truncated, not rounded, so a span under 1,000 ms returns 0 with
                    // the unit Seconds.
                    correctDaysPeriod = (int)(daysLeft / ToMilliseconds(1, TimeType.Seconds));
                }
            }
        }
        return correctDaysPeriod;
    }

    public static string GetCorrectTimeLeft(long p_timeLeft)
    {
        TimeType type = TimeType.None;
        return GetCorrectTimeLeft(p_timeLeft, out type);
    }

    public static string GetCorrectTimeLeft(long p_timeLeft, out TimeType p_timetype)
    {
        // A negative span shows "inactive" instead of a count.
        if (p_timeLeft < 0)
        {
            p_timetype = TimeType.None;
            return NGUILocalization.Localize("inactive");
        }

        TimeType timetype;

        // Uses the same cascade and 11-hour shift as GetNumberAndTime, so both give the same count
        // and unit for a given span.
        int correctDaysPeriod = Mathf.RoundToInt((float)(p_timeLeft - ToMilliseconds(11, TimeType.Hours)) / (float)ToMilliseconds(1, TimeType.Days));
        if (correctDaysPeriod > 0)
        {
            timetype = TimeType.Days;
        }
        else
        {
            correctDaysPeriod = Mathf.RoundToInt((float)p_timeLeft / (float)ToMilliseconds(1, TimeType.Hours));
            if (correctDaysPeriod > 0) timetype = TimeType.Hours;
            else
            {
                correctDaysPeriod = Mathf.RoundToInt((float)p_timeLeft / (float)ToMilliseconds(1, TimeType.Minutes));
                if (correctDaysPeriod > 0) timetype = TimeType.Minutes;
                else
                {
                    correctDaysPeriod = (int)(p_timeLeft / ToMilliseconds(1, TimeType.Seconds));
                    timetype = TimeType.Seconds;
                }
            }
        }
        p_timetype = timetype;
        return DaysLeftString(timetype, correctDaysPeriod);
    }

    public static string GetCorrectTimeLeft(long p_startDate, long p_finalDate, out TimeType p_timetype)
    {
        long daysLeft = p_finalDate - p_startDate;
        return GetCorrectTimeLeft(daysLeft, out p_timetype);
    }

    public static string GetCorrectTime(long p_startDate, long p_finalDate)
    {
        long daysLeft = p_finalDate - p_startDate;
        if (daysLeft < 0)
        {
            // A negative span becomes a zero count, which DaysString renders as "inactive".
            return DaysString(TimeType.Seconds, 0);
        }

        TimeType timetype;

        int correctDaysPeriod = Mathf.RoundToInt((daysLeft - ToMilliseconds(11, TimeType.Hours)) / (float)ToMilliseconds(1, TimeType.Days));
        if (correctDaysPeriod > 0)
        {
            timetype = TimeType.Days;
        }
        else
        {
            correctDaysPeriod = Mathf.RoundToInt((float)daysLeft / (float)ToMilliseconds(1, TimeType.Hours));
            if (correctDaysPeriod > 0) timetype = TimeType.Hours;
            else
            {
                correctDaysPeriod = Mathf.RoundToInt((float)daysLeft / (float)ToMilliseconds(1, TimeType.Minutes));
                if (correctDaysPeriod > 0) timetype = TimeType.Minutes;
                else
                {
                    correctDaysPeriod = (int)(daysLeft / ToMilliseconds(1, TimeType.Seconds));
                    timetype = TimeType.Seconds;
                }
            }
        }
        return DaysString(timetype, correctDaysPeriod);
    }

    /// <summary>
    /// Chooses the singular key for a count of exactly 1 and the plural key otherwise, including 0.
    /// The localized text then serves as a format string, with the count as argument 0.
    /// Milliseconds matches no case, so it formats an empty string.
    /// </summary>
    public static string DaysLeftString(TimeType p_timetype, int p_daysLeft)
    {
        if (p_timetype == TimeType.None)
        {
            return NGUILocalization.Localize("inactive");
        }

        // Negative counts are shown as 0 rather than as "inactive".
        if (p_daysLeft < 0) p_daysLeft = 0;

        string result = string.Empty;
        if (p_daysLeft == 1)
        {
            switch (p_timetype)
            {
                case TimeType.Days: result = NGUILocalization.Localize("x_day_left"); break;
                case TimeType.Hours: result = NGUILocalization.Localize("x_hour_left"); break;
                case TimeType.Minutes: result = NGUILocalization.Localize("x_minute_left"); break;
                case TimeType.Seconds: result = NGUILocalization.Localize("x_second_left"); break;
            }
        }
        else
        {
            switch (p_timetype)
            {
                case TimeType.Days: result = NGUILocalization.Localize("x_days_left"); break;
                case TimeType.Hours: result = NGUILocalization.Localize("x_hours_left"); break;
                case TimeType.Minutes: result = NGUILocalization.Localize("x_minutes_left"); break;
                case TimeType.Seconds: result = NGUILocalization.Localize("x_seconds_left"); break;
            }
        }

        result = string.Format(result, p_daysLeft.ToString());
        return result;
    }

    public static string DaysString(TimeType p_timetype, int p_daysLeft)
    {
        // Unlike DaysLeftString, counts below 1 read "inactive" instead of showing zero.
        if (p_daysLeft < 1 || p_timetype == TimeType.None)
        {
            return NGUILocalization.Localize("inactive");
        }

        string result = string.Empty;
        if (p_daysLeft == 1)
        {
            switch (p_timetype)
            {
                case TimeType.Days: result = NGUILocalization.Localize("x_day"); break;
                case TimeType.Hours: result = NGUILocalization.Localize("x_hour"); break;
                case TimeType.Minutes: result = NGUILocalization.Localize("x_minute"); break;
                case TimeType.Seconds: result = NGUILocalization.Localize("x_second"); break;
            }
        }
        else
        {
            switch (p_timetype)
            {
                case TimeType.Days: result = NGUILocalization.Localize("x_days"); break;
                case TimeType.Hours: result = NGUILocalization.Localize("x_hours"); break;
                case TimeType.Minutes: result = NGUILocalization.Localize("x_minutes"); break;
                case TimeType.Seconds: result = NGUILocalization.Localize("x_seconds"); break;
            }
        }

        result = string.Format(result, p_daysLeft.ToString());
        return result;
    }
}
