using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// One custom field value of an entity with the definition it belongs to; IsDefault shows the
    /// definition's default value instead of Value.
    /// </summary>
    public class CustomField : ReactiveObject
    {
        private CustomFieldDefinition _definition;
        private bool _isDefault;
        private string _value;

        public CustomFieldDefinition Definition { get => _definition; set => this.RaiseAndSetIfChanged(ref _definition, value); }

        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }
    }
}
