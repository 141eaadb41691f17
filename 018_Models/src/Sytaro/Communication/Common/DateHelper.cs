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
    }
}
