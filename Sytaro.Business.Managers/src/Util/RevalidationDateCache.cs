using System;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Managers.Util
{
    /// <summary>
    /// Cache for revalidation dates to prevent race conditions when multiple credential writes
    /// occur within the same revalidation period. This ensures that all credentials get the same
    /// revalidation date even if written at slightly different times.
    /// </summary>
    public static class RevalidationDateCache
    {
        /// <summary>
        /// One shared date for the whole process. Every caller in the same period and mode gets the
        /// identical value until it expires.
        /// </summary>
        private static readonly object _lockObject = new object();
        /// <summary>
        /// The 30-second limit forces a recalculation even within a period. It is measured on local
        /// time, because DateTime.Now is used throughout.
        /// </summary>
        private static readonly TimeSpan _cacheValidityPeriod = TimeSpan.FromSeconds(30); // Cache valid for 30 seconds
        private static DateTime? _cachedRevalidationDate;
        private static DateTime _cacheCalculatedAt;
        private static RevalidationMode _cachedMode;
        private static double _cachedValidationPeriod;

        /// <summary>
        /// Gets a consistent revalidation date for the current period.
        /// If a date was calculated within the validity period and is for the same mode,
        /// it will return the same date to ensure consistency.
        /// </summary>
        public static DateTime GetCachedRevalidationDate(User user, RevalidationMode mode)
        {
            lock (_lockObject)
            {
                // The time is taken inside the lock, so the period check and the calculation use
                // the same instant.
                var now = DateTime.Now;

                // Check if we have a valid cached date
                bool shouldRecalculate = !_cachedRevalidationDate.HasValue ||
                                       _cachedMode != mode ||
                                       _cachedValidationPeriod != user.ValidationPeriod.ComputedValue ||
                                       now - _cacheCalculatedAt > _cacheValidityPeriod ||
                                       ShouldRecalculateForNewPeriod(now, _cacheCalculatedAt, mode);

                if (shouldRecalculate)
                {
                    // Calculate new revalidation date
                    _cachedRevalidationDate = CalculateRevalidationDate(user, mode, now);
                    // The time and mode are stored together with the date. A call in a different
                    // mode recalculates and replaces the cache for every mode.
                    _cacheCalculatedAt = now;
                    _cachedMode = mode;
                    _cachedValidationPeriod = user.ValidationPeriod.ComputedValue;

                    // Debug log for tracking cache updates
                    System.Diagnostics.Debug.WriteLine($"RevalidationDateCache: Updated cache for {mode} mode. " +
                                                     $"New date: {_cachedRevalidationDate:yyyy-MM-dd HH:mm:ss}, " +
                                                     $"calculated at: {_cacheCalculatedAt:HH:mm:ss.fff}");
                }

                // The value is always set at this point, because any missing value forces a
                // recalculation just above.
                return _cachedRevalidationDate.Value;
            }
        }

        /// <summary>
        /// Determines if we should recalculate because we've crossed into a new revalidation period
        /// </summary>
        private static bool ShouldRecalculateForNewPeriod(DateTime now, DateTime cacheTime, RevalidationMode mode)
        {
            switch (mode)
            {
                // The slot is minute/10 within the hour. For example, 14:37 falls in slot 30 and
                // 14:41 in slot 40, so the cache is rebuilt. The day is not compared, so the same
                // hour and slot on another day are treated as one period; the 30-second limit
                // covers that case.
                case RevalidationMode.AcceleratedTesting:
                    // For 10-minute periods: check if we're in a different 10-minute boundary
                    var currentPeriod = (now.Minute / 10) * 10;
                    var cachedPeriod = (cacheTime.Minute / 10) * 10;
                    return now.Hour != cacheTime.Hour || currentPeriod != cachedPeriod;

                case RevalidationMode.Hourly:
                    // For hourly periods: check if we're in a different hour
                    return now.Hour != cacheTime.Hour || now.Day != cacheTime.Day;

                case RevalidationMode.Daily:
                default:
                    // For daily periods: check if we're on a different day
                    return now.Day != cacheTime.Day || now.Month != cacheTime.Month || now.Year != cacheTime.Year;
            }
        }

        /// <summary>
        /// Forces cache invalidation. Should be called when mode changes or for testing.
        /// </summary>
        public static void InvalidateCache()
        {
            lock (_lockObject)
            {
                _cachedRevalidationDate = null;
                System.Diagnostics.Debug.WriteLine("RevalidationDateCache: Cache invalidated");
            }
        }

        /// <summary>
        /// Calculates revalidation date based on the given mode and reference time
        /// </summary>
        private static DateTime CalculateRevalidationDate(User user, RevalidationMode mode, DateTime referenceTime)
        {
            switch (mode)
            {
                case RevalidationMode.AcceleratedTesting:
                    var minuteValue = referenceTime.Minute;
                    // The date is the end of the current ten-minute slot: 14:37 gives 14:49:59. It
                    // is tagged as UTC although it is built from local clock parts, and no
                    // validation period is added.
                    var updateLocalCredential = (minuteValue / 10) * 10; // Round down to 10-minute interval
                    return new DateTime(referenceTime.Year, referenceTime.Month, referenceTime.Day,
                                      referenceTime.Hour, updateLocalCredential + 9, 59, 0, DateTimeKind.Utc);

                case RevalidationMode.Hourly:
                    var dateToSet = new DateTime(referenceTime.Year, referenceTime.Month, referenceTime.Day,
                                               referenceTime.Hour, 59, 59, 0, DateTimeKind.Local);
                    // The end of the current local hour plus the user's ComputedValue in days. For
                    // example, 14:20 with 2 gives 16:59:59 two days later.
                    return dateToSet.AddDays(user.ValidationPeriod.ComputedValue);

                case RevalidationMode.Daily:
                default:
                    // The end of the local day plus ComputedValue days. For example, 14:20 on the
                    // 5th with 1 gives 23:59:59 on the 6th.
                    return new DateTime(referenceTime.Year, referenceTime.Month, referenceTime.Day,
                                      23, 59, 59, 0, DateTimeKind.Local).AddDays(user.ValidationPeriod.ComputedValue);
            }
        }
    }
}
