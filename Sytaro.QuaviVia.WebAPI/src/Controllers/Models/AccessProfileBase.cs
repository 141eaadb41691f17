/*
 * Holds the access-profile fields shared by the request and response bodies: id, name, external id
 * and data, notes, and the door and door-group privilege assignments, each marked as a data member
 * for serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class AccessProfileBase
    {
        [DataMember]
        public int AccessProfileId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        /// <summary>
        /// Neither request-to-entity conversion copies this field into the entity.
        /// </summary>
        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public IEnumerable<DoorPrivilegeAssignment> DoorPrivileges { get; set; }

        [DataMember]
        public IEnumerable<DoorGroupPrivilegeAssignment> DoorGroupPrivileges { get; set; }
    }
}
