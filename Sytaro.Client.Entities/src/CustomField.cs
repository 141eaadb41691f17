using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// One custom field value of an entity with the definition it belongs to; IsDefault shows the
    /// definition's default value instead of Value.
    /// </summary>
    [DataContract]
    public class CustomField : ReactiveObject
    {
        private CustomFieldDefinition _definition;
        private bool _isDefault;
        private string _value;

        [DataMember]
        public CustomFieldDefinition Definition { get => _definition; set => this.RaiseAndSetIfChanged(ref _definition, value); }

        [DataMember]
        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        [DataMember]
        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }
    }
}
