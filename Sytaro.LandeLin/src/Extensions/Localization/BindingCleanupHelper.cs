/*
 * Keeps a process-wide table from WPF target objects to the binding expressions created on them.
 * Both sides are held only through weak references, so the table itself keeps neither alive.
 * TrackBinding adds entries, and CleanupBindings, CleanupDeadReferences and ClearAllBindings
 * remove them. ForceCleanup runs a full garbage collection first so that collected targets and
 * bindings read as dead before CleanupDeadReferences sweeps. The table is changed only under
 * _lockObject, and each operation logs counts and a before/after GC.GetTotalMemory reading through
 * MemoryLeakMonitor.
 */
using Sytaro.LandeLin.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Sytaro.LandeLin.Extensions.Localization
{
            /// <summary>
            /// Static, so the table and counters below are shared by every caller in the process.
            /// </summary>
            public static class BindingCleanupHelper
    {
        /// <summary>
        /// Maps a weak reference to a binding target to weak references to the binding expressions
        /// tracked for it. The custom comparer lets a freshly created WeakReference find the entry
        /// stored under an earlier one with the same live target, which is how TrackBinding groups
        /// bindings per target.
        /// </summary>
        private static readonly Dictionary<WeakReference, List<WeakReference>> _trackedBindings = 
            new Dictionary<WeakReference, List<WeakReference>>(new WeakReferenceComparer());
        /// <summary>
        /// Running totals shown in logs and statistics; this one grows once per TrackBinding call,
        /// the next only in CleanupBindings.
        /// </summary>
        private static int _totalBindingsTracked = 0;
        private static int _totalBindingsCleaned = 0;
        /// <summary>
        /// Held across each whole scan and rebuild, so the table never changes while it is being
        /// enumerated inside these methods.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Compares weak references by the identity of their targets, not by the WeakReference
        /// objects themselves.
        /// </summary>
        private class WeakReferenceComparer : IEqualityComparer<WeakReference>
        {
            public bool Equals(WeakReference x, WeakReference y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (x == null || y == null) return false;

                var xTarget = x.Target;
                var yTarget = y.Target;

                // Two references whose targets are both collected count as equal, and both hash to
                // 0 below, so such keys cannot be told apart by the dictionary.
                if (xTarget == null && yTarget == null) return true;
                if (xTarget == null || yTarget == null) return false;

                // Reference identity is used even if the target type overrides Equals.
                return ReferenceEquals(xTarget, yTarget);
            }

            public int GetHashCode(WeakReference obj)
            {
                // Uses the target's own hash, which agrees with the identity test above because
                // one object always gives one hash; a collected target hashes as 0, so a key
                // stored while alive no longer hashes as it did once its target is collected.
                return obj?.Target?.GetHashCode() ?? 0;
            }
        }

        /// <summary>
        /// Tracks a binding for cleanup when the target is disposed
        /// </summary>
        public static void TrackBinding(object target, BindingExpression bindingExpression)
        {
            // Null input is ignored rather than tracked.
            if (target == null || bindingExpression == null) return;

            lock (_lockObject)
            {
                var targetRef = new WeakReference(target);
                var bindingRef = new WeakReference(bindingExpression);

                            // Found through the comparer when another WeakReference to this same
                            // target was stored earlier, so two bindings on one TextBlock end up
                            // in a single entry whose list holds 2 references.
                            if (!_trackedBindings.ContainsKey(targetRef))
            {
                _trackedBindings[targetRef] = new List<WeakReference>();
            }

                _trackedBindings[targetRef].Add(bindingRef);
                _totalBindingsTracked++;

                // Log tracking
                var activeCount = GetActiveBindingCount();
                var dictCount = _trackedBindings.Count;
                MemoryLeakMonitor.Log("LOCALIZATION",
                    $"Tracking binding for {target.GetType().Name} - Total tracked: {_totalBindingsTracked} - Active: {activeCount} - Dictionary entries: {dictCount} - {DateTime.Now:HH:mm:ss.fff}");

                // Force memory logging
                MemoryLeakMonitor.LogMemoryUsage($"LocExtension Binding Tracked ({target.GetType().Name})");
            }
        }

        /// <summary>
        /// Cleans up bindings for a specific target
        /// </summary>
        public static void CleanupBindings(object target)
        {
            if (target == null) return;

            MemoryLeakMonitor.Log("LOCALIZATION", $"Starting binding cleanup for {target.GetType().Name} - {DateTime.Now:HH:mm:ss.fff}");

            // Get memory before cleanup
            var beforeMemory = GC.GetTotalMemory(false);
            var bindingsCleaned = 0;

            lock (_lockObject)
            {
                // Removals are queued and applied after the scan because a Dictionary cannot be
                // modified while it is being enumerated.
                var keysToRemove = new List<WeakReference>();
                var pairsToRemove = new List<(WeakReference targetRef, WeakReference bindingRef)>();

                foreach (var kvp in _trackedBindings)
                {
                    var targetRef = kvp.Key;
                    var bindings = kvp.Value;
                    var targetObject = targetRef.Target;

                    // Check if this is our target or if the target has been garbage collected
                    if (ReferenceEquals(targetObject, target) || targetObject == null)
                    {
                        foreach (var bindingRef in bindings.ToList())
                        {
                            // A collected binding fails this test but is still queued for removal
                            // below.
                            if (bindingRef.Target is BindingExpression bindingExpression)
                            {
                                try
                                {
                                    // Clear the binding expression
                                    bindingExpression.UpdateTarget();
                                    bindingExpression.UpdateSource();
                                    // Only bindings whose two update calls both return without
                                    // throwing are counted.
                                    bindingsCleaned++;
                                }
                                catch (Exception ex)
                                {
                                    MemoryLeakMonitor.Log("LOCALIZATION", $"Error cleaning binding: {ex.Message}");
                                }
                            }

                            // Remove the binding reference
                            pairsToRemove.Add((targetRef, bindingRef));
                        }

                        // If target is garbage collected, remove the entire entry
                        if (targetObject == null)
                        {
                            keysToRemove.Add(targetRef);
                        }
                    }
                }

                // Remove stale bindings
                foreach (var (targetRef, bindingRef) in pairsToRemove)
                {
                    // This lookup goes through the comparer, so it depends on the key's target
                    // still hashing as it did when stored.
                    if (_trackedBindings.ContainsKey(targetRef))
                    {
                        _trackedBindings[targetRef].Remove(bindingRef);
                        // An entry is dropped as soon as its list is empty: a target with 2 queued
                        // bindings loses its entry after the second removal.
                        if (_trackedBindings[targetRef].Count == 0)
                        {
                            _trackedBindings.Remove(targetRef);
                        }
                    }
                }

                // Remove empty target references. A collected key no longer hashes as it did when
                // stored, so the table is rebuilt from the entries that remain.
                var remaining = _trackedBindings.Where(kvp => !keysToRemove.Any(k => ReferenceEquals(k, kvp.Key))).ToList();
                _trackedBindings.Clear();
                foreach (var kvp in remaining)
                {
                    _trackedBindings[kvp.Key] = kvp.Value;
                }
            }

            _totalBindingsCleaned += bindingsCleaned;

            // Get memory after cleanup
            var afterMemory = GC.GetTotalMemory(false);
            var memoryFreed = beforeMemory - afterMemory;

            MemoryLeakMonitor.Log("LOCALIZATION", $"Binding cleanup completed for {target.GetType().Name}");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Bindings cleaned: {bindingsCleaned}");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Total bindings cleaned: {_totalBindingsCleaned}");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Memory freed: {MemoryLeakMonitor.FormatBytes(memoryFreed)}");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Remaining tracked bindings: {GetActiveBindingCount()}");

            // Force memory logging after cleanup
            MemoryLeakMonitor.LogMemoryUsage($"LocExtension Binding Cleanup ({target.GetType().Name})");
        }

        /// <summary>
        /// Cleans up all stale binding references (from garbage collected objects)
        /// </summary>
        public static void CleanupDeadReferences()
        {
            MemoryLeakMonitor.Log("LOCALIZATION", $"Starting dead reference cleanup - {DateTime.Now:HH:mm:ss.fff}");

            // Get memory before cleanup
            var beforeMemory = GC.GetTotalMemory(false);
            // Read before the lock is taken, so the before and after counts bracket the whole
            // sweep.
            var beforeBindingCount = GetActiveBindingCount();
            var deadReferencesCleaned = 0;

            lock (_lockObject)
            {
                var keysToRemove = new List<WeakReference>();

                // The snapshot is enumerated while the lists inside the entries are edited.
                foreach (var kvp in _trackedBindings.ToList())
                {
                    var targetRef = kvp.Key;
                    var bindings = kvp.Value;

                    // If target has been garbage collected, mark for removal
                    if (targetRef.Target == null)
                    {
                        keysToRemove.Add(targetRef);
                        // Every binding of a collected target counts as dead, even one still
                        // alive. Trace: target A collected with 3 bindings adds 3 here; live
                        // target B with 2 bindings, 1 of them collected, adds 1 below and keeps
                        // its entry, 4 in total.
                        deadReferencesCleaned += bindings.Count;
                    }
                    else
                    {
                        // Remove stale binding references (only from BindingExpression objects)
                        var staleBindings = new List<WeakReference>();
                        foreach (var bindingRef in bindings)
                        {
                            // Only binding references are checked in this branch; the target
                            // itself is alive.
                            if (bindingRef.Target == null)
                            {
                                staleBindings.Add(bindingRef);
                                deadReferencesCleaned++;
                            }
                        }

                        // Done in a second loop because the list is enumerated above.
                        foreach (var staleBinding in staleBindings)
                        {
                            bindings.Remove(staleBinding);
                        }

                        // If no bindings remain for this target, remove the entire entry
                        if (bindings.Count == 0)
                        {
                            keysToRemove.Add(targetRef);
                        }
                    }
                }

                // Remove all entries marked for removal. A collected key no longer hashes as it
                // did when stored, so the table is rebuilt from the entries that remain.
                var remaining = _trackedBindings.Where(kvp => !keysToRemove.Any(k => ReferenceEquals(k, kvp.Key))).ToList();
                _trackedBindings.Clear();
                foreach (var kvp in remaining)
                {
                    _trackedBindings[kvp.Key] = kvp.Value;
                }
            }

            // Get memory after cleanup
            var afterMemory = GC.GetTotalMemory(false);
            var memoryFreed = beforeMemory - afterMemory;
            var afterBindingCount = GetActiveBindingCount();

            MemoryLeakMonitor.Log("LOCALIZATION", "Dead reference cleanup completed");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Dead references cleaned: {deadReferencesCleaned}");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Remaining tracked bindings: {afterBindingCount} (was {beforeBindingCount})");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Memory freed: {MemoryLeakMonitor.FormatBytes(memoryFreed)}");

            // Force memory logging after cleanup
            MemoryLeakMonitor.LogMemoryUsage("LocExtension Dead Reference Cleanup");
        }

        /// <summary>
        /// Forces cleanup of ALL tracked bindings (use with caution)
        /// </summary>
        public static void ClearAllBindings()
        {
            MemoryLeakMonitor.Log("LOCALIZATION", $"Starting complete binding cleanup - {DateTime.Now:HH:mm:ss.fff}");

            // Get memory before cleanup
            var beforeMemory = GC.GetTotalMemory(false);
            var totalBindingsCleaned = 0;

            lock (_lockObject)
            {
                foreach (var kvp in _trackedBindings)
                {
                    var bindings = kvp.Value;
                    // Counts every tracked reference, including ones whose binding was already
                    // collected, so this total can exceed the number of update calls made.
                    totalBindingsCleaned += bindings.Count;

                    foreach (var bindingRef in bindings)
                    {
                        if (bindingRef.Target is BindingExpression bindingExpression)
                        {
                            try
                            {
                                bindingExpression.UpdateTarget();
                                bindingExpression.UpdateSource();
                            }
                            catch (Exception ex)
                            {
                                MemoryLeakMonitor.Log("LOCALIZATION", $"Error cleaning binding: {ex.Message}");
                            }
                        }
                    }
                }

                // Cleared after the scan, never during it; the running total _totalBindingsCleaned
                // is not changed by this method.
                _trackedBindings.Clear();
            }

            // Get memory after cleanup
            var afterMemory = GC.GetTotalMemory(false);
            var memoryFreed = beforeMemory - afterMemory;

            MemoryLeakMonitor.Log("LOCALIZATION", "Complete binding cleanup finished");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Total bindings cleaned: {totalBindingsCleaned}");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  Memory freed: {MemoryLeakMonitor.FormatBytes(memoryFreed)}");
            MemoryLeakMonitor.Log("LOCALIZATION", $"  All tracked bindings cleared");
            
            // Force memory logging after cleanup
            MemoryLeakMonitor.LogMemoryUsage("LocExtension Complete Cleanup");
        }

        /// <summary>
        /// Gets the count of actively tracked bindings
        /// </summary>
        private static int GetActiveBindingCount()
        {
            lock (_lockObject)
            {
                // Sums over all entries, including those whose target object has been collected,
                // and skips binding references whose target is null.
                return _trackedBindings.Values.Sum(list => list.Count(wr => wr.Target != null));
            }
        }

        /// <summary>
        /// Gets cleanup statistics
        /// </summary>
        public static string GetCleanupStatistics()
        {
            var activeBindings = GetActiveBindingCount();
            var stats = $"[LOCALIZATION] Binding Cleanup Statistics - {DateTime.Now:HH:mm:ss.fff}\n" +
                       $"  Total bindings tracked: {_totalBindingsTracked}\n" +
                       $"  Total bindings cleaned: {_totalBindingsCleaned}\n" +
                       $"  Currently active bindings: {activeBindings}\n" +
                       $"  Dictionary entries: {_trackedBindings.Count}\n" +
                       $"  Memory usage: {MemoryLeakMonitor.FormatBytes(GC.GetTotalMemory(false))}";

            // Written to the console as well as returned to the caller.
            Console.WriteLine(stats);
            return stats;
        }

        /// <summary>
        /// Forces a complete cleanup and garbage collection cycle
        /// </summary>
        public static void ForceCleanup()
        {
            MemoryLeakMonitor.Log("LOCALIZATION", $"Forcing cleanup and GC - {DateTime.Now:HH:mm:ss.fff}");

            // Force garbage collection
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // Then clean up dead references
            CleanupDeadReferences();
        }
    }
}
