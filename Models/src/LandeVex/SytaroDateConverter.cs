using System;

namespace LandeVex
{
    /// <summary>
    /// The 8-byte date-time of the card and lock files: year (2 bytes, little-endian), month, day,
    /// hour, minute, second, then a zero filler byte, all in UTC. Unix seconds 0 give
    /// B2 07 01 01 00 00 00 00.
    /// </summary>
    public class SytaroDateConverter
    {
        public const int LENGTH = 8;

        private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static byte[] UnixToDateTime(uint unixDateTime)
        {
            DateTime dateTime = EPOCH.AddSeconds(unixDateTime);

            return new byte[]
            {
                (byte)(dateTime.Year & 0xFF),
                (byte)(dateTime.Year >> 8),
                (byte)dateTime.Month,
                (byte)dateTime.Day,
                (byte)dateTime.Hour,
                (byte)dateTime.Minute,
                (byte)dateTime.Second,
                0
            };
        }

        /// <summary>
        /// Bytes that hold no valid date, such as an unwritten all-zero slot, or a date before
        /// 1970, give 0.
        /// </summary>
        public static uint DateTimeToUnix(byte[] dateTimeBytes)
        {
            int year = dateTimeBytes[0] | (dateTimeBytes[1] << 8);
            int month = dateTimeBytes[2];
            int day = dateTimeBytes[3];

            if (year < 1970 || month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month)
                || dateTimeBytes[4] > 23 || dateTimeBytes[5] > 59 || dateTimeBytes[6] > 59)
            {
                return 0;
            }

            DateTime dateTime = new DateTime(year, month, day, dateTimeBytes[4], dateTimeBytes[5], dateTimeBytes[6], DateTimeKind.Utc);

            return (uint)(dateTime - EPOCH).TotalSeconds;
        }
    }
}
