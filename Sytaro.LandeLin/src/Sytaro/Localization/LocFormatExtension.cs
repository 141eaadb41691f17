/*
 * Builds a one-way MultiBinding whose first child reads a format string from the TranslationSource
 * indexer and whose next eight children read values from bound properties, and lets MultiConverter
 * compose them into the displayed text. Setup must run before the Path and Prop setters, because
 * each setter edits a binding that Setup has already given a path and then re-seats it at a fixed
 * index of the MultiBinding. ProvideValue creates and tracks the expression, and Dispose clears
 * sources and the child list once. Static counters shared by all instances report created,
 * disposed and active totals to MemoryLeakMonitor.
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
    public class LocFormatExtension : MarkupExtension, IDisposable
    {
        /// <summary>
        /// Child order is fixed: index 0 is formatBinding and indices 1 to 8 are prop0Binding to
        /// prop7Binding; MultiConverter treats index 0 as the format and the rest as {0} to {7}.
        /// </summary>
        private MultiBinding _multiBinding;
        private WeakReference _targetObject;
        private BindingExpression _bindingExpression;
        private static int _instancesCreated = 0;
        private static int _instancesDisposed = 0;
        private bool disposed = false;
        /// <summary>
        /// Created by field initializers before any constructor body runs, so Setup always finds
        /// them non-null; their Path is null until Setup assigns one.
        /// </summary>
        private Binding formatBinding = new Binding();
        private Binding prop0Binding = new Binding();
        private Binding prop1Binding = new Binding();
        private Binding prop2Binding = new Binding();
        private Binding prop3Binding = new Binding();
        private Binding prop4Binding = new Binding();
        private Binding prop5Binding = new Binding();
        private Binding prop6Binding = new Binding();
        private Binding prop7Binding = new Binding();

        /// <summary>
        /// Only mirrors the value handed to prop0Binding.
        /// </summary>
        private object _source = null;

        public LocFormatExtension()
        {
            // With no key, the format path stays empty until the Path property is set, as XAML
            // does after construction.
            Setup();
            _instancesCreated++;
            var activeCount = _instancesCreated - _instancesDisposed;
            MemoryLeakMonitor.LogObjectCreation("LOCALIZATION", nameof(LocFormatExtension), "default", _instancesCreated, activeCount);
        }

        public LocFormatExtension(string name)
        {
            Setup(name);
            _instancesCreated++;
            var activeCount = _instancesCreated - _instancesDisposed;
            MemoryLeakMonitor.LogObjectCreation("LOCALIZATION", nameof(LocFormatExtension), name, _instancesCreated, activeCount);
        }

        /// <summary>
        /// Builds a fresh MultiBinding and adds the nine child bindings in order; properties
        /// assigned afterwards modify these same Binding objects.
        /// </summary>
        public void Setup(string name = null)
        {
            this._multiBinding = new MultiBinding()
            {
                Mode = BindingMode.OneWay
            };

            this.formatBinding.NotifyOnTargetUpdated = true;
            // An empty PropertyPath is created so that this method and the Path and Prop setters
            // can assign Path.Path in place.
            if (this.formatBinding.Path == null) this.formatBinding.Path = new PropertyPath(null);
            // Wraps the key in brackets for the indexer, so a key of Count becomes [Count] on
            // TranslationSource.Instance.
            if (name != null) this.formatBinding.Path.Path = "[" + name + "]";
            this.formatBinding.Mode = BindingMode.OneWay;
            this.formatBinding.Source = TranslationSource.Instance;
            
            this._multiBinding.Bindings.Add(this.formatBinding);

            Binding[] propBindings = { this.prop0Binding, this.prop1Binding, this.prop2Binding, this.prop3Binding,
                this.prop4Binding, this.prop5Binding, this.prop6Binding, this.prop7Binding };

            foreach (var propBinding in propBindings)
            {
                if (propBinding.Path == null) propBinding.Path = new PropertyPath(null);
                propBinding.NotifyOnTargetUpdated = true;
                propBinding.Mode = BindingMode.OneWay;
                // Shown when a property path cannot be resolved, matching the "?" the converter
                // uses for null and missing arguments.
                propBinding.FallbackValue = "?";

                this._multiBinding.Bindings.Add(propBinding);
            }

            this._multiBinding.Converter = new MultiConverter();
        }

        public Object Source
        {
            get { return _source; }
            set
            {
                _source = value;
                // Only prop0Binding receives this source; prop1Binding to prop7Binding have no
                // Source, so they resolve against the target's DataContext as WPF bindings without
                // a source do.
                this.prop0Binding.Source = value;
            }
        }

        public PropertyPath Path
        {
            get
            {
                return formatBinding.Path;
            }
            set
            {
                // Takes a plain key and adds the brackets, so Path="Title" reads
                // TranslationSource.Instance["Title"]; a null value throws here.
                this.formatBinding.Path.Path = "[" + value.Path + "]";

                // Replaces slot 0 with the same binding object, keeping it first so the converter
                // still reads it as the format.
                this._multiBinding.Bindings.RemoveAt(0);
                this._multiBinding.Bindings.Insert(0, this.formatBinding);
            }
        }


        public PropertyPath Prop0
        {
            get
            {
                return prop0Binding.Path;
            }
            set
            {
                // Unlike Path, the property path is copied without brackets. Prop0 sits in slot 1
                // and fills {0}; in general PropN sits in slot N+1 and fills {N}, so Prop3 is slot
                // 4 and {3}.
                this.prop0Binding.Path.Path = value.Path;

                this._multiBinding.Bindings.RemoveAt(1);
                this._multiBinding.Bindings.Insert(1, this.prop0Binding);
            }
        }

        public PropertyPath Prop1
        {
            get
            {
                return prop1Binding.Path;
            }
            set
            {
                this.prop1Binding.Path.Path = value.Path;

                this._multiBinding.Bindings.RemoveAt(2);
                this._multiBinding.Bindings.Insert(2, this.prop1Binding);
            }
        }

        public PropertyPath Prop2
        {
            get
            {
                return prop2Binding.Path;
            }
            set
            {
                this.prop2Binding.Path.Path = value.Path;

                this._multiBinding.Bindings.RemoveAt(3);
                this._multiBinding.Bindings.Insert(3, this.prop2Binding);
            }
        }

        public PropertyPath Prop3
        {
            get
            {
                return prop3Binding.Path;
            }
            set
            {
                this.prop3Binding.Path.Path = value.Path;

                this._multiBinding.Bindings.RemoveAt(4);
                this._multiBinding.Bindings.Insert(4, this.prop3Binding);
            }
        }

        public PropertyPath Prop4
        {
            get
            {
                return prop4Binding.Path;
            }
            set
            {
                this.prop4Binding.Path.Path = value.Path;

                this._multiBinding.Bindings.RemoveAt(5);
                this._multiBinding.Bindings.Insert(5, this.prop4Binding);
            }
        }

        public PropertyPath Prop5
        {
            get
            {
                return prop5Binding.Path;
            }
            set
            {
                this.prop5Binding.Path.Path = value.Path;

                this._multiBinding.Bindings.RemoveAt(6);
                this._multiBinding.Bindings.Insert(6, this.prop5Binding);
            }
        }

        public PropertyPath Prop6
        {
            get
            {
                return prop6Binding.Path;
            }
            set
            {
                this.prop6Binding.Path.Path = value.Path;

                this._multiBinding.Bindings.RemoveAt(7);
                this._multiBinding.Bindings.Insert(7, this.prop6Binding);
            }
        }

        public PropertyPath Prop7
        {
            get
            {
                return prop7Binding.Path;
            }
            set
            {
                this.prop7Binding.Path.Path = value.Path;

                // Slot 8 is the last child, so placeholders above {7} only ever get the
                // converter's "?" padding.
                this._multiBinding.Bindings.RemoveAt(8);
                this._multiBinding.Bindings.Insert(8, this.prop7Binding);
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Check if this extension has been disposed to prevent late binding
            if (disposed)
            {
                // After disposal no binding is created and the target gets empty text.
                return string.Empty;
            }

            // Store weak reference to target object for cleanup
            var provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (provideValueTarget != null)
            {
                // Weak, so the extension does not keep the target alive.
                _targetObject = new WeakReference(provideValueTarget.TargetObject);
                MemoryLeakMonitor.LogTargetSet("LOCALIZATION", nameof(LocFormatExtension), provideValueTarget.TargetObject?.GetType().Name ?? "Unknown");
            }

            // Create the binding expression and store reference
            var result = _multiBinding.ProvideValue(serviceProvider);
            
            // Store the binding expression for explicit cleanup
            if (result is BindingExpression bindingExpression)
            {
                // Kept for Dispose and passed to BindingCleanupHelper with the target, which may
                // be null if none was provided or it was collected.
                _bindingExpression = bindingExpression;
                
                // Use the centralized cleanup helper for better tracking
                BindingCleanupHelper.TrackBinding(_targetObject?.Target, bindingExpression);
            }

            MemoryLeakMonitor.LogOperationComplete("LOCALIZATION", nameof(LocFormatExtension), "ProvideValue");
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is no longer needed after the full cleanup.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once per instance; with disposing false, as from the finalizer, it only sets the
        /// flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Log memory state before cleanup
                    MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocFormatExtension)} disposing");
                    var beforeMemory = GC.GetTotalMemory(false);
                    
                    // Clean up the binding expression first
                    if (_bindingExpression != null)
                    {
                        // A failure here is logged and leaves _bindingExpression set, but cleanup
                        // of the child bindings still follows.
                        try
                        {
                            _bindingExpression.UpdateTarget();
                            _bindingExpression.UpdateSource();
                            // Note: Cannot modify Source as it's read-only
                            _bindingExpression = null;
                            MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocFormatExtension)} binding expression cleared");
                        }
                        catch (Exception ex)
                        {
                            MemoryLeakMonitor.Log("LOCALIZATION", $"Error clearing binding expression: {ex.Message}");
                        }
                    }
                    
                    // Explicitly clear bindings
                    try
                    {
                    // All clears share one try, so the first sealed binding that throws skips
                    // every clear after it, including the child-list clear, and the catch drops
                    // the MultiBinding instead.
                    if (formatBinding != null)
                        formatBinding.Source = null;
                    if (prop0Binding != null)
                        prop0Binding.Source = null;
                    if (prop1Binding != null)
                        prop1Binding.Source = null;
                    if (prop2Binding != null)
                        prop2Binding.Source = null;
                    if (prop3Binding != null)
                        prop3Binding.Source = null;
                    if (prop4Binding != null)
                        prop4Binding.Source = null;
                    if (prop5Binding != null)
                        prop5Binding.Source = null;
                    if (prop6Binding != null)
                        prop6Binding.Source = null;
                    if (prop7Binding != null)
                        prop7Binding.Source = null;
                    
                    // Clear multi-binding
                    if (_multiBinding != null)
                    {
                        // Empties the child list before the reference is dropped.
                        _multiBinding.Bindings.Clear();
                        _multiBinding = null;
                        MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocFormatExtension)} multi-binding cleared");
                    }
                    }
                    catch (InvalidOperationException ex)
                    {
                        // Bindings already in use by ProvideValue are sealed and cannot be changed.
                        _multiBinding = null;
                        MemoryLeakMonitor.Log("LOCALIZATION", $"Error clearing bindings: {ex.Message}");
                    }
                    
                    // Clear weak reference
                    _targetObject = null;
                    
                    // Track disposal
                    _instancesDisposed++;
                    var afterMemory = GC.GetTotalMemory(false);
                    // Approximate, as GetTotalMemory(false) forces no collection; the result can
                    // be negative.
                    var memoryFreed = beforeMemory - afterMemory;
                    var activeCount = _instancesCreated - _instancesDisposed;
                    MemoryLeakMonitor.LogObjectDisposal("LOCALIZATION", nameof(LocFormatExtension), _instancesDisposed, activeCount, memoryFreed);
                    MemoryLeakMonitor.LogMemoryUsage($"{nameof(LocFormatExtension)} Disposal");
                }
                
                disposed = true;
            }
        }

        // Finalizer to ensure cleanup
        ~LocFormatExtension()
        {
            MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocFormatExtension)} finalizer called");
            
            // Track finalizer disposal
            if (!disposed)
            {
                // Normally reached only for instances never disposed, since Dispose(true)
                // suppresses finalization; counting them here keeps created minus disposed
                // accurate.
                _instancesDisposed++;
                MemoryLeakMonitor.Log("LOCALIZATION", $"{nameof(LocFormatExtension)} finalizer called - Total disposed: {{0}}", _instancesDisposed);
            }
            
            // Only marks the instance disposed.
            Dispose(false);
        }
    }
}
