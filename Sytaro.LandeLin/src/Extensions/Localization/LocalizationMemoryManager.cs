using System;
using System.Threading;
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.Extensions.Localization
{
    /// <summary>
    /// Keeps the bindings that localized texts track from piling up: once initialized, dead binding references
    /// are swept every minute, and on demand.
    /// </summary>
    public static class LocalizationMemoryManager
    {
        private static readonly TimeSpan CleanupInterval = TimeSpan.FromMinutes(1);
        private static readonly object Gate = new object();
        private static Timer _timer;
        private static int _cleanups;

        public static void Initialize()
        {
            lock (Gate)
            {
                _timer ??= new Timer(_ => Cleanup(), null, CleanupInterval, CleanupInterval);
            }
        }

        public static void Shutdown()
        {
            lock (Gate)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// Sweeps dead references on a pool thread.
        /// </summary>
        public static void TriggerCleanup() => ThreadPool.QueueUserWorkItem(_ => Cleanup());

        /// <summary>
        /// Collects garbage and sweeps dead references now.
        /// </summary>
        public static void ForceCleanup()
        {
            BindingCleanupHelper.ForceCleanup();
            Interlocked.Increment(ref _cleanups);
        }

        public static string GetMemoryStatistics()
        {
            bool initialized;
            lock (Gate)
            {
                initialized = _timer != null;
            }

            return $"[LOCALIZATION] Memory Manager Statistics - {DateTime.Now:HH:mm:ss.fff}\n" +
                   $"  Manager initialized: {initialized}\n" +
                   $"  Cleanups run: {_cleanups}\n" +
                   $"  Memory usage: {MemoryLeakMonitor.FormatBytes(GC.GetTotalMemory(false))}";
        }

        private static void Cleanup()
        {
            try
            {
                BindingCleanupHelper.CleanupDeadReferences();
                Interlocked.Increment(ref _cleanups);
            }
            catch (Exception ex)
            {
                MemoryLeakMonitor.Log("LOCALIZATION", $"Error during cleanup: {ex.Message}");
            }
        }
    }
}
