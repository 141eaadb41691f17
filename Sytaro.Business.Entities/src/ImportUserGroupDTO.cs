using System;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// One user group read from an import file; UserList names its users by user name, separated
    /// by '|' ("\|" for a '|' in a name), as the door group import lists doors.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ImportUserGroupDTO
    {
        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string UserGroupName { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string UserList { get; set; }

        [DataMember]
        public bool EnableAutoEnroll { get; set; }

        [DataMember]
        public Guid OrganizationGuid { get; set; }

        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        [DataMember]
        public bool ForceUpdate { get; set; }
    }
}
