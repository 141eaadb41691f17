using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Text;
using Sytaro.LandeLin.Extensions.Localization;

namespace Sytaro.LandeLin.Support
{
    /// <summary>
    /// Comprehensive memory leak monitoring and diagnostics for LandeLin application
    /// </summary>
    public static class MemoryLeakMonitor
    {
        #region Private Fields

        /// <summary>
        /// Keyed by "Total" only; holds the heap size taken when the baseline is captured.
        /// </summary>
        private static readonly Dictionary<string, long> _baselineMemory = new Dictionary<string, long>();
        /// <summary>
        /// Baseline instance counts per type name. A value of -1 marks a type that is not counted.
        /// </summary>
        private static readonly Dictionary<string, int> _objectCounts = new Dictionary<string, int>();
        /// <summary>
        /// Weak keys, so tracking never keeps an object alive. Entries whose target has been
        /// collected are pruned on each TrackObject call and before each report.
        /// </summary>
        private static readonly Dictionary<WeakReference, string> _trackedObjects = new Dictionary<WeakReference, string>();
        /// <summary>
        /// Guards _trackedObjects and serialises console writes. Monitor locks are reentrant, so
        /// Log can be called while the lock is already held.
        /// </summary>
        private static readonly object _lock = new object();
        private static readonly Stopwatch _stopwatch = new Stopwatch();
        private static bool _isEnabled = false;
        private static bool _isMonitoring = false;
        /// <summary>
        /// Heap size at the previous LogMemoryUsage call. The first call reports its change against
        /// zero.
        /// </summary>
        private static long _lastMemoryUsage = 0;
        private static DateTime _lastCheck = DateTime.Now;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets whether memory monitoring is enabled (only effective while a debugger is attached)
        /// </summary>
        public static bool IsEnabled
        {
            // Setting true has no effect without a debugger. The debugger check runs on every
            // read, so attaching or detaching takes effect at once.
            get => _isEnabled && System.Diagnostics.Debugger.IsAttached;
            set => _isEnabled = value;
        }

        /// <summary>
        /// Gets whether monitoring has been started
        /// </summary>
        public static bool IsMonitoring => _isMonitoring;

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts comprehensive memory monitoring
        /// </summary>
        public static void StartMonitoring()
        {
            if (_isMonitoring)
                return;

            _isMonitoring = true;
            // Cleared so each run compares against a fresh baseline.
            _baselineMemory.Clear();
            _objectCounts.Clear();
            _trackedObjects.Clear();

            // Capture baseline memory usage
            CaptureBaselineMemory();

            Log("MONITORING", "Memory leak monitoring started");
            LogMemoryUsage("Monitoring Started");
        }

        /// <summary>
        /// Stops memory monitoring and generates final report
        /// </summary>
        public static void StopMonitoring()
        {
            if (!_isMonitoring)
                return;

            _isMonitoring = false;
            Log("MONITORING", "Memory leak monitoring stopped");
            GenerateMemoryLeakReport();
        }

        /// <summary>
        /// Logs current memory usage
        /// </summary>
        /// <param name="context">Context description for the memory check</param>
        public static void LogMemoryUsage(string context = "Memory Check")
        {
            // Every entry point that checks IsEnabled does nothing when no debugger is attached.
            if (!IsEnabled)
                return;

            // Read without forcing a collection, so garbage not yet collected is included and the
            // change can be negative.
            var currentMemory = GC.GetTotalMemory(false);
            var now = DateTime.Now;
            var memoryChange = currentMemory - _lastMemoryUsage;

            Log("MEMORY", $"{context} - Current Memory: {FormatBytes(currentMemory)}");
            Log("MEMORY", $"  Memory Change: {FormatBytes(memoryChange)} ({(memoryChange > 0 ? "+" : "")}{memoryChange})");
            Log("MEMORY", $"  GC Collections: Gen0={GC.CollectionCount(0)}, Gen1={GC.CollectionCount(1)}, Gen2={GC.CollectionCount(2)}");

            _lastMemoryUsage = currentMemory;
            _lastCheck = now;
        }

        /// <summary>
        /// Forces garbage collection and logs memory before/after
        /// </summary>
        /// <param name="context">Context description</param>
        public static void ForceGCAndLog(string context = "Forced GC")
        {
            if (!IsEnabled)
                return;

            Log("MEMORY", $"{context} - Starting forced garbage collection");
            
            var beforeMemory = GC.GetTotalMemory(false);
            
            // Force full garbage collection
            GC.Collect();
            // Finalizers run after the first collection, and objects they release only become
            // collectable in the second Collect. Both passes are needed before the "after" figure
            // is read.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            
            var afterMemory = GC.GetTotalMemory(false);
            // Positive when the collection shrank the heap. It can be negative if other threads
            // allocated in between.
            var freed = beforeMemory - afterMemory;
            
            Log("MEMORY", $"{context} - Garbage collection completed");
            Log("MEMORY", $"  Memory Before: {FormatBytes(beforeMemory)}");
            Log("MEMORY", $"  Memory After: {FormatBytes(afterMemory)}");
            Log("MEMORY", $"  Memory Freed: {FormatBytes(freed)} ({freed})");
        }

        /// <summary>
        /// Tracks a specific object for memory leak detection
        /// </summary>
        /// <param name="obj">Object to track</param>
        /// <param name="description">Description of the object</param>
        public static void TrackObject(object obj, string description)
        {
            // Null objects are ignored, as is everything when disabled.
            if (!IsEnabled || obj == null)
                return;

            lock (_lock)
            {
                // A new WeakReference is made on every call and keys compare by reference.
                // Tracking the same object twice therefore makes two entries, and UntrackObject
                // removes both.
                var weakRef = new WeakReference(obj);
                _trackedObjects[weakRef] = description;
                Log("TRACKING", $"Tracking object: {description}");

                // Clean up dead references periodically
                CleanupDeadReferences();
            }
        }

        /// <summary>
        /// Removes tracking for a specific object
        /// </summary>
        /// <param name="obj">Object to untrack</param>
        public static void UntrackObject(object obj)
        {
            if (!IsEnabled || obj == null)
                return;

            lock (_lock)
            {
                // Matches by reference identity of the target. The keys are copied with ToList
                // because removing from a dictionary while enumerating it throws.
                var keysToRemove = _trackedObjects.Keys.Where(k => k.Target == obj).ToList();
                foreach (var key in keysToRemove)
                {
                    var description = _trackedObjects[key];
                    _trackedObjects.Remove(key);
                    Log("TRACKING", $"Untracking object: {description}");
                }
            }
        }

        /// <summary>
        /// Logs a general message for debugging
        /// </summary>
        /// <param name="category">Log category</param>
        /// <param name="message">Log message</param>
        public static void Log(string category, string message)
        {
            if (!IsEnabled)
                return;

            lock (_lock)
            {
                Console.WriteLine($"**[{category}] {message} - {DateTime.Now:HH:mm:ss.fff}");
            }
        }

        /// <summary>
        /// Logs a general message for debugging with format parameters
        /// </summary>
        /// <param name="category">Log category</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Format arguments</param>
        public static void Log(string category, string format, params object[] args)
        {
            if (!IsEnabled)
                return;

            lock (_lock)
            {
                // A format string with more placeholders than args throws FormatException to the
                // caller. The lock is still released.
                var message = string.Format(format, args);
                Console.WriteLine($"[{category}] {message} - {DateTime.Now:HH:mm:ss.fff}");
            }
        }

        /// <summary>
        /// Logs object creation for debugging
        /// </summary>
        /// <param name="category">Log category</param>
        /// <param name="objectType">Type of object created</param>
        /// <param name="name">Name or identifier</param>
        /// <param name="totalInstances">Total instances created</param>
        /// <param name="activeInstances">Active instances</param>
        public static void LogObjectCreation(string category, string objectType, string name, int totalInstances, int activeInstances)
        {
            if (!IsEnabled) return;
            // The interpolated text goes to the two-argument overload, so braces inside name are
            // printed as is rather than parsed as placeholders.
            Log(category, $"{objectType} created for '{name}' - Total instances: {totalInstances} (Active: {activeInstances})");
        }

        /// <summary>
        /// Logs object disposal for debugging
        /// </summary>
        /// <param name="category">Log category</param>
        /// <param name="objectType">Type of object disposed</param>
        /// <param name="totalDisposed">Total instances disposed</param>
        /// <param name="activeInstances">Active instances remaining</param>
        /// <param name="memoryFreed">Memory freed (optional)</param>
        public static void LogObjectDisposal(string category, string objectType, int totalDisposed, int activeInstances, long memoryFreed = 0)
        {
            if (!IsEnabled) return;
            // Zero or negative memoryFreed leaves the memory part out of the message.
            var memoryInfo = memoryFreed > 0 ? $" - Memory freed: {FormatBytes(memoryFreed)}" : "";
            Log(category, $"{objectType} disposed - Total disposed: {totalDisposed} (Active: {activeInstances}){memoryInfo}");
        }

        /// <summary>
        /// Logs target/source setting for debugging
        /// </summary>
        /// <param name="category">Log category</param>
        /// <param name="objectType">Type of object</param>
        /// <param name="targetType">Type of target being set</param>
        public static void LogTargetSet(string category, string objectType, string targetType)
        {
            if (!IsEnabled) return;
            Log(category, $"{objectType} target set: {targetType}");
        }

        /// <summary>
        /// Logs operation completion for debugging
        /// </summary>
        /// <param name="category">Log category</param>
        /// <param name="objectType">Type of object</param>
        /// <param name="operation">Operation name</param>
        public static void LogOperationComplete(string category, string objectType, string operation)
        {
            if (!IsEnabled) return;
            Log(category, $"{objectType} {operation} completed");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Captures baseline memory usage for all main object types
        /// </summary>
        private static void CaptureBaselineMemory()
        {
            var totalMemory = GC.GetTotalMemory(false);
            _baselineMemory["Total"] = totalMemory;

            // Force a clean GC to get accurate baseline
            GC.Collect();
            // Same collect, finalise, collect sequence as ForceGCAndLog.
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // Capture baseline for specific object types
            CountObjectsByType("EffectiveValueEntry");
            CountObjectsByType("NotifyCollectionChangedEventHandler");
            CountObjectsByType("AutomationPeer");
            CountObjectsByType("BindingExpression");
            CountObjectsByType("LocExtension");
            CountObjectsByType("LocFormatExtension");

            Log("MONITORING", $"Baseline captured - Total Memory: {FormatBytes(totalMemory)}");
        }

        /// <summary>
        /// Counts objects of a specific type (simplified implementation)
        /// </summary>
        /// <param name="typeName">Type name to count</param>
        private static void CountObjectsByType(string typeName)
        {
            // On an exception the error is logged and any earlier count for the type stays as it
            // was.
            try
            {
                int count = 0;
                
                // A name not listed here is stored with count 0.
                switch (typeName)
                {
                    case "EffectiveValueEntry":
                    case "NotifyCollectionChangedEventHandler":
                    case "BindingExpression":
                        // -1 is stored as a sentinel and also suppresses the baseline log line
                        // below.
                        count = -1; // Indicates we can't count this type easily
                        break;
                    case "AutomationPeer":
                        count = CountAutomationPeers();
                        break;
                    case "LocExtension":
                    case "LocFormatExtension":
                        count = CountLocalizationExtensions(typeName);
                        break;
                }

                // Overwrites any earlier value for the type.
                _objectCounts[typeName] = count;
                if (count >= 0)
                {
                    Log("MONITORING", $"Baseline {typeName}: {count} instances");
                }
            }
            catch (Exception ex)
            {
                Log("MONITORING", $"Error counting {typeName}: {ex.Message}");
            }
        }

        /// <summary>
        /// Counts the automation peers of the application's open windows
        /// </summary>
        private static int CountAutomationPeers()
        {
            int count = 0;
            try
            {
                // Without a running Application, an empty collection is iterated and the result is
                // 0.
                var windows = System.Windows.Application.Current?.Windows ?? new System.Windows.WindowCollection();
                foreach (var window in windows)
                {
                    if (window is System.Windows.UIElement uiElement)
                    {
                        // FromElement returns only a peer that already exists and does not create
                        // one. The count is the number of windows that already have a peer.
                        var peer = System.Windows.Automation.Peers.UIElementAutomationPeer.FromElement(uiElement);
                        if (peer != null) count++;
                    }
                }
            }
            catch (Exception ex)
            {
                Log("MONITORING", $"Error counting automation peers: {ex.Message}");
            }
            return count;
        }

        /// <summary>
        /// Counts localization extension instances using reflection
        /// </summary>
        private static int CountLocalizationExtensions(string typeName)
        {
            int count = 0;
            try
            {
                // Use reflection to access localization extension instances
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // Looked up by name in the executing assembly only. A missing type or field leaves
                // the count at 0.
                var type = assembly.GetType($"Sytaro.Localization.{typeName}");
                if (type != null)
                {
                    var field = type.GetField("_instancesCreated", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                    if (field != null)
                    {
                        // The field is static, hence the null target. A field that is not an int
                        // makes the cast throw; this is caught and logged, and the count stays 0.
                        count = (int)field.GetValue(null);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("MONITORING", $"Error counting {typeName}: {ex.Message}");
            }
            return count;
        }

        /// <summary>
        /// Cleans up dead weak references
        /// </summary>
        private static void CleanupDeadReferences()
        {
            // Callers must hold _lock, and all of them do. Dead keys are copied before removal for
            // the same reason as in UntrackObject.
            var deadKeys = _trackedObjects.Keys.Where(k => !k.IsAlive).ToList();
            foreach (var deadKey in deadKeys)
            {
                _trackedObjects.Remove(deadKey);
            }
        }

        /// <summary>
        /// Generates comprehensive memory leak report
        /// </summary>
        private static void GenerateMemoryLeakReport()
        {
            var report = new StringBuilder();
            report.AppendLine("\n=== MEMORY LEAK DETECTION REPORT ===");
            report.AppendLine($"Generated: {DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}");
            report.AppendLine();

            var currentMemory = GC.GetTotalMemory(false);
            // Without a captured baseline, TryGetValue yields 0, so the change equals the whole
            // current heap.
            _baselineMemory.TryGetValue("Total", out var baselineMemory);
            var totalMemoryChange = currentMemory - baselineMemory;
            
            report.AppendLine($"Total Memory Change: {FormatBytes(totalMemoryChange)} ({(totalMemoryChange > 0 ? "+" : "")}{totalMemoryChange})");
            report.AppendLine($"Current Memory: {FormatBytes(currentMemory)}");
            report.AppendLine();

            // Check for specific object leaks
            CheckForEffectiveValueEntryLeaks(report);
            CheckForEventHandlerLeaks(report);
            CheckForAutomationPeerLeaks(report);
            CheckForBindingLeaks(report);
            CheckForLocalizationLeaks(report);
            CheckForTrackedObjectLeaks(report);

            report.AppendLine("\n=== RECOMMENDATIONS ===");
            report.AppendLine("1. Ensure all LocExtension and LocFormatExtension instances are properly disposed");
            report.AppendLine("2. Use WeakEventManager for event handlers to prevent memory leaks");
            report.AppendLine("3. Consider implementing a custom binding cleanup mechanism");
            report.AppendLine("4. Monitor automation peer creation and ensure proper cleanup");
            report.AppendLine("5. Use the MemoryLeakMonitor to track object lifecycle");
            report.AppendLine("6. Consider implementing a periodic memory cleanup routine");

            var reportText = report.ToString();
            // This write is not gated by IsEnabled, so the report prints whenever StopMonitoring
            // runs while monitoring is on.
            Console.WriteLine(reportText);
        }

        /// <summary>
        /// Checks for EffectiveValueEntry leaks
        /// </summary>
        private static void CheckForEffectiveValueEntryLeaks(StringBuilder report)
        {
            // Fixed guidance only; nothing is counted for this type.
            report.AppendLine("EffectiveValueEntry Leaks:");
            report.AppendLine("  - These are internal WPF dependency property entries");
            report.AppendLine("  - Usually caused by improper binding cleanup");
            report.AppendLine("  - Solution: Ensure all bindings are properly disposed");
            report.AppendLine();
        }

        /// <summary>
        /// Checks for event handler leaks
        /// </summary>
        private static void CheckForEventHandlerLeaks(StringBuilder report)
        {
            report.AppendLine("NotifyCollectionChangedEventHandler Leaks:");
            report.AppendLine("  - These are event handlers that aren't being unsubscribed");
            report.AppendLine("  - Usually caused by INotifyCollectionChanged subscriptions");
            report.AppendLine("  - Solution: Use WeakEventManager or ensure proper unsubscription");
            report.AppendLine();
        }

        /// <summary>
        /// Checks for automation peer leaks
        /// </summary>
        private static void CheckForAutomationPeerLeaks(StringBuilder report)
        {
            // Recounted now. The baseline defaults to 0 if it was never captured.
            var currentCount = CountAutomationPeers();
            var baselineCount = _objectCounts.ContainsKey("AutomationPeer") ? _objectCounts["AutomationPeer"] : 0;
            
            report.AppendLine("AutomationPeer Leaks:");
            report.AppendLine($"  - Baseline count: {baselineCount}");
            report.AppendLine($"  - Current count: {currentCount}");
            
            // Only an increase is flagged; a decrease shows up in the two counts alone.
            if (currentCount > baselineCount)
            {
                report.AppendLine($"  - LEAK DETECTED: +{currentCount - baselineCount} automation peers");
            }
            
            report.AppendLine("  - Solution: Ensure UI elements are properly disposed");
            report.AppendLine();
        }

        /// <summary>
        /// Checks for binding leaks
        /// </summary>
        private static void CheckForBindingLeaks(StringBuilder report)
        {
            report.AppendLine("BindingExpression Leaks:");
            report.AppendLine("  - These are WPF binding expressions that aren't being cleaned up");
            report.AppendLine("  - Usually caused by improper binding disposal");
            report.AppendLine("  - Solution: Ensure all bindings are properly disposed");
            report.AppendLine();
        }

        /// <summary>
        /// Checks for localization extension leaks
        /// </summary>
        private static void CheckForLocalizationLeaks(StringBuilder report)
        {
            CheckLocalizationExtensionLeaks(report, "LocExtension");
            CheckLocalizationExtensionLeaks(report, "LocFormatExtension");
        }

        /// <summary>
        /// Checks for localization extension leaks by type
        /// </summary>
        private static void CheckLocalizationExtensionLeaks(StringBuilder report, string typeName)
        {
            var currentCount = CountLocalizationExtensions(typeName);
            var baselineCount = _objectCounts.ContainsKey(typeName) ? _objectCounts[typeName] : 0;
            
            report.AppendLine($"{typeName} Leaks:");
            report.AppendLine($"  - Baseline count: {baselineCount}");
            report.AppendLine($"  - Current count: {currentCount}");
            
            if (currentCount > baselineCount)
            {
                report.AppendLine($"  - LEAK DETECTED: +{currentCount - baselineCount} instances");
                report.AppendLine($"  - Solution: Ensure all instances are properly disposed");
            }
            
            report.AppendLine();
        }

        /// <summary>
        /// Checks for tracked object leaks
        /// </summary>
        private static void CheckForTrackedObjectLeaks(StringBuilder report)
        {
            lock (_lock)
            {
                // Dead references are dropped first, so only tracked objects that are still alive
                // are listed.
                CleanupDeadReferences();
                
                report.AppendLine("Tracked Object Leaks:");
                report.AppendLine($"  - Tracked Objects: {_trackedObjects.Count}");
                
                if (_trackedObjects.Count > 0)
                {
                    report.AppendLine("  - Potential Memory Leaks:");
                    foreach (var trackedObject in _trackedObjects)
                    {
                        report.AppendLine($"    - {trackedObject.Value}");
                    }
                }
                
                report.AppendLine();
            }
        }

        /// <summary>
        /// Gets a formatted memory usage report
        /// </summary>
        /// <returns>Formatted memory usage string</returns>
        public static string GetMemoryLeakReport()
        {
            // Not gated by IsEnabled: the report is always built, printed and returned. Only the
            // Log line is suppressed.
            lock (_lock)
            {
                // Clean up dead references first
                CleanupDeadReferences();

                var report = new StringBuilder();
                report.AppendLine("=== Memory Leak Report ===");
                report.AppendLine($"Tracked Objects: {_trackedObjects.Count}");

                if (_trackedObjects.Count > 0)
                {
                    report.AppendLine("Potential Memory Leaks:");
                    foreach (var trackedObject in _trackedObjects)
                    {
                        report.AppendLine($"  - {trackedObject.Value}");
                    }
                }

                var reportText = report.ToString();
                Log("REPORTING", "Memory leak report generated");
                Console.WriteLine(reportText);
                return reportText;
            }
        }

        /// <summary>
        /// Formats bytes into human readable format
        /// </summary>
        /// <param name="bytes">Number of bytes</param>
        /// <returns>Formatted string</returns>
        public static string FormatBytes(long bytes)
        {
            // Units stop at GB, so larger values stay in GB. Negative values never enter the loop:
            // -2048 gives "-2048 B".
            string[] sizes = { "B", "KB", "MB", "GB" };
            double len = bytes;
            int order = 0;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }
            // "0.##" keeps up to two decimals and drops trailing zeros. 1536 gives "1.5 KB" and
            // 1048576 gives "1 MB".
            return $"{len:0.##} {sizes[order]}";
        }

        /// <summary>
        /// Forces cleanup and logs before/after memory usage
        /// </summary>
        public static void ForceCleanup()
        {
            // Not gated by IsEnabled. The collections always run, even when the log lines are
            // suppressed.
            Log("CLEANUP", "Starting forced cleanup");
            
            var beforeMemory = GC.GetTotalMemory(false);
            
            // Clean up dead references
            BindingCleanupHelper.CleanupDeadReferences();
            
            // Force garbage collection
            GC.Collect();
            // Same two-pass collection as ForceGCAndLog.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            
            var afterMemory = GC.GetTotalMemory(false);
            var freedMemory = beforeMemory - afterMemory;
            
            Log("CLEANUP", $"Forced cleanup completed");
            Log("CLEANUP", $"Memory freed: {FormatBytes(freedMemory)}");
            LogMemoryUsage("Forced Memory Leak Cleanup");
        }

        /// <summary>
        /// Enables memory leak monitoring
        /// </summary>
        public static void Enable()
        {
            // Set before logging so the message itself can appear.
            _isEnabled = true;
            Log("MONITORING", "Memory leak monitoring enabled");
        }

        /// <summary>
        /// Disables memory leak monitoring
        /// </summary>
        public static void Disable()
        {
            // Logged before clearing the flag, because Log is silent once _isEnabled is false.
            if (_isEnabled)
            {
                Log("MONITORING", "Memory leak monitoring disabled");
            }
            _isEnabled = false;
        }

        /// <summary>
        /// Safely disposes objects that implement IDisposable with detailed logging
        /// </summary>
        /// <param name="obj">Object to dispose</param>
        /// <param name="description">Description of the object</param>
        public static void SafeDispose(object obj, string description)
        {
            // When IsEnabled is false the object is still disposed; only the log lines are suppressed.
            if (obj == null)
                return;

            try
            {
                if (obj is IDisposable disposable)
                {
                    disposable.Dispose();
                    Log("DISPOSAL", $"Safely disposed: {description}");
                }
                else
                {
                    Log("DISPOSAL", $"Object is not disposable: {description}");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Dispose are logged and not rethrown.
                Log("DISPOSAL", $"Error disposing {description}: {ex.Message}");
            }
        }

        #endregion
    }
}
