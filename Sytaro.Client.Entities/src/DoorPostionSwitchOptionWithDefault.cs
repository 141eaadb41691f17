/*
 * Resolves the effective door position switch option from three inputs: a flag, a shared default
 * and an optional local override. The constructor wires WhenAnyValue over those inputs into
 * ToProperty. ComputedValue is thereby recalculated and notified whenever IsDefault, DefaultValue
 * or LocalValue changes.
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
    public class DoorPostionSwitchOptionWithDefault : ReactiveObject
    {
        private readonly ObservableAsPropertyHelper<DPS_Options> _computedValue;

        public DoorPostionSwitchOptionWithDefault()
        {
            // IsDefault true forces DefaultValue. Otherwise a non-null LocalValue wins, else
            // DefaultValue. For example, IsDefault false with LocalValue B and DefaultValue A
            // gives B.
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
        /// Read-only. Change it through the three inputs; there is no setter.
        /// </summary>
        public DPS_Options ComputedValue => _computedValue.Value;

        /// <summary>
        /// Nullable so that "no override" can be told apart from any real option value.
        /// </summary>
        private DPS_Options? _localValue;
        public DPS_Options? LocalValue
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

        private DPS_Options _defaultValue;
        public DPS_Options DefaultValue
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
