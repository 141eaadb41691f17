using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity SimpleKeyValuePair: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class SimpleKeyValuePair : ReactiveObject
    {
        private int _key;
        private string _value;

        [DataMember]
        public int Key { get => _key; set => this.RaiseAndSetIfChanged(ref _key, value); }

        [DataMember]
        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }


        private int? _organizationId;
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        private string _assignedOrganizationName;
        public string AssignedOrganizationName { get => _assignedOrganizationName; set => this.RaiseAndSetIfChanged(ref _assignedOrganizationName, value); }
    }
}
