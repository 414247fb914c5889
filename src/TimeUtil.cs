using System;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Unix timestamps (seconds) and day arithmetic. Days are local calendar days.
    /// </summary>
    public static class TimeUtil
    {
        /// <summary>Server time as SyncTime keeps it; device time until it has synced.</summary>
        public static int GetCurrentServerUnixTimeStamp()
        {
            return MonoSingleton<SyncTime>.Instance.GetServerTimestamp();
        }

        public static int GetCurrentUnixTimeStamp()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>Seconds as minutes and seconds, e.g. 75 gives "01:15" and 3600 gives "60:00".</summary>
        public static string TimeFormatInMinSec(int seconds)
        {
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }

        public static bool IsSameDay(long timestamp1, long timestamp2)
        {
            return ToLocalDate(timestamp1) == ToLocalDate(timestamp2);
        }

        /// <summary>True when timestamp falls on a later day than other.</summary>
        public static bool IsLater(long timestamp, long other)
        {
            return ToLocalDate(timestamp) > ToLocalDate(other);
        }

        /// <summary>Calendar days from since to now, e.g. 23:59 to 00:01 the next day is 1.</summary>
        public static int CalculateDays(DateTime now, DateTime since)
        {
            return (now.Date - since.Date).Days;
        }

        private static DateTime ToLocalDate(long timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime.Date;
        }
    }
}
