using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity PropertySetting: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class PropertySetting : ReactiveObject
    {
        private string _name = string.Empty;
        private string _value = string.Empty;

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }
    }
}
