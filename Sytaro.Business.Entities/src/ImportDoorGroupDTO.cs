/*
 * An inbound door group row. The type is marked both Serializable and DataContract, and every
 * property carries DataMember, so the DataContract serializer includes all of them.
 */
using Sytaro.Core.Contracts;
using System;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [Serializable]
    [DataContract]
    public class ImportDoorGroupDTO
    {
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
        public string AccessProfileList { get; set; }

        [DataMember]
        public string AccessProfileTimeScheduleName { get; set; }
        /// <summary>
        /// Import flags are sent per row along with the data.
        /// </summary>
        [DataMember]
        public bool EnableAutoEnroll { get; set; }

        /// <summary>
        /// Identifies the owning organization by its Guid rather than an internal id.
        /// </summary>
        [DataMember]
        public System.Guid OrganizationGuid { get; set; }

        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        [DataMember]
        public bool ForceUpdate { get; set; }

    }
}
