using Sytaro.Core.Enums;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// The door's REX_Options setting with the system default, carried in the server's
    /// PropertyWithDefault.
    /// A null LocalValue means the default applies.
    /// </summary>
    public class RequestToExitOptionWithDefault : ReactiveObject
    {
        private REX_Options? _localValue;
        private bool _isDefault;
        private REX_Options _defaultValue;

        public REX_Options? LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public REX_Options DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }
    }
}
