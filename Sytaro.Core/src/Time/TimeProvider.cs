/*
 * Provides an ambient clock: TimeProvider.Current starts as the system-clock provider, can be
 * swapped for another provider such as MockTimeProvider, and returns with ResetToDefault. Current
 * is static, so a swap affects every caller.
 */
using System;

namespace Sytaro.Core.Time
{
    public static class DefaultTimeProvider
    {
        /// <summary>
        /// This is a public writable field, so ResetToDefault restores whatever it holds at that
        /// moment.
        /// </summary>
        public static TimeProvider Instance = new RealTimeProvider();
    }

    class RealTimeProvider : TimeProvider
    {
        public override DateTime UtcNow
        {
            get { return DateTime.UtcNow; }
        }

        public override DateTime Now
        {
            get { return DateTime.Now; }
        }
    }

    public abstract class TimeProvider
    {
        private static TimeProvider current =
            DefaultTimeProvider.Instance;

        public static TimeProvider Current
        {
            get { return current; }
            set
            {
                // Null is rejected, so a swap can never clear the clock.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                current = value;
            }
        }

        public static void ResetToDefault()
        {
            current = DefaultTimeProvider.Instance;
        }

        public abstract DateTime UtcNow { get; }
        public abstract DateTime Now { get; }
    }
}
