using System;

namespace Sytaro.Communication.Common
{
    /// <summary>
    /// Unix-time conversions for the wire formats.
    /// </summary>
    public static class DateHelper
    {
        public static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since the Unix epoch. A local time is converted to UTC first; a time of
        /// unspecified kind is taken as UTC.
        /// </summary>
        public static ulong GetMillisFromEpochUlong(DateTime dateTime)
        {
            var utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
            return (ulong)(utc - EPOCH).TotalMilliseconds;
        }

        public static DateTime GetDateTimeFromMillis(ulong millis)
        {
            return EPOCH.AddMilliseconds(millis);
        }

        /// <summary>
        /// Whole seconds since the Unix epoch, as the 32-bit field the cards and locks hold; a local
        /// time is converted to UTC first. Times before the epoch give 0 and times after
        /// 2106-02-07 06:28:15 UTC give uint.MaxValue.
        /// </summary>
        public static uint GetSecondsFromEpochUint32(DateTime dateTime)
        {
            var utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
            var seconds = Math.Floor((utc - EPOCH).TotalSeconds);
            return (uint)Math.Max(0, Math.Min(uint.MaxValue, seconds));
        }

        public static DateTime GetDateTimeFromSeconds(uint seconds)
        {
            return EPOCH.AddSeconds(seconds);
        }
    }
}
