/*
 * Supplies a one-way WPF binding from a localization key to the shared TranslationSource indexer,
 * for use as a XAML markup extension. The constructor builds the binding, ProvideValue turns it
 * into a binding expression for the target and hands that to BindingCleanupHelper, and Dispose
 * tears the binding down once. Static counters shared by all instances feed MemoryLeakMonitor with
 * created, disposed and active totals. After disposal, ProvideValue returns an empty string
 * instead of binding.
 */
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.Extensions.Localization;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Sytaro.Localization
{
    public class LocExtension : MarkupExtension, IDisposable
    {
        private Binding _binding;
        private WeakReference _targetObject;
        private BindingExpression _bindingExpression;
        /// <summary>
        /// Shared by every instance; the active count is created minus disposed, so 5 created and 2
        /// disposed logs 3 active.
        /// </summary>
        private static int _instancesCreated = 0;
        private static int _instancesDisposed = 0;
        private bool disposed = false;

        public LocExtension(string name)
        {
            // The bracketed path reads the indexer, so a key of Save binds to
            // TranslationSource.Instance["Save"]; OneWay lets changes flow only from source to
            // target.
            this._binding = new Binding("[" + name + "]")
            {
                Mode = BindingMode.OneWay,
                Source = TranslationSource.Instance
            };
            
            _instancesCreated++;
            var activeCount = _instancesCreated - _instancesDisposed;
            MemoryLeakMonitor.LogObjectCreation("LOCALIZATION", nameof(LocExtension), name, _instancesCreated, activeCount);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Check if this extension has been disposed to prevent late binding
            if (disposed)
            {
                return string.Empty;
            }

            // Store weak reference to target object for cleanup
            var provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (provideValueTarget != null)
            {
                // Held weakly so this extension alone does not keep the target element alive.
                _targetObject = new WeakReference(provideValueTarget.TargetObject);
                MemoryLeakMonitor.LogTargetSet("LOCALIZATION", nameof(LocExtension), provideValueTarget.TargetObject?.GetType().Name ?? "Unknown");
            }

            // Create the binding expression and store reference
            var result = _binding.ProvideValue(serviceProvider);
            
            // Store the binding expression for explicit cleanup
            if (result is BindingExpression bindingExpression)
            {
                // Only a BindingExpression is kept and tracked; any other result is returned
                // untracked. The target passed on may be null if no IProvideValueTarget was
                // available or the weak reference has been collected.
                _bindingExpression = bindingExpression;
                
                // Use the centralized cleanup helper for better tracking
                BindingCleanupHelper.TrackBinding(_targetObject?.Target, bindingExpression);
            }
            
            MemoryLeakMonitor.LogOperationComplete("LOCALIZATION", nameof(LocExtension), "ProvideValue");
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done the cleanup, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag lets the body run only once; with disposing false, as from the
        /// finalizer, it only marks the instance disposed and touches no other objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Log memory state before cleanup
                    MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocExtension)} disposing");
                    var beforeMemory = GC.GetTotalMemory(false);
                    
                    // Clean up the binding expression first
                    if (_bindingExpression != null)
                    {
                        // If either update throws, the exception is logged, _bindingExpression
                        // stays set, and disposal carries on with the binding.
                        try
                        {
                            _bindingExpression.UpdateTarget();
                            _bindingExpression.UpdateSource();
                            // Note: Cannot modify Source as it's read-only
                            _bindingExpression = null;
                            MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocExtension)} binding expression cleared");
                        }
                        catch (Exception ex)
                        {
                            MemoryLeakMonitor.Log("LOCALIZATION", $"Error clearing binding expression: {ex.Message}");
                        }
                    }
                    
                    // Explicitly clear bindings
                    if (_binding != null)
                    {
                        try
                        {
                            _binding.Source = null;
                        }
                        catch (InvalidOperationException)
                        {
                            // A binding that has been used is sealed; its Source cannot change.
                        }
                        // Dropped even when the sealed binding kept its Source.
                        _binding = null;
                        MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocExtension)} binding source cleared");
                    }
                    
                    // Clear weak reference
                    _targetObject = null;
                    
                    // Track disposal
                    _instancesDisposed++;
                    var afterMemory = GC.GetTotalMemory(false);
                    // GetTotalMemory(false) does not force a collection, so this difference is
                    // approximate and can be zero or negative.
                    var memoryFreed = beforeMemory - afterMemory;
                    var activeCount = _instancesCreated - _instancesDisposed;
                    MemoryLeakMonitor.LogObjectDisposal("LOCALIZATION", nameof(LocExtension), _instancesDisposed, activeCount, memoryFreed);
                    MemoryLeakMonitor.LogMemoryUsage($"{nameof(LocExtension)} Disposal");
                }
                
                disposed = true;
            }
        }

        // Finalizer to ensure cleanup
        ~LocExtension()
        {
            MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocExtension)} finalizer called");
            
            // Track finalizer disposal
            if (!disposed)
            {
                // Dispose(true) suppresses finalization, so this path normally runs only for
                // instances never disposed; counting them here keeps the active total in step.
                _instancesDisposed++;
                MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocExtension)} finalizer called - Total disposed: {{0}}", _instancesDisposed);
            }
            
            Dispose(false);
        }
    }
}
