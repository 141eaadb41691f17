/*
 * A XAML markup extension that binds a property to the entry named by its argument in
 * TranslationSource.Instance and registers the resulting binding expression with
 * BindingCleanupHelper. The constructor builds a one-way indexer binding. ProvideValue lets that
 * binding create its expression on the target and records target and expression through weak
 * references. Dispose runs the expression's two update calls, drops those references and detaches
 * the binding's source, after which ProvideValue returns an empty string instead of a binding.
 */
using Sytaro.LandeLin.Support;
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Sytaro.LandeLin.Extensions.Localization
{
        /// <summary>
    /// Memory-safe replacement for LocExtension that properly cleans up bindings
    /// </summary>
    public class MemorySafeLocExtension : MarkupExtension, IDisposable
    {
        private Binding _binding;
        /// <summary>
        /// Weak, so this extension keeps neither the target element nor its binding expression
        /// alive.
        /// </summary>
        private WeakReference _targetObject;
        private WeakReference _bindingExpressionRef;
        /// <summary>
        /// Process-wide counters, read only to build log messages.
        /// </summary>
        private static int _instancesCreated = 0;
        private static int _instancesDisposed = 0;

        public MemorySafeLocExtension(string name)
        {
            // Indexer path: for name "Title" the path is "[Title]", read from the indexer of
            // TranslationSource.Instance; OneWay sends changes from the source to the target only.
            _binding = new Binding("[" + name + "]")
            {
                Mode = BindingMode.OneWay,
                Source = Core.Localization.TranslationSource.Instance
            };

            _instancesCreated++;
            MemoryLeakMonitor.Log("LOCALIZATION",
                $"MemorySafeLocExtension created for '{name}' - Total instances: {_instancesCreated} - {DateTime.Now:HH:mm:ss.fff}");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // After Dispose, _binding is null, so this early return also keeps the call below from
            // failing.
            if (disposed) return string.Empty;

            // Store weak reference to the target object
            var provideValueTargetService = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            // Without this service no target is recorded and the tracking below is skipped.
            if (provideValueTargetService != null)
            {
                _targetObject = new WeakReference(provideValueTargetService.TargetObject);
                MemoryLeakMonitor.Log("LOCALIZATION",
                    $"MemorySafeLocExtension target set: {provideValueTargetService.TargetObject?.GetType().Name} - {DateTime.Now:HH:mm:ss.fff}");
            }

            // Get the binding expression
            var resultValue = _binding.ProvideValue(serviceProvider);

            // Track the binding for cleanup
            var bindingExpression = resultValue as BindingExpression;
            // Binding.ProvideValue returns a BindingExpression only when applied to a dependency
            // property of a dependency object; elsewhere, such as inside a template, it returns
            // the Binding itself and the cast gives null.
            if (bindingExpression != null)
            {
                _bindingExpressionRef = new WeakReference(bindingExpression);

                // Track this binding for cleanup when target is disposed
                if (_targetObject?.Target != null)
                {
                    // Reached only when the target was recorded and is still alive.
                    BindingCleanupHelper.TrackBinding(_targetObject.Target, bindingExpression);
                }
            }

            return resultValue;
        }

        /// <summary>
        /// Also read by ProvideValue; it is set whether disposal came from Dispose or from the
        /// finalizer.
        /// </summary>
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released everything, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    MemoryLeakMonitor.Log("LOCALIZATION",
                        $"MemorySafeLocExtension disposing - {DateTime.Now:HH:mm:ss.fff}");

                    // Get memory before cleanup
                    var beforeMemory = GC.GetTotalMemory(false);

                    // Clear binding expression
                    var bindingExpression = _bindingExpressionRef?.Target as BindingExpression;
                    if (bindingExpression != null)
                    {
                        try
                        {
                            bindingExpression.UpdateTarget();
                            bindingExpression.UpdateSource();
                            MemoryLeakMonitor.Log("LOCALIZATION",
                                "Binding expression cleaned successfully");
                        }
                        catch (Exception ex)
                        {
                            MemoryLeakMonitor.Log("LOCALIZATION",
                                $"Error cleaning binding expression: {ex.Message}");
                        }
                    }

                    // Clear references
                    _bindingExpressionRef = null;

                    // Clear binding source reference
                    if (_binding != null)
                    {
                        try
                        {
                            _binding.Source = null;
                        }
                        catch (InvalidOperationException)
                        {
                            // A binding that has already been used is sealed and keeps its source.
                        }
                        // Set to null even when the source could not be cleared, so later
                        // ProvideValue calls rely on the disposed check.
                        _binding = null;
                        MemoryLeakMonitor.Log("LOCALIZATION",
                            "Binding source cleared");
                    }

                    // Clear target reference
                    _targetObject = null;

                    _instancesDisposed++;

                    // Get memory after cleanup
                    var afterMemory = GC.GetTotalMemory(false);
                    // An estimate only, as GetTotalMemory(false) forces no collection.
                    var memoryFreed = beforeMemory - afterMemory;

                    MemoryLeakMonitor.Log("LOCALIZATION",
                        $"MemorySafeLocExtension disposed - Memory freed: {MemoryLeakMonitor.FormatBytes(memoryFreed)} - Total disposed: {_instancesDisposed}");

                    // Force memory logging after disposal
                    MemoryLeakMonitor.LogMemoryUsage("MemorySafeLocExtension Disposal");
                }

                // Set outside the disposing branch, so a finalizer run also marks the instance
                // disposed without touching other objects.
                disposed = true;
            }
        }

        ~MemorySafeLocExtension()
        {
            // Passes false so that managed objects, which may already have been finalized, are
            // left alone.
            Dispose(false);
        }
    }
}
