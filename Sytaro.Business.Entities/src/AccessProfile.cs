/*
 * Defines a named access profile owned by an organization. It groups door privileges and
 * door-group privileges and links to credentials. EntityId and EntityName read and write
 * AccessProfileId and Name, so shared code can handle a profile without knowing its type. Creation
 * and modification times start at the UTC moment of construction. Several Entity Framework Index
 * attributes share a name and give a column order, which builds composite indexes over the
 * organization, the delete flag and the sharing flag.
 */
namespace Sytaro.Business.Entities
{
    using global::System;
    using global::System.Collections.Generic;
    using Sytaro.Business.Entities;
    using Sytaro.Core;
    using Sytaro.Core.Enums;
    using global::System.ComponentModel.DataAnnotations;
    using global::System.ComponentModel.DataAnnotations.Schema;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Common;

    public class AccessProfile : EntityBase, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        private ICollection<AccessProfileDoorPrivilege> _doorPrivileges;
        private ICollection<AccessProfileDoorGroupPrivilege> _doorGroupPrivileges;
        /// <summary>
        /// Holds IPrivilegeItem values, which both AccessProfileDoorPrivilege and
        /// AccessProfileDoorGroupPrivilege implement, so door rows and door-group rows can sit in
        /// one list. It is never mapped, and nothing here fills it.
        /// </summary>
        private ICollection<IPrivilegeItem> _combinedPrivileges;
        /// <summary>
        /// Unlike the three lists above, the constructor leaves this unassigned, so Credentials is
        /// null until it is set or loaded.
        /// </summary>
        private ICollection<Credential> _credentials;
        public AccessProfile()
        {
            _doorPrivileges = new List<AccessProfileDoorPrivilege>();
            _doorGroupPrivileges = new List<AccessProfileDoorGroupPrivilege>();
            _combinedPrivileges = new List<IPrivilegeItem>();
            // Each timestamp takes its own DateTime.UtcNow call. Nothing here refreshes
            // ModifiedDateTime on later changes.
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        [Key]
        [DataMember]
        public int AccessProfileId { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string Name { get; set; }

        [Index("IX_AccessProfiles_ExternalId")]
        [MaxLength(255)]
        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public int? OrganizationId { get; set; }

        /// <summary>
        /// The second Index argument is the column's position in a composite index.
        /// OrganizationGuid is column 1 of two composite indexes, with DeleteFlag or
        /// ShareWithChildrenOrgs as column 2. A filter on the organization alone, or on the
        /// organization plus either flag, can use an index.
        /// </summary>
        [Index("IX_AccessProfiles_OrganizationGuid")]
        [Index("IX_AccessProfiles_OrganizationGuid_DeleteFlag", 1)]
        [Index("IX_AccessProfiles_OrganizationGuid_ShareWithChildrenOrgs", 1)]
        [DataMember]
        public Guid OrganizationGuid { get; set; }

        [Index("IX_AccessProfiles_OrganizationGuid_ShareWithChildrenOrgs", 2)]
        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        /// <summary>
        /// Not persisted, so a value set here does not survive a save and reload.
        /// </summary>
        [NotMapped]
        public string OrganizationName { get; set; }

        /// <summary>
        /// Virtual, so Entity Framework can lazy-load it. Unlike the neighboring collections, it
        /// carries no DataMember.
        /// </summary>
        public virtual ICollection<AccessProfileDoorPrivilege> DoorsPrivileges
        {
            get { return _doorPrivileges; }
            set { _doorPrivileges = value; }
        }

        [DataMember]
        public virtual ICollection<AccessProfileDoorGroupPrivilege> DoorGroupPrivileges
        {
            get { return _doorGroupPrivileges; }
            set {_doorGroupPrivileges = value; }
        }
        [NotMapped]
        public ICollection<IPrivilegeItem> CombinedPrivileges
        {
            get { return _combinedPrivileges; }
            set { _combinedPrivileges = value; }
        }
        [DataMember]
        public virtual ICollection<Credential> Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        /// <summary>
        /// EntityId and EntityName alias AccessProfileId and Name, so setting one changes the
        /// other.
        /// </summary>
        [DataMember]
        public int EntityId
        {
            get { return AccessProfileId; }
            set { AccessProfileId = value; }
        }

        [DataMember]
        public string EntityName
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// Indexed on its own, and as column 2 of the composite index led by OrganizationGuid.
        /// </summary>
        [Index("IX_AccessProfiles_DeleteFlag")]
        [Index("IX_AccessProfiles_OrganizationGuid_DeleteFlag", 2)]
        [DataMember]
        public bool DeleteFlag { get; set; }

        [Index("IX_AccessProfiles_CreatedDateTime")]
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [Index("IX_AccessProfiles_ModifiedDateTime")]
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}
