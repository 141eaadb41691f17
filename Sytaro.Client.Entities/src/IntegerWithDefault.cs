/*
 * Holds a nullable local integer, a default and a flag choosing between them, with change
 * notifications, plus a derived effective value.
 */
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    public class IntegerWithDefault : ReactiveObject
    {
        private int? _localValue;
        private bool _isDefault;
        private int _defaultValue;

        public int? LocalValue { get => _localValue; set => this.RaiseAndSetIfChanged(ref _localValue, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }
        
        public int DefaultValue { get => _defaultValue; set => this.RaiseAndSetIfChanged(ref _defaultValue, value); }

        public int ComputedValue 
        {
            // Recomputed on each read: IsDefault true with DefaultValue 5 gives 5; IsDefault false
            // with LocalValue null gives 0.
            get => IsDefault ? DefaultValue : LocalValue.GetValueOrDefault(); 
        }
    }
}
