using System;
using System.Collections.Generic;
using System.Linq;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.Support
{
    /// <summary>
    /// Helper class for rounding time intervals to 15-minute buckets for database consistency
    /// while maintaining 1-minute granularity in the UI
    /// </summary>
    public static class TimeIntervalRounding
    {
        /// <summary>
        /// Rounds minutes to the nearest multiple of the given interval, clamped to a day
        /// </summary>
        /// <param name="minutes">Minutes to round</param>
        /// <param name="interval">Rounding interval</param>
        /// <returns>Rounded minutes</returns>
        public static int RoundToNearest(int minutes, int interval)
        {
            // A non-positive interval returns minutes unchanged and unclamped, which also avoids
            // dividing by zero.
            if (interval <= 0) return minutes;
            
            // Math.Round breaks ties to even: 45 with interval 30 gives 1.5, then 2, then 60, but
            // 15 with interval 30 gives 0.5, then 0.
            int rounded = (int)Math.Round((double)minutes / interval) * interval;
            // Clamped to the minutes in one day, 0 to 1440.
            return Math.Max(0, Math.Min(1440, rounded)); // Clamp to valid range
        }

        /// <summary>
        /// Determines if any time interval has sub-15-minute precision
        /// </summary>
        /// <param name="intervals">Collection of time intervals to check</param>
        /// <returns>True if any interval has sub-15-minute precision</returns>
        public static bool ShouldUseOneMinuteGranularity(IEnumerable<TimeInterval> intervals)
        {
            // Null is treated the same as an empty collection.
            if (intervals == null) return false;
            
            // Exempt entries are skipped, and both start and end must fall on quarter hours. For
            // example, start 480 with duration 20 ends at 500, and 500 % 15 = 5, so the result is
            // true.
            foreach (var interval in intervals)
            {
                // Skip Never (0,0) and Always (0,1440) as they are exempt from rounding
                if (interval.Duration == 0 || interval.Duration == 1440) continue;
                
                // Check if start or end times are not multiples of 15
                if (interval.StartTimeMinutes % 15 != 0 || 
                    (interval.StartTimeMinutes + interval.Duration) % 15 != 0)
                {
                    return true; // This interval uses 1-minute precision
                }
            }
            // Also reached for an empty collection or one holding only exempt intervals.
            return false;
        }
    }
}
