using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;

namespace Sytaro.Business.Managers.Util
{
    /// <summary>
    /// Central event throttling system for credential change events.
    /// Uses buffering instead of debouncing to ensure ALL credential updates are processed.
    /// </summary>
    public class CredentialEventThrottler : IDisposable, ILoggable
    {
        private static CredentialEventThrottler _instance;
        private static readonly object _lock = new object();

        /// <summary>
        /// Static and shared by every instance. If it is not set before a rebuild fires, the
        /// rebuild is only logged as an error.
        /// </summary>
        public static IUserCredentialInfoCacheManager CacheManager { get; set; }

        private readonly Subject<int> _credentialEventsSubject = new Subject<int>();
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private IDisposable _delayedRebuildDisposable;
        
        // Bulk operation detection and settle time
        private readonly int _bulkOperationThreshold = 5; // Threshold to detect bulk operations
        /// <summary>
        /// The threshold counts unique ids within one 500 ms buffer, not across buffers. For
        /// example, 12 updates arriving 4 per window never reach 5 and never schedule a rebuild.
        /// </summary>
        private readonly TimeSpan _bulkOperationSettleTime = TimeSpan.FromSeconds(2); // Settle time after bulk operations

        // Event that consumers subscribe to
        public event Action<List<int>> CredentialEventsBatch;

        /// <summary>
        /// The constructor is public, so instances other than Instance can exist. Each one has its
        /// own buffer, timer and subscribers.
        /// </summary>
        public CredentialEventThrottler()
        {
            SetupThrottling();
        }

        public static CredentialEventThrottler Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new CredentialEventThrottler();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Fires a credential event that will be queued for processing.
        /// Events are buffered to ensure no credential updates are missed.
        /// </summary>
        public void FireCredentialEvent(int credentialId)
        {
            // OnNext on a disposed Subject throws ObjectDisposedException. Events fired after
            // Dispose are therefore dropped silently.
            try
            {
                // Buffer all events instead of debouncing to ensure no updates are missed
                _credentialEventsSubject?.OnNext(credentialId);
            }
            catch (ObjectDisposedException)
            {
                // Ignore if already disposed
            }
        }

        /// <summary>
        /// Triggers a credential cache rebuild immediately.
        /// </summary>
        public void TriggerCacheRebuildNow()
        {
            TriggerCacheRebuild();
        }

        private void SetupThrottling()
        {
            // Use time-based buffering instead of debouncing to ensure all credential updates are processed
            // This prevents missing updates during bulk operations
            var bufferTime = TimeSpan.FromMilliseconds(500); // Buffer credential changes for 500ms
            
            // Buffer emits a list every 500 ms even when nothing arrived, which is why empty lists
            // are filtered out. Duplicates collapse within a window, so ids 7, 7, 9 become [7, 9],
            // a count of 2.
            var throttlingSubscription = _credentialEventsSubject
                .Buffer(bufferTime) // Collect all events during buffer period
                .Where(credentialIds => credentialIds.Count > 0) // Only process non-empty batches
                .Select(credentialIds => credentialIds.Distinct().ToList()) // Remove duplicates
                .ObserveOn(TaskPoolScheduler.Default) // Process on thread pool
                .Subscribe(
                    uniqueCredentialIds =>
                    {
                        // Exceptions from subscribers are caught here. One that escaped the OnNext
                        // handler would end the subscription, and no later batch would be
                        // delivered.
                        try
                        {
                            this.Log(new LogEntry(LoggingEventType.Information, $"CredentialEventThrottler: Processing {uniqueCredentialIds.Count} unique credential events", null));
                            
                            // Notify all subscribers that there were credential changes
                            CredentialEventsBatch?.Invoke(uniqueCredentialIds);

                            // Check if this is likely a bulk operation
                            if (uniqueCredentialIds.Count >= _bulkOperationThreshold)
                            {
                                this.Log(new LogEntry(LoggingEventType.Warning, $"CredentialEventThrottler: Bulk operation detected ({uniqueCredentialIds.Count} credentials). " +
                                    $"Scheduling cache rebuild after settle time ({_bulkOperationSettleTime.TotalSeconds}s)", null));
                                
                                // Schedule a delayed cache rebuild after the bulk operation settles
                                ScheduleDelayedCacheRebuild();
                            }
                            else
                            {
                                this.Log(new LogEntry(LoggingEventType.Information, $"CredentialEventThrottler: Single credential update ({uniqueCredentialIds.Count} credentials). " +
                                    $"Skipping cache rebuild to avoid unnecessary overhead", null));
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Log(new LogEntry(LoggingEventType.Error, $"Error processing credential events batch: {ex.Message}", null));
                        }
                    },
                    ex => this.Log(new LogEntry(LoggingEventType.Fatal, $"Error in credential events stream: {ex.Message}", null))
                );

            _disposables.Add(throttlingSubscription);
        }

        /// <summary>
        /// Disposing the pending timer restarts the settle period. Bulk batches at 0 s and 0.5 s
        /// therefore give one rebuild at about 2.5 s, not two.
        /// </summary>
        private void ScheduleDelayedCacheRebuild()
        {
            try
            {
                // Cancel any existing delayed rebuild
                _delayedRebuildDisposable?.Dispose();
                
                // Schedule a new delayed cache rebuild after the settle time
                _delayedRebuildDisposable = Observable.Timer(_bulkOperationSettleTime)
                    .ObserveOn(TaskPoolScheduler.Default)
                    .Subscribe(_ => TriggerCacheRebuild());
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, $"Error scheduling delayed cache rebuild: {ex.Message}", null));
            }
        }

        /// <summary>
        /// This runs on a timer thread or on the caller's thread from TriggerCacheRebuildNow.
        /// Failures are logged, never rethrown. The immediate path does not cancel a pending
        /// delayed rebuild.
        /// </summary>
        private void TriggerCacheRebuild()
        {
            try
            {
                if (CacheManager != null)
                {
                    // Trigger a final accuracy check to ensure cache is up-to-date
                    this.Log(new LogEntry(LoggingEventType.Warning, "CredentialEventThrottler: Triggering credential cache rebuild after bulk operations settled", null));
                    CacheManager.EnsureAccurateCache();
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "CredentialEventThrottler: CacheManager not set - cannot trigger cache rebuild", null));
                }
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, $"Error triggering cache rebuild: {ex.Message}", null));
            }
        }

        /// <summary>
        /// The timer is disposed first, then the buffer subscription, then the subject.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _delayedRebuildDisposable?.Dispose();
                _disposables?.Dispose();
                _credentialEventsSubject?.Dispose();
            }
            catch (ObjectDisposedException)
            {
                // Ignore disposal errors
            }
        }
    }
}
