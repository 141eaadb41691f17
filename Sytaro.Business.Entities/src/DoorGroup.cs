/*
 * Defines a named set of doors that belongs to an organization, with custom fields and a delete
 * flag. It links to doors and to credential privileges through two collections. DoorGroupId and
 * DoorGroupName are exposed as the generic EntityId and EntityName. Index attributes build
 * composite indexes that start with OrganizationGuid, so per-organization lookups can also filter
 * on DeleteFlag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class DoorGroup : CustomFieldsEntityBase, ICustomFieldsEntity, IIdentifiableEntity, IObjectWithState, IRemovableEntity, IDateTrackable
    {
        private ICollection<Door> _assignedDoors;
        private ICollection<CredentialDoorGroupPrivilege> _assignedCredentialDoorGroupPrivileges;

        /// <summary>
        /// Only the door collection starts as an empty list; AssignedCredentialDoorGroupPrivileges
        /// stays null until it is assigned, so callers must check it before enumerating.
        /// </summary>
        public DoorGroup()
        {
            _assignedDoors = new List<Door>();
        }

        [DataMember]
        [Key]
        public int DoorGroupId { get; set; }

        /// <summary>
        /// Capped at 255 characters and indexed, for lookups by an outside identifier.
        /// </summary>
        [Index("IX_DoorGroups_ExternalId")]
        [MaxLength(255)]
        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string DoorGroupName { get; set; }

        /// <summary>
        /// Virtual and without DataMember: EF can override it for lazy loading, but the data
        /// contract does not serialize the doors.
        /// </summary>
        public virtual ICollection<Door> AssignedDoors
        {
            get { return _assignedDoors; }
            set { _assignedDoors = value; }
        }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public int EntityId
        {
            get { return DoorGroupId; }
            set { DoorGroupId = value; }
        }

        public string EntityName
        {
            get { return DoorGroupName; }
        }

        /// <summary>
        /// Second column, after OrganizationGuid, in both composite indexes named here.
        /// </summary>
        [Index("IX_DoorGroups_DeleteFlag")]
        [Index("IX_DoorGroups_OrganizationGuid_DeleteFlag", 2)]
        [Index("IX_DoorGroups_OrganizationGuid_ShareWithChildrenOrgs", 2)]
        [DataMember]
        public bool DeleteFlag { get; set; }

        [DataMember]
        public int? OrganizationId { get; set; }

        [Index("IX_DoorGroups_OrganizationGuid")]
        [Index("IX_DoorGroups_OrganizationGuid_DeleteFlag", 1)]
        [Index("IX_DoorGroups_OrganizationGuid_ShareWithChildrenOrgs", 1)]
        [DataMember]
        public Guid OrganizationGuid { get; set; }

        [Index("IX_DoorGroups_CreatedDateTime")]
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [Index("IX_DoorGroups_ModifiedDateTime")]
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        
        [DataMember]
        public virtual ICollection<CredentialDoorGroupPrivilege> AssignedCredentialDoorGroupPrivileges
        {
            get { return _assignedCredentialDoorGroupPrivileges; }
            set { _assignedCredentialDoorGroupPrivileges = value; }
        }

        [DataMember]
        public bool AutoEnroll { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Serialized for clients but not mapped to any column.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string OrganizationName { get; set; }

        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }
    }
}
