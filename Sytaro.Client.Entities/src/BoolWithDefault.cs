/*
 * Holds a nullable local boolean, a fallback default and a flag choosing between them, each
 * raising ReactiveUI change notifications only when its value actually changes.
 */
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    public class BoolWithDefault : ReactiveObject
    {
        private bool? _localValue;
        private bool _isDefault;
        private bool _defaultValue;

        public bool? LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        /// <summary>
        /// Setting LocalValue does not update this flag; callers keep the two consistent.
        /// </summary>
        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public bool DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }
    }
}
