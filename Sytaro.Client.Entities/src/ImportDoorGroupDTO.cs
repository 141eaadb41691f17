using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ImportDoorGroupDTO: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ImportDoorGroupDTO : ReactiveObject
    {
        private string _externalId;
        private Dictionary<string, string> _customFields = new Dictionary<string, string>();
        private string _doorGroupName;
        private string _notes;
        private string _doorList;
        private string _accessProfileList;
        private string _accessProfileTimeScheduleName;
        private bool _enableAutoEnroll;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private bool _forceUpdate;

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string DoorGroupName { get => _doorGroupName; set => this.RaiseAndSetIfChanged(ref _doorGroupName, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public string DoorList { get => _doorList; set => this.RaiseAndSetIfChanged(ref _doorList, value); }

        [DataMember]
        public string AccessProfileList { get => _accessProfileList; set => this.RaiseAndSetIfChanged(ref _accessProfileList, value); }

        [DataMember]
        public string AccessProfileTimeScheduleName { get => _accessProfileTimeScheduleName; set => this.RaiseAndSetIfChanged(ref _accessProfileTimeScheduleName, value); }

        [DataMember]
        public bool EnableAutoEnroll { get => _enableAutoEnroll; set => this.RaiseAndSetIfChanged(ref _enableAutoEnroll, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public bool ForceUpdate { get => _forceUpdate; set => this.RaiseAndSetIfChanged(ref _forceUpdate, value); }


        private string _assignedControllerExternalId;
        /// <summary>
        /// Client only: the controller column of an import file.
        /// </summary>
        public string AssignedControllerExternalId { get => _assignedControllerExternalId; set => this.RaiseAndSetIfChanged(ref _assignedControllerExternalId, value); }

        /// <summary>
        /// The extra columns of an imported file by header; they are shown, not sent.
        /// </summary>
        public Dictionary<string, string> CustomFields { get => _customFields; set => this.RaiseAndSetIfChanged(ref _customFields, value); }
    }
}
