using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The sections load and save on worker threads and show the results through their lists: a
    /// test waits (up to 20 seconds) for what it expects to be shown.
    /// </summary>
    public static class Eventually
    {
        public static async Task True(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!Holds(condition))
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(20))
                {
                    Assert.True(condition(), what);
                }
                await Task.Delay(100);
            }
        }

        // A list read while a worker thread fills it throws; that read counts as not yet.
        private static bool Holds(Func<bool> condition)
        {
            try { return condition(); }
            catch (InvalidOperationException) { return false; }
        }
    }
}
