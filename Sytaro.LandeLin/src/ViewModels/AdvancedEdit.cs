using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// One bulk edit: the property to change on every selected item and the value to give it.
    /// </summary>
    public class AdvancedEdit<TProperty, TValue> : ReactiveObject
    {
        private TProperty _editProperty;
        private TValue _editValue;

        public TProperty EditProperty
        {
            get => _editProperty;
            set => this.RaiseAndSetIfChanged(ref _editProperty, value);
        }

        public TValue EditValue
        {
            get => _editValue;
            set => this.RaiseAndSetIfChanged(ref _editValue, value);
        }
    }
}
