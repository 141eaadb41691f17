using System;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A time of day given as minute and hour, usable wherever a TimeSpan time of day is expected.
    /// </summary>
    public struct RxTime
    {
        public RxTime(int minute, int hour)
        {
            Minute = minute;
            Hour = hour;
        }

        public int Minute { get; }

        public int Hour { get; }

        public static implicit operator TimeSpan(RxTime time) => new TimeSpan(time.Hour, time.Minute, 0);
    }
}
