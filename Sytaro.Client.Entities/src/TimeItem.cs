using NodaTime;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A time of day offered in the time interval pickers; IsDefault marks the fixed choices such as
    /// "All Day".
    /// </summary>
    public class TimeItem : ReactiveObject
    {
        private string _displayName;
        private int _timeInMinutes;
        private LocalTime _localTime;
        private bool _isDefault;

        public string DisplayName { get => _displayName; set => this.RaiseAndSetIfChanged(ref _displayName, value); }

        public int TimeInMinutes { get => _timeInMinutes; set => this.RaiseAndSetIfChanged(ref _timeInMinutes, value); }

        public LocalTime LocalTime { get => _localTime; set => this.RaiseAndSetIfChanged(ref _localTime, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }
    }
}
