/*
 * Routes log messages of four severities to an optional caller-supplied delegate and does nothing
 * when none is set. Every level method funnels into one writer that drops empty messages and
 * swallows any exception the delegate throws. The throttled variants check a lock-guarded table of
 * per-key timestamps, so a message repeated under the same key is emitted at most once per
 * interval, which defaults to thirty seconds.
 */
using System;
using System.Collections.Generic;

namespace TelnoRo
{
    /// <summary>
    /// Logging hook for the USB API. Messages are forwarded to <see cref="Sink"/> when set.
    /// </summary>
    public static class UsbApiLog
    {
        public enum Level
        {
            Debug = 0,
            Info = 1,
            Warn = 2,
            Error = 3
        }

        private static readonly object ThrottleSync = new object();
        /// <summary>
        /// Maps each throttle key to the UTC time of its last emitted message; entries are only
        /// added or overwritten.
        /// </summary>
        private static readonly Dictionary<string, DateTime> LastLoggedByKey = new Dictionary<string, DateTime>();
        private static readonly TimeSpan DefaultThrottleInterval = TimeSpan.FromSeconds(30);

        public static Action<Level, string, Exception> Sink { get; set; }

        public static void Debug(string message)
        {
            Write(Level.Debug, message, null);
        }

        public static void Info(string message)
        {
            Write(Level.Info, message, null);
        }

        public static void Warn(string message)
        {
            Write(Level.Warn, message, null);
        }

        public static void Error(string message, Exception exception = null)
        {
            Write(Level.Error, message, exception);
        }

        public static void WarnThrottled(string key, string message, TimeSpan? minInterval = null)
        {
            if (!ShouldLog(key, minInterval ?? DefaultThrottleInterval))
            {
                return;
            }

            Warn(message);
        }

        public static void InfoThrottled(string key, string message, TimeSpan? minInterval = null)
        {
            if (!ShouldLog(key, minInterval ?? DefaultThrottleInterval))
            {
                return;
            }

            Info(message);
        }

        /// <summary>
        /// Returns true and records the current time only when the key is new or its last pass is
        /// at least minInterval old. For example, with 30 s, a pass at 0 s means calls at 10 s and
        /// 29 s are dropped, and a call at 30 s passes and restarts the clock. Suppressed calls
        /// leave the timestamp unchanged.
        /// </summary>
        private static bool ShouldLog(string key, TimeSpan minInterval)
        {
            DateTime now = DateTime.UtcNow;
            lock (ThrottleSync)
            {
                if (LastLoggedByKey.TryGetValue(key, out var last) && now - last < minInterval)
                {
                    return false;
                }

                LastLoggedByKey[key] = now;
                return true;
            }
        }

        private static void Write(Level level, string message, Exception exception)
        {
            // Reads the property once into a local, so if another thread sets Sink to null after
            // the check, the call still uses the captured delegate.
            var sink = Sink;
            if (sink == null || string.IsNullOrEmpty(message))
            {
                return;
            }

            try
            {
                sink(level, message, exception);
            }
            catch
            {
                // A failing sink must not break the caller.
            }
        }
    }
}
