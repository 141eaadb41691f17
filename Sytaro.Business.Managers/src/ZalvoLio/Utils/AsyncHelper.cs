using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZalvoLio.Utils
{
    /// <summary>
    /// Helper for running async work per item with bounded concurrency.
    /// </summary>
    public static class AsyncHelper
    {
        /// <summary>
        /// Runs async tasks, expects taskBuilder to build a new task based on the passed in item, and yields the result of each completed task. concurrentTasks is the max amount of concurrent tasks.
        /// If a task throws or taskBuilder returns null then nothing is yielded for that item.
        /// NOTE: results are yielded in the order of the source items.
        /// </summary>
        /// <typeparam name="T">The type of the objects in the collection to process</typeparam>
        /// <typeparam name="U">The type of the returned object from the task</typeparam>
        /// <param name="source"></param>
        /// <param name="concurrentTasks"></param>
        /// <param name="taskBuilder"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static IEnumerable<U> ProcessAndYield<T,U>(this IEnumerable<T> source, int concurrentTasks, Func<T, CancellationToken, Task<U>> taskBuilder, CancellationToken cancellationToken = default)
        {
            // Results are keyed by source index and held until every earlier index has been
            // yielded.
            Dictionary<int, U> objectsToYield = new Dictionary<int, U>();
            HashSet<int> countersToSkip = new HashSet<int>();
            int counter = 0;
            object lockObj = new object();
            int index = 0;
            DateTime start = DateTime.Now;
            // A slot is released only when the consumer moves past an index, not when its task
            // finishes. With 3 slots, if item 0 is slow and items 1 and 2 finish, no fourth item
            // starts until item 0 completes and is consumed.
            SemaphoreSlim ss = new SemaphoreSlim(concurrentTasks);
            Dictionary<int, Task> tasks = new Dictionary<int, Task>();


            // Every index ends up in exactly one of objectsToYield or countersToSkip, so the
            // consumer never waits forever on it. Exceptions are only written to the console.
            var getTask = new Func<int, T, Task>(async (i, item) =>
            {
                try
                {
                    //decide whether we want this item
                    var task = taskBuilder(item, cancellationToken);
                    if (task != null)
                    {
                        //execute it, in async
                        var res = await task;
                        
                        lock (lockObj)
                            objectsToYield.Add(i, res);
                    }
                    else
                    {
                        lock (lockObj)
                            countersToSkip.Add(i);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: "+e.Message);
                    lock (lockObj)
                        countersToSkip.Add(i);
                }
                finally
                {
                    // Monitor locks are reentrant. If taskBuilder completes synchronously, this
                    // runs inside the lock taken before tasks.Add, so Remove happens before Add
                    // and a finished task stays in tasks. WhenAll accepts it.
                    lock (lockObj)
                        tasks.Remove(i);
                }
            });

            int SafeCount()
            {
                lock (lockObj)
                    return objectsToYield.Count + countersToSkip.Count;
            }

            bool SafeContainsKey(int _counter)
            {
                lock (lockObj)
                    return objectsToYield.ContainsKey(_counter) || countersToSkip.Contains(_counter);
            }

            // The producer runs on the thread pool, and the iterator below is the consumer on the
            // caller's thread. As an iterator, nothing starts before the first MoveNext.
            var t = Task.Run(async () =>
            {
                foreach (var item in source)
                {
                    // Cancellation makes WaitAsync throw, which ends t. The consumer loop then
                    // stops once the buffered entries are drained.
                    await ss.WaitAsync(cancellationToken);

                    if (!cancellationToken.IsCancellationRequested)
                        lock (lockObj)
                        {
                            tasks.Add(index, getTask(index, item));
                            index++;
                        }
                    else
                        break;
                }

                Task[] finalTasks;
                lock (lockObj)
                    finalTasks = tasks.Values.ToArray();

                await Task.WhenAll(finalTasks);
            });

            do
            {
                // Yields in strict index order and stops at the first index whose task has not
                // finished.
                while (SafeContainsKey(counter))
                {
                    U obj = default;
                    bool objSet = false;
                    lock (lockObj)
                    {
                        if (objectsToYield.ContainsKey(counter))
                        {
                            obj = objectsToYield[counter];
                            objSet = true;
                            objectsToYield.Remove(counter);
                        }
                        if (countersToSkip.Contains(counter))
                        {
                            objSet = false;
                            countersToSkip.Remove(counter);
                        }

                        // One slot is released per consumed index, whether it was yielded or
                        // skipped.
                        ss.Release();
                        counter++;
                    }
                    if (objSet)
                        yield return obj;
                    obj = default;
                }

                // Polls every 10 ms, blocking the enumerating thread. It continues while the
                // producer runs or buffered entries remain.
                Task.Delay(10).Wait();
            } while (!t.IsCompleted || SafeCount() > 0);
        }
    }
}
