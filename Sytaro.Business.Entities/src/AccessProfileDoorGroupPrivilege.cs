/*
 * Links one access profile to one door group under one time schedule, with four option flags.
 * Integer foreign keys sit beside navigation properties named by ForeignKey. The NotMapped members
 * expose them again as ParentId, PrivilegeId and ItemId, so code that handles door privileges and
 * door-group privileges alike can read either. Name lookups go through the navigation properties
 * and fall back to an empty string when those are not loaded. ItemType and PrivilegeType are fixed
 * values that tell a mixed list which kind of row this is.
 */
namespace Sytaro.Business.Entities
{
    using System;
    using Sytaro.Core;
    using Sytaro.Core.Enums;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Common;

    public class AccessProfileDoorGroupPrivilege : EntityBase, IPrivilegeItem, IIdentifiableEntity, IAccessProfileItem
    {
        [Key]
        public int AccessProfileDoorGroupPrivilegeId { get; set; }

        /// <summary>
        /// Indexed alone, and as column 1 of two composite indexes where DoorGroupId or
        /// TimeScheduleId is column 2.
        /// </summary>
        [Index("IX_AccessProfileDoorGroupPrivileges_AccessProfileId")]
        [Index("IX_AccessProfileDoorGroupPrivileges_AccessProfileId_DoorGroupId", 1)]
        [Index("IX_AccessProfileDoorGroupPrivileges_AccessProfileId_TimeScheduleId", 1)]
        public int AccessProfileId { get; set; }
        [ForeignKey("AccessProfileId")]
        public AccessProfile AccessProfile { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        public int EncodedId { get; set; }

        [Index("IX_AccessProfileDoorGroupPrivileges_DoorGroupId")]
        [Index("IX_AccessProfileDoorGroupPrivileges_AccessProfileId_DoorGroupId", 2)]
        public int DoorGroupId { get; set; }
        [ForeignKey("DoorGroupId")]
        public DoorGroup DoorGroup { get; set; }

        [Index("IX_AccessProfileDoorGroupPrivileges_TimeScheduleId")]
        [Index("IX_AccessProfileDoorGroupPrivileges_AccessProfileId_TimeScheduleId", 2)]
        public int TimeScheduleId { get; set; }
        [ForeignKey("TimeScheduleId")]
        public TimeSchedule TimeSchedule { get; set; }

        public bool FirstPersonIn { get; set; }

        public bool PassThrough { get; set; }

        public bool Toggle { get; set; }

        public bool Lockdown { get; set; }

        /// <summary>
        /// EntityId and PrivilegeId both read and write the primary key, so assigning either one
        /// changes the same value.
        /// </summary>
        public int  EntityId
        {
            get { return AccessProfileDoorGroupPrivilegeId; }
            set { AccessProfileDoorGroupPrivilegeId = value; }
        }
        public string EntityName
        {
            // A fixed label with no setter, so every instance returns the same text.
            get { return "Access Profile Door Group Privilege Assignment"; }
        }

        [NotMapped]
        public int ParentId
        {
            get { return AccessProfileId; }
            set { AccessProfileId = value; }
        }

        [NotMapped]
        public int PrivilegeId
        {
            get { return AccessProfileDoorGroupPrivilegeId; }
            set {AccessProfileDoorGroupPrivilegeId= value;}
        }

        [NotMapped]
        public int ItemId
        {
            get { return DoorGroupId; }
            set { DoorGroupId = value;}
        }

        [NotMapped]
        public string ItemName
        {
            // Returns an empty string instead of throwing when DoorGroup is not loaded. An empty
            // result can therefore mean either an unloaded navigation or a stored name that is
            // empty.
            get { return DoorGroup == null ? string.Empty : DoorGroup.DoorGroupName; }
        }

        [NotMapped]
        public string ItemExternalId
        {
            get { return DoorGroup == null ? string.Empty : DoorGroup.ExternalId; }
        }

        [NotMapped]
        public string TimeScheduleName
        {
            get { return TimeSchedule == null ? string.Empty : TimeSchedule.Name; }
        }

        [NotMapped]
        public PrivilegeItemType ItemType
        {
            // Hard-coded to DoorGroup, which sets this type apart from AccessProfileDoorPrivilege,
            // which returns Door. Both types report PrivilegeType.AccessProfile.
            get { return PrivilegeItemType.DoorGroup; }
        }

        [NotMapped]
        public PrivilegeType PrivilegeType
        {
            get { return PrivilegeType.AccessProfile; }
        }
    }
}
