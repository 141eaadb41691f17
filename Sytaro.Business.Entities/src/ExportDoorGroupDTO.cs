/*
 * A flat door group row for export. Member doors and access profiles are packed into strings, and
 * the organization is referenced by its Guid.
 */
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    public class ExportDoorGroupDTO
    {
        [DataMember]
        public bool ForceUpdate { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string DoorGroupName { get; set; }

        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// All member doors in one string. The delimiter is not fixed here.
        /// </summary>
        [DataMember]
        public string DoorList { get; set; }

        [DataMember]
        public bool EnableAutoEnroll { get; set; }

        [DataMember]
        public System.Guid OrganizationGuid { get; set; }

        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        /// <summary>
        /// Paired with AccessProfileTimeScheduleName, which names the schedule as text.
        /// </summary>
        [DataMember]
        public string AccessProfileList { get; set; }

        [DataMember]
        public string AccessProfileTimeScheduleName { get; set; }

    }
}
