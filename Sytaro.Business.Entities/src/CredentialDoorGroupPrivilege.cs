using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Enums;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;


namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Represents a credential door group privilege entity that can be managed by the system.
    /// </summary>
    public class CredentialDoorGroupPrivilege:EntityBase, IPrivilegeItem, IIdentifiableEntity
    {
        #region Entity Properties

        /// <summary>
        /// Gets or sets a CredentialDoorGroupPrivilegeId.
        /// </summary>
        [Key]
        public int CredentialDoorGroupPrivilegeId { get; set; }

        /// <summary>
        /// Gets or sets the external identifier.
        /// </summary>
        [MaxLength(255)]
        public string ExternalId { get; set; }

        /// <summary>
        /// Gets or sets the external data.
        /// </summary>
        [DataMember]
        public string ExternalData { get; set; }

        /// <summary>
        /// Gets or sets a DoorGroupId.
        /// </summary>
        [Index("IX_CredentialDoorGroupPrivileges_DoorGroupId")]
        [Index("IX_CredentialDoorGroupPrivileges_CredentialId_DoorGroupId", Order = 2)]
        public int DoorGroupId { get; set; }

        /// <summary>
        /// Navigation for DoorGroupId; ItemName and ItemExternalId read it and give an empty string
        /// when it is not loaded.
        /// </summary>
        [ForeignKey("DoorGroupId")]
        public DoorGroup DoorGroup { get; set; }

        /// <summary>
        /// Gets or sets a CredentialId.
        /// </summary>
        [Index("IX_CredentialDoorGroupPrivileges_CredentialId")]
        [Index("IX_CredentialDoorGroupPrivileges_CredentialId_DoorGroupId", Order = 1)]
        [Index("IX_CredentialDoorGroupPrivileges_CredentialId_TimeScheduleId", Order = 1)]
        public int CredentialId { get; set; }

        /// <summary>
        /// Navigation for CredentialId; ParentId reads and writes the same column.
        /// </summary>
        [ForeignKey("CredentialId")]
        public Credential Credential { get; set; }

        /// <summary>
        /// Gets or sets a TimeScheduleId.
        /// </summary>
        [Index("IX_CredentialDoorGroupPrivileges_TimeScheduleId")]
        [Index("IX_CredentialDoorGroupPrivileges_CredentialId_TimeScheduleId", Order = 2)]
        public int TimeScheduleId { get; set; }

        /// <summary>
        /// Navigation for TimeScheduleId; TimeScheduleName gives an empty string when this is not
        /// loaded.
        /// </summary>
        [ForeignKey("TimeScheduleId")]
        public TimeSchedule TimeSchedule { get; set; }

        /// <summary>
        /// Gets or sets the FirstPersonIn flag.
        /// </summary>
        public bool FirstPersonIn { get; set; }

        /// <summary>
        /// Gets or sets the PassThrough flag.
        /// </summary>
        public bool PassThrough { get; set; }

        /// <summary>
        /// Gets or sets the Toggle flag.
        /// </summary>
        public bool Toggle { get; set; }

        ///<summary>
        /// Gets or sets the Lockdown flag.
        /// </summary>
        public bool Lockdown { get; set; }

        #endregion Entity Properties

        #region Entity Identifier

        /// <summary>
        /// Gets or sets an entity Identifier represented as an integer
        /// <remarks>The identifier represents the Primary Key for the entity</remarks>
        /// </summary>
        public int EntityId
        {
            // Maps the generic entity id to this row's primary key; setting either one changes
            // both.
            get
            {
                return CredentialDoorGroupPrivilegeId;
            }
            set
            {
                CredentialDoorGroupPrivilegeId = value;
            }
        }

        /// <summary>
        /// Gets the formatted name used to identify the entity across the system
        /// </summary>
        public string EntityName
        {
            // A fixed label, the same for every row; it carries no door group or credential name.
            get { return string.Format("Credential Door Group Privilege Assignment"); }
        }

        #endregion Entity Identifier

        #region IPrivilegeItem Members

        /// <summary>
        /// Gets or Sets ParentId - the related parent entity Id i.e. CredentialId
        /// </summary>
        [NotMapped]
        public int ParentId { get { return CredentialId; } set { CredentialId = value; } }

        /// <summary>
        /// Gets or Sets PrivilegeId - the related entity Id i.e. CredentialDoorGroupPrivilegeId
        /// </summary>
        [NotMapped]
        public int PrivilegeId { get { return CredentialDoorGroupPrivilegeId; } set { CredentialDoorGroupPrivilegeId = value; } }

        /// <summary>
        /// Gets or Sets ItemId - the related object Id i.e. DoorGroupId
        /// </summary>
        [NotMapped]
        public int ItemId { get { return DoorGroupId; } set { DoorGroupId = value; } }

        /// <summary>
        /// Gets Name - the name of the related Object i.e.  Door Group Name
        /// </summary>
        [NotMapped]
        public string ItemName { get { return DoorGroup == null ? String.Empty : DoorGroup.DoorGroupName; } }

        /// <summary>
        /// Gets the external id of the target item
        /// </summary>
        [NotMapped]
        public string ItemExternalId { get { return DoorGroup == null ? String.Empty : DoorGroup.ExternalId; } }

        /// <summary>
        /// Gets or Sets TimeScheduleName - the name of the related time Schedule i.e. Time Schedule Name
        /// </summary>
        [NotMapped]
        public string TimeScheduleName { get { return TimeSchedule == null ? String.Empty : TimeSchedule.Name; } }

        /// <summary>
        /// Gets the PrivilegeItemType
        /// </summary>
        [NotMapped]
        public PrivilegeItemType ItemType {  get { return PrivilegeItemType.DoorGroup; } }

        /// <summary>
        /// Gets the PrivilegeType
        /// </summary>
        [NotMapped]
        public PrivilegeType PrivilegeType { get { return PrivilegeType.Direct; } }

        #endregion IPrivilegeItem Members
    }
}
