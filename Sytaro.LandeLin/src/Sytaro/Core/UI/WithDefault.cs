using ReactiveUI;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// A setting that either takes a local value or falls back to a default.
    /// </summary>
    public class WithDefault<TLocal, TDefault, TComputed> : ReactiveObject
    {
        private TLocal _localValue;
        private bool _isDefault;
        private TDefault _defaultValue;

        public TLocal LocalValue
        {
            get => _localValue;
            set => this.RaiseAndSetIfChanged(ref _localValue, value);
        }

        public bool IsDefault
        {
            get => _isDefault;
            set => this.RaiseAndSetIfChanged(ref _isDefault, value);
        }

        public TDefault DefaultValue
        {
            get => _defaultValue;
            set => this.RaiseAndSetIfChanged(ref _defaultValue, value);
        }
    }
}
