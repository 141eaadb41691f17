/*
 * Emits a counter at each given time of day, every day. Each subscription cycle reads the current
 * clock, picks the next matching time, waits on a one-shot timer, then Repeat resubscribes so the
 * next time is recomputed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Sytaro.Core.Time;

namespace Sytaro.Business.Managers.Util
{
    public static class Observable2
    {
        public static IObservable<long> Daily(params TimeSpan[] times)
        {
            return Daily(Scheduler.Default, times);
        }

        public static IObservable<long> Daily(IScheduler scheduler, params TimeSpan[] times)
        {
            // With no times there is nothing to schedule, so the sequence never emits.
            if (times.Length == 0) return Observable.Never<long>();

            // Copy the times because someone might modify them after this method returns, resulting in undocumented behavior.
            var sortedTimes = times.ToList();
            sortedTimes.Sort();

            return Observable.Repeat(Observable.Defer(() =>
            {
                var now = (DateTimeOffset)DefaultTimeProvider.Instance.Now;

                // When no time is later today, the default TimeSpan.Zero is returned. For example,
                // with 08:00 and 20:00 at 21:00, the next firing is tomorrow at 08:00.
                var nextStartTimeSpan = sortedTimes.FirstOrDefault(time => now.TimeOfDay < time);

                var nextStartTime = nextStartTimeSpan > TimeSpan.Zero 
                    ? now.Date.Add(nextStartTimeSpan) 
                    : now.Date.AddDays(1).Add(sortedTimes[0]);

                Debug.WriteLine("Next @"
                                + nextStartTime
                                + " from "
                                + sortedTimes.Aggregate("", (s, t) => $"{s}{t}, "));

                return Observable.Timer((DateTimeOffset)nextStartTime, scheduler);
            }))
            // Enumerate the notifications.
            .Scan(-1L, (n, _) => n + 1);
        }
    }
}
