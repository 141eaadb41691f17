using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ExportDoorGroupDTO: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ExportDoorGroupDTO : ReactiveObject
    {
        private bool _forceUpdate;
        private string _externalId;
        private string _doorGroupName;
        private string _notes;
        private string _doorList;
        private bool _enableAutoEnroll;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private string _accessProfileList;
        private string _accessProfileTimeScheduleName;

        [DataMember]
        public bool ForceUpdate { get => _forceUpdate; set => this.RaiseAndSetIfChanged(ref _forceUpdate, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string DoorGroupName { get => _doorGroupName; set => this.RaiseAndSetIfChanged(ref _doorGroupName, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public string DoorList { get => _doorList; set => this.RaiseAndSetIfChanged(ref _doorList, value); }

        [DataMember]
        public bool EnableAutoEnroll { get => _enableAutoEnroll; set => this.RaiseAndSetIfChanged(ref _enableAutoEnroll, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public string AccessProfileList { get => _accessProfileList; set => this.RaiseAndSetIfChanged(ref _accessProfileList, value); }

        [DataMember]
        public string AccessProfileTimeScheduleName { get => _accessProfileTimeScheduleName; set => this.RaiseAndSetIfChanged(ref _accessProfileTimeScheduleName, value); }
    }
}
