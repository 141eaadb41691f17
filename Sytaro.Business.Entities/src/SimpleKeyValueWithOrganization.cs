/*
 * Pairs an integer key and text value with the assigned organization's Guid and name, and a flag
 * for sharing it with child organizations.
 */
using System;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    public class SimpleKeyValueWithOrganization
    {
        [DataMember]
        public int Key { get; set; }
        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public Guid AssignedOrganizationGuid { get; set; }
        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }
        [DataMember]
        public string AssignedOrganizationName { get; set; }
    }
}
