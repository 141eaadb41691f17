using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity SimpleGuidKeyValuePair: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class SimpleGuidKeyValuePair : ReactiveObject
    {
        private Guid _key;
        private string _value;

        [DataMember]
        public Guid Key { get => _key; set => this.RaiseAndSetIfChanged(ref _key, value); }

        [DataMember]
        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }
    }
}
