using Sytaro.Core.Enums;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// The door's OverwritePolicy setting with the system default, carried in the server's
    /// PropertyWithDefault.
    /// A null LocalValue means the default applies.
    /// </summary>
    public class OverwritePolicyWithDefault : ReactiveObject
    {
        private OverwritePolicy? _localValue;
        private bool _isDefault;
        private OverwritePolicy _defaultValue;

        public OverwritePolicy? LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public OverwritePolicy DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }
    }
}
