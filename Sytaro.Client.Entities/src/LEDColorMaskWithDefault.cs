using Sytaro.Core.Enums;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// The door's LEDColorMask setting with the system default, carried in the server's
    /// PropertyWithDefault.
    /// A null LocalValue means the default applies.
    /// </summary>
    public class LEDColorMaskWithDefault : ReactiveObject
    {
        private LEDColorMask? _localValue;
        private bool _isDefault;
        private LEDColorMask _defaultValue;

        public LEDColorMask? LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public LEDColorMask DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }
    }
}
