using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity LicensedFeature: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class LicensedFeature : ReactiveObject
    {
        private string _key;
        private string _value;

        [DataMember]
        public string Key { get => _key; set => this.RaiseAndSetIfChanged(ref _key, value); }

        [DataMember]
        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }
    }
}
