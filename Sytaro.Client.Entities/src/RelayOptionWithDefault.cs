using Sytaro.Core.Enums;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// The door's Relay_Options setting with the system default, carried in the server's
    /// PropertyWithDefault.
    /// A null LocalValue means the default applies.
    /// </summary>
    public class RelayOptionWithDefault : ReactiveObject
    {
        private Relay_Options? _localValue;
        private bool _isDefault;
        private Relay_Options _defaultValue;

        public Relay_Options? LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public Relay_Options DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }
    }
}
