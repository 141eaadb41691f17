/*
 * Holds a local string, a default string and a flag choosing between them, each setter raising a
 * ReactiveUI notification only on an actual change.
 */
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    public class StringWithDefault : ReactiveObject
    {
        private string _localValue;
        private bool _isDefault;
        private string _defaultValue;

        public string LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        /// <summary>
        /// Independent of LocalValue; a null or empty local string does not set it.
        /// </summary>
        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public string DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }
    }
}
