/*
 * Exposes the effective door alarm option from a local override, a shared default and an IsDefault
 * flag. WhenAnyValue watches all three, and ToProperty feeds the result into the read-only
 * ComputedValue. An editor therefore sees the effective value update as soon as any input changes.
 */
using Sytaro.Core.Enums;
using ReactiveUI;
using System.Linq;
using System.Reactive.Linq;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// UI wrapper that computes its value from either a local override or a shared default,
    /// so editors can display the effective value.
    /// </summary>
    public class DoorAlarmOptionWithDefault : ReactiveObject
    {
        private readonly ObservableAsPropertyHelper<DoorAlarmOptions> _computedValue;

        public DoorAlarmOptionWithDefault()
        {
            // Selector: when IsDefault is true, the default wins. Otherwise LocalValue is used,
            // falling back to the default when it is null. For example, IsDefault false with
            // LocalValue null and DefaultValue A gives A.
            _ = this.WhenAnyValue(
                x => x.IsDefault,
                x => x.DefaultValue,
                x => x.LocalValue,
                (i, d, l) => i ? d : (l ?? d)
                )
                .ToProperty(
                    this,
                    x => x.ComputedValue,
                    out _computedValue);
        }

        /// <summary>
        /// Read from the helper. Since WhenAnyValue emits the starting values, a new instance
        /// yields default(DoorAlarmOptions) here.
        /// </summary>
        public DoorAlarmOptions ComputedValue => _computedValue.Value;

        /// <summary>
        /// Null means no local override.
        /// </summary>
        private DoorAlarmOptions? _localValue;
        public DoorAlarmOptions? LocalValue
        {
            get
            {
                return _localValue;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _localValue, value);
            }
        }

        private bool _isDefault;
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _isDefault, value);
            }
        }

        private DoorAlarmOptions _defaultValue;
        public DoorAlarmOptions DefaultValue
        {
            get
            {
                return _defaultValue;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _defaultValue, value);
            }
        }
    }
}
