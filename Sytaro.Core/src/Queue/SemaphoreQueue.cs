/*
 * Queues messages and runs an async task for each, with at most one running job per semaphore key
 * and, when the limit is positive, at most that many jobs in total. AddMessages appends jobs,
 * raises Queued, rearms the expiry timer and calls CreateTasksIfPossible, which walks the distinct
 * keys and starts a job for any key that has none running. Each task's continuation, CompleteJob,
 * removes the job, frees a slot and rescans, so the queue drains by chained completions.
 * _queueLock guards the job list and the running count, and _disposeLock guards the disposed flag.
 * After Dispose, most methods return early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace Sytaro.Core.Queue
{
    public class SemaphoreQueue<T, U>: IDisposable
    {
        /// <summary>
        /// Fires when a new message is added to the queue
        /// </summary>
        public event SemaphoreQueueEventHandler Queued;
        /// <summary>
        /// Fires when a message has been picked up by a thread to process
        /// </summary>
        public event SemaphoreQueueEventHandler Started;
        /// <summary>
        /// Fires when the complete task is executed
        /// </summary>
        /// <remarks>This will fire if there are exceptions in the task and the Exception property will contain those exceptions</remarks>
        public event SemaphoreQueueEventHandler Completed;
        /// <summary>
        /// Fires when a message expired since we added it to the queue
        /// </summary>
        /// <remarks>This will happen only if the message is an IMessage and it has a value in Expiration</remarks>
        public event SemaphoreQueueEventHandler Expired;

        /// <summary>
        /// Result is read only once the task has completed, so this never waits; jobs that are
        /// still queued, running or expired report default(U).
        /// </summary>
        internal virtual SemaphoreQueueEventArgs<T, U> GetEventArgsForJob(SemaphoreQueueJob<T, U> job)
        {
            var result = job.Task?.IsCompleted == true ? job.Task.Result : default(U);

            return new SemaphoreQueueEventArgs<T, U>(
                job.Message,
                result,
                job.Exception);
        }

        /// <summary>
        /// Each On* raiser skips its event after disposal; the lock is released before invoking, so
        /// handlers run without holding _disposeLock.
        /// </summary>
        protected virtual void OnQueued(SemaphoreQueueEventArgs<T, U> args)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }
            Queued?.Invoke(this, args);
        }
        protected virtual void OnStarted(SemaphoreQueueEventArgs<T, U> args)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }
            Started?.Invoke(this, args);
        }
        protected virtual void OnCompleted(SemaphoreQueueEventArgs<T, U> args)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }
            Completed?.Invoke(this, args);
        }
        protected virtual void OnExpired(SemaphoreQueueEventArgs<T, U> args)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }
            Expired?.Invoke(this, args);
        }

        /// <summary>
        /// Read outside any lock in CompleteJob, hence volatile; it is written only in Dispose
        /// under _disposeLock.
        /// </summary>
        private volatile bool _disposed = false;

        private readonly object _disposeLock = new object();

        /// <summary>
        /// The default key is the hash code as text, so messages with equal hash codes share a
        /// semaphore and run one at a time; for example, two equal strings never run concurrently.
        /// </summary>
        private Func<T, string> _semaphoreKeySelector = (T m) => m.GetHashCode().ToString();

        private Func<T, Task<U>> _taskBuilder;

        /// <summary>
        /// A zero or negative _maxTaskCount means no overall limit (see CanStartJob);
        /// _runningTasksCount changes only under _queueLock.
        /// </summary>
        private readonly int _maxTaskCount = -1;
        private int _runningTasksCount = 0;

        /// <summary>
        /// Priority and expiry only apply when T implements ISemaphoreQueueMessage, whichever
        /// constructor built the queue.
        /// </summary>
        private bool _messageIsIMessage = typeof(ISemaphoreQueueMessage).IsAssignableFrom(typeof(T));

        /// <summary>
        /// Holds both waiting and running jobs; a job leaves only on completion, on expiry or in
        /// Dispose.
        /// </summary>
        private List<SemaphoreQueueJob<T, U>> _queue = new List<SemaphoreQueueJob<T, U>>();
        private readonly object _queueLock = new object();

        /// <summary>
        /// One-shot timer aimed at the earliest pending expiry, replaced whenever
        /// StartTimerForExpiredMessages arms a new one.
        /// </summary>
        private Timer _expiredTimer;

        public delegate void SemaphoreQueueEventHandler(object sender, SemaphoreQueueEventArgs<T, U> args);

        public SemaphoreQueue(Func<T, Task<U>> taskBuilder)
        {
            _taskBuilder = taskBuilder;
        }

        public SemaphoreQueue(int maxTaskCount, Func<T, Task<U>> taskBuilder)
        {
            _maxTaskCount = maxTaskCount;
            _taskBuilder = taskBuilder;
        }

        /// <summary>
        /// The key expression is compiled once in the chained constructor; -1 means no overall
        /// limit.
        /// </summary>
        public SemaphoreQueue(System.Linq.Expressions.Expression<Func<T, string>> semaphoreKeySelector, Func<T, Task<U>> taskBuilder)
            : this((int)-1, semaphoreKeySelector, taskBuilder)
        {

        }
        public SemaphoreQueue(int maxTaskCount, System.Linq.Expressions.Expression<Func<T, string>> semaphoreKeySelector, Func<T, Task<U>> taskBuilder)
            : this(taskBuilder)
        {
            _semaphoreKeySelector = semaphoreKeySelector.Compile();
            _maxTaskCount = maxTaskCount;
        }

        /// <summary>
        /// The wrapper is a live view over _queue, not a snapshot, so later additions and removals
        /// show through it.
        /// </summary>
        public IReadOnlyList<SemaphoreQueueJob<T, U>> GetQueue()
        {
            IReadOnlyList<SemaphoreQueueJob<T, U>> queue;
            lock (_queueLock)
            {
                queue = _queue.AsReadOnly();
            }
            return queue;
        }

        public void AddMessage(T message)
        {
            AddMessages(new[] { message });
        }
        public void AddMessages(params T[] messages)
        {
            AddMessages(messages.AsEnumerable());
        }
        /// <summary>
        /// The sequence is enumerated twice, once by AddRange under the lock and again to raise
        /// Queued, so a lazily built sequence is evaluated twice.
        /// </summary>
        public void AddMessages(IEnumerable<T> messages)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }

            lock (_queueLock)
            {
                IEnumerable<SemaphoreQueueJob<T, U>> queueItems = messages.Select(x => new SemaphoreQueueJob<T, U>() { Message = x });

                _queue.AddRange(queueItems);                
            }

            foreach (var message in messages)
            {
                OnQueued(new SemaphoreQueueEventArgs<T, U>(message, default(U), null));
            }

            // The timer runs before tasks are created, so a message already past its expiry is
            // removed by CleanupExpiredMessages before CreateTasksIfPossible could start it.
            StartTimerForExpiredMessages();

            CreateTasksIfPossible();
        }

        /// <summary>
        /// Finds the unstarted job with the earliest Expiration and arms a one-shot timer for the
        /// remaining time; if that moment has already passed, it cleans up at once instead.
        /// </summary>
        private void StartTimerForExpiredMessages()
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }

            if (_messageIsIMessage)
            {
                var timeNow = DateTime.Now;

                // Jobs with no Expiration or with DateTime.MinValue are ignored when the timer's
                // target is chosen.
                var earliestExpirationJob = _queue
                    .Where(x => !x.IsStarted && (x.Message as ISemaphoreQueueMessage).Expiration.HasValue && (x.Message as ISemaphoreQueueMessage).Expiration.HasValue && (x.Message as ISemaphoreQueueMessage).Expiration.Value > DateTime.MinValue)
                    .OrderBy(x => (x.Message as ISemaphoreQueueMessage).Expiration)
                    .FirstOrDefault();

                if (earliestExpirationJob != null)
                {
                    // Expiration is compared with local DateTime.Now, not with TimeProvider; an
                    // expiry 1.5 seconds away gives 1500 ms.
                    var timeToExpire = (earliestExpirationJob.Message as ISemaphoreQueueMessage).Expiration.Value.Subtract(timeNow).TotalMilliseconds;

                    if (timeToExpire > 0)
                    {
                        // Only one timer is kept; the previous one is stopped and disposed before
                        // the new target replaces it.
                        if (_expiredTimer != null)
                        {
                            _expiredTimer.Stop();
                            _expiredTimer.Dispose();
                        }

                        _expiredTimer = new Timer(timeToExpire)
                        {
                            AutoReset = false
                        };

                        // Elapsed runs on a thread-pool thread; passing true makes the cleanup
                        // rearm the timer for the next expiry.
                        _expiredTimer.Elapsed += (sender, e) =>
                        {
                            CleanupExpiredMessages(true);
                        };

                        _expiredTimer.Start();
                    }
                    if (timeToExpire <= 0)
                    {
                        CleanupExpiredMessages();
                    }
                }
            }
        }

        /// <summary>
        /// Removes every unstarted job whose Expiration is at or before now while holding the lock,
        /// then raises Expired outside it; a null Expiration compares false, so those jobs stay.
        /// </summary>
        private void CleanupExpiredMessages(bool isTimerCall = false)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }

            if (_messageIsIMessage)
            {
                List<SemaphoreQueueJob<T, U>> expiredJobs;

                lock (_queueLock)
                {
                    expiredJobs = _queue.Where(x => !x.IsStarted && (x.Message as ISemaphoreQueueMessage).Expiration <= DateTime.Now).ToList();

                    foreach (var expiredMessage in expiredJobs)
                    {
                        _queue.Remove(expiredMessage);
                    }
                }

                foreach (var expiredJob in expiredJobs)
                {
                    Expired?.Invoke(this, GetEventArgsForJob(expiredJob));
                }

                // Only timer-fired cleanups rearm the timer for the next earliest expiry.
                if (isTimerCall)
                {
                    StartTimerForExpiredMessages();
                }
            }
        }

        /// <summary>
        /// Snapshots the distinct keys of all jobs, running ones included, in order of first
        /// appearance, and stops once the global limit is reached. Example: with limit 2 and idle
        /// keys A, B and C, it starts A and B and returns at C.
        /// </summary>
        private void CreateTasksIfPossible()
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }

            List<string> semaphoreKeys;

            lock (_queueLock)
            {
                semaphoreKeys = _queue.Select(x => _semaphoreKeySelector.Invoke(x.Message)).Distinct().ToList();
            }

            foreach (var semaphoreKey in semaphoreKeys)
            {
                // The limit is checked under the lock before each key, and CreateTaskIfPossible
                // checks it again, since a completion may run in between.
                lock (_queueLock)
                {
                    if (!CanStartJob())
                    {
                        return;
                    }
                }
                CreateTaskIfPossible(semaphoreKey);
            }
        }

        /// <summary>
        /// For one key, takes the first job (highest Priority first for ISemaphoreQueueMessage,
        /// with list order kept among ties) and starts it only if no job of that key is started and
        /// the limit allows. The check and the increment share one lock.
        /// </summary>
        private void CreateTaskIfPossible(string semaphoreKey)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }

            lock (_queueLock)
            {
                var jobs = _queue.Where(x => _semaphoreKeySelector.Invoke(x.Message) == semaphoreKey);

                if (_messageIsIMessage)
                {
                    jobs = jobs.OrderByDescending(x => (x.Message as ISemaphoreQueueMessage).Priority);
                }

                var semaphoreKeyQueue = jobs.ToList();
                if (semaphoreKeyQueue.Count > 0)
                {
                    var job = semaphoreKeyQueue.First();

                    if (semaphoreKeyQueue.Any(x => x.IsStarted))
                    {
                        return;
                    }

                    if (CanStartJob())
                    {
                        _runningTasksCount++;
                        StartJob(job);
                    }
                }
            }
        }

        /// <summary>
        /// Callers hold _queueLock. Example: with limit 3 and 3 running it returns false, while
        /// limit 0 always returns true.
        /// </summary>
        private bool CanStartJob()
        {
            return _maxTaskCount <= 0 || _runningTasksCount < _maxTaskCount;
        }

        /// <summary>
        /// Runs while CreateTaskIfPossible holds _queueLock, so Started handlers execute inside
        /// that lock.
        /// </summary>
        private void StartJob(SemaphoreQueueJob<T, U> job)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }

            job.IsStarted = true;

            OnStarted(GetEventArgsForJob(job));

            // The builder's task is awaited inside Task.Run, so exceptions from building or
            // awaiting it are stored in job.Exception and the outer task returns default(U) rather
            // than faulting.
            job.Task = Task.Run(async () => {
                U result = default(U);

                lock (_disposeLock)
                {
                    if (_disposed)
                    {
                        return result;
                    }
                }

                try
                {
                    var task = _taskBuilder?.Invoke(job.Message);
                    result = await task;
                }
                catch (Exception e)
                {
                    job.Exception = e;
                }
                return result;
            });
            // The continuation runs whatever the outcome, so every started job reaches
            // CompleteJob.
            job.Task.ContinueWith(t => CompleteJob(job));
        }

        /// <summary>
        /// Removes the finished job and frees its slot under the lock, raises Completed outside it,
        /// then rescans so the next job for this key or any waiting key can start. After disposal,
        /// finishing jobs raise nothing.
        /// </summary>
        private void CompleteJob(SemaphoreQueueJob<T, U> job)
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }
            }

            lock (_queueLock)
            {
                _queue.Remove(job);
                _runningTasksCount--;
            }

            OnCompleted(GetEventArgsForJob(job));

            // Checked again because a Completed handler may have disposed the queue.
            if (!_disposed)
            {
                CreateTasksIfPossible();
            }
        }

        #region IDisposable
        /// <summary>
        /// Repeat calls return at the flag. Clears waiting and running jobs and drops both
        /// delegates; running tasks are not cancelled, and their continuations see _disposed and
        /// return.
        /// </summary>
        public void Dispose()
        {
            lock (_disposeLock)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;

                lock (_queueLock)
                {
                    _queue.Clear();
                };

                _semaphoreKeySelector = null;
                _taskBuilder = null;

                _expiredTimer?.Dispose();
            }
        }
        #endregion
    }
}
