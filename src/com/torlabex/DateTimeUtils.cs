/*
 * Converts between Unix-epoch offsets and DateTime values, measuring from midnight on 1 January
 * 1970 with no time-zone conversion.
 */
using System;

namespace com.torlabex
{
    public static class DateTimeUtils
    {
        public static DateTime EpochSecondsToDateTime(this int p_seconds)
        {
            return new DateTime(1970, 1, 1).Add(new TimeSpan(0, 0, p_seconds));
        }

        public static DateTime EpochMilliSecondsToDateTime(this int p_Milliseconds)
        {
            // An int of milliseconds reaches only about 24.8 days past the epoch, while the int of
            // seconds above reaches about 68 years.
            return new DateTime(1970, 1, 1).Add(new TimeSpan(0, 0, 0, 0, p_Milliseconds));
        }

        public static long EpochDateTimeToMilliseconds(this DateTime currentTime)
        {
            // The long cast drops any fraction of a millisecond, rounding toward zero.
            return (long)(currentTime.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;
        }
    }
}
