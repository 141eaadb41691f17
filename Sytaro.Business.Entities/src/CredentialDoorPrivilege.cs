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
    /// Represents a credential door privilege entity that can be managed by the system.
    /// </summary>
    public class CredentialDoorPrivilege : EntityBase, IPrivilegeItem, IIdentifiableEntity 
    {
        #region Entity Properties

        /// <summary>
        /// Gets or sets a CredentialDoorPrivilegeId.
        /// </summary>
        [Key]
        public int CredentialDoorPrivilegeId { get; set; }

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
        /// Gets or sets a DoorId.
        /// </summary>
        [Index("IX_CredentialDoorPrivileges_DoorId")]
        [Index("IX_CredentialDoorPrivileges_CredentialId_DoorId", Order = 2)]
        public int DoorId { get; set; }

        /// <summary>
        /// Navigation for DoorId; ItemName and ItemExternalId give an empty string when it is not
        /// loaded.
        /// </summary>
        [ForeignKey("DoorId")]
        public Door Door { get; set; }

        /// <summary>
        /// Gets or sets a CredentialId.
        /// </summary>
        [Index("IX_CredentialDoorPrivileges_CredentialId")]
        [Index("IX_CredentialDoorPrivileges_CredentialId_DoorId", Order = 1)]
        [Index("IX_CredentialDoorPrivileges_CredentialId_TimeScheduleId", Order = 1)]
        public int CredentialId { get; set; }

        /// <summary>
        /// Navigation for CredentialId, which ParentId also reads and writes.
        /// </summary>
        [ForeignKey("CredentialId")]
        public Credential Credential { get; set; }

        /// <summary>
        /// Gets or sets a TimeScheduleId.
        /// </summary>
        [Index("IX_CredentialDoorPrivileges_TimeScheduleId")]
        [Index("IX_CredentialDoorPrivileges_CredentialId_TimeScheduleId", Order = 2)]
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
        /// Gets the formatted name used to identify the entity across the system
        /// </summary>
        public string EntityName
        {
            // A fixed label, the same for every row.
            get { return string.Format("Credential Door Privilege Assignment"); }
        }

        /// <summary>
        /// Gets or sets an entity Identifier represented as an integer
        /// <remarks>The identifier represents the Primary Key for the entity</remarks>
        /// </summary>
        public int EntityId
        {
            // Maps the generic entity id to CredentialDoorPrivilegeId, the same value PrivilegeId
            // exposes.
            get
            {
                return CredentialDoorPrivilegeId;
            }
            set
            {
                CredentialDoorPrivilegeId = value;
            }
        }

        #endregion Entity Identifier

        #region IPrivilegeItem Members

        /// <summary>
        /// Gets or set the ParentId - the related parent entity Id i.e. CredentialId
        /// </summary>
        [NotMapped]
        public int ParentId { get { return CredentialId; } set { CredentialId = value; } }

        /// <summary>
        /// Gets or set the PrivilegeId - the related entity Id i.e. CredentialDoorPrivilegeId
        /// </summary>
        [NotMapped]
        public int PrivilegeId { get { return CredentialDoorPrivilegeId; } set { CredentialDoorPrivilegeId = value; } }

        /// <summary>
        /// Gets Name - the name of the related Object i.e.  Door Name
        /// </summary>
        [NotMapped]
        public string ItemName { get { return Door == null ? String.Empty : Door.Name; } }

        /// <summary>
        /// Gets the external id of the target item
        /// </summary>
        [NotMapped]
        public string ItemExternalId { get { return Door == null ? String.Empty : Door.ExternalId; } }

        /// <summary>
        /// Gets or set the ItemId - the related object Id i.e. DoorId
        /// </summary>
        [NotMapped]
        public int ItemId { get { return DoorId; } set { DoorId = value; } }

        /// <summary>
        /// Gets or Sets TimeScheduleName - the name of the related time Schedule i.e. Time Schedule Name
        /// </summary>
        [NotMapped]
        public string TimeScheduleName { get { return TimeSchedule == null ? String.Empty : TimeSchedule.Name; } }

        /// <summary>
        /// Gets the PrivilegeItemType
        /// </summary>
        [NotMapped]
        public PrivilegeItemType ItemType { get { return PrivilegeItemType.Door; } }

        /// <summary>
        /// Gets the PrivilegeType
        /// </summary>
        [NotMapped]
        public PrivilegeType PrivilegeType { get { return PrivilegeType.Direct; } }

        #endregion IPrivilegeItem Members
    }
}
