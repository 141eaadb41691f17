/*
 * Pairs a local value of one type with a default of another and fixes, at construction, whether
 * the default applies and the effective value. All four values are settable afterwards with
 * ReactiveUI change notification, but nothing recomputes IsDefault or ComputedValue when the
 * others change.
 */
using ReactiveUI;
using System;

namespace Sytaro.Client.Entities
{
    [Obsolete("Client version of PropertyWithDefault isn't working due to WCF serialization issues. Using explictly defined objects")]
    public class PropertyWithDefault<T,U> : ReactiveObject
    {
        private T _localValue;
        private bool _isDefault;
        private U _defaultValue;
        private U _computedValue;

        /// <summary>
        /// Work around to avoid https://github.com/microsoft/WCF/issues/459 issue
        /// </summary>
        public PropertyWithDefault(T localValue, U defaultValue)
        {
            LocalValue = localValue;
            DefaultValue = defaultValue;
            // A local value equal to default(T), such as 0 for int or null for a reference type,
            // counts as unset.
            IsDefault = Equals(localValue, default(T));
            // Convert.ChangeType throws if localValue cannot be converted to U, e.g. T string
            // "abc" with U int.
            ComputedValue = IsDefault ? defaultValue : (U)Convert.ChangeType(localValue, typeof(U));
        }

        public T LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public U DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }

        public U ComputedValue { get => _computedValue; set => this.RaiseAndSetIfChanged(ref _computedValue, value); }
    }
}
