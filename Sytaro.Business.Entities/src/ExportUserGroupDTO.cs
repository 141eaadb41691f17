using System;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// One user group as written to an export file: the columns the user group import reads.
    /// </summary>
    [DataContract]
    public class ExportUserGroupDTO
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
    }
}
