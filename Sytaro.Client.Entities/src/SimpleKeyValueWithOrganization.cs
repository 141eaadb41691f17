using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity SimpleKeyValueWithOrganization: the same data members under
    /// the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class SimpleKeyValueWithOrganization : ReactiveObject
    {
        private int _key;
        private string _value;
        private Guid _assignedOrganizationGuid;
        private bool _shareWithChildrenOrgs;
        private string _assignedOrganizationName;

        [DataMember]
        public int Key { get => _key; set => this.RaiseAndSetIfChanged(ref _key, value); }

        [DataMember]
        public string Value { get => _value; set => this.RaiseAndSetIfChanged(ref _value, value); }

        [DataMember]
        public Guid AssignedOrganizationGuid { get => _assignedOrganizationGuid; set => this.RaiseAndSetIfChanged(ref _assignedOrganizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public string AssignedOrganizationName { get => _assignedOrganizationName; set => this.RaiseAndSetIfChanged(ref _assignedOrganizationName, value); }


        private int? _organizationId;
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }
    }
}
