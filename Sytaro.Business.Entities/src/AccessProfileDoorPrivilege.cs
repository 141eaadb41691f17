/*
 * Links one access profile to a single door under one time schedule, with the same four option
 * flags as the door-group variant. It implements IPrivilegeItem so both kinds can share a list.
 * Unlike the door-group type, most properties carry DataMember, and it does not implement
 * IAccessProfileItem. ParentId, PrivilegeId and ItemId are unmapped aliases over the keys. The
 * name properties read through the Door and TimeSchedule navigations and fall back to an empty
 * string.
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

    public class AccessProfileDoorPrivilege : EntityBase, IPrivilegeItem, IIdentifiableEntity
    {
        [DataMember]
        [Key]
        public int AccessProfileDoorPrivilegeId { get; set; }

        /// <summary>
        /// Column 1 of the profile-and-door and profile-and-schedule composite indexes. With DoorId
        /// at position 2, a lookup of one door within one profile can be served by a single index.
        /// </summary>
        [DataMember]
        [Index("IX_AccessProfileDoorPrivileges_AccessProfileId")]
        [Index("IX_AccessProfileDoorPrivileges_AccessProfileId_DoorId", 1)]
        [Index("IX_AccessProfileDoorPrivileges_AccessProfileId_TimeScheduleId", 1)]
        public int AccessProfileId { get; set; }
        [ForeignKey("AccessProfileId")]
        public AccessProfile AccessProfile { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public int EncodedId { get; set; }

        /// <summary>
        /// DoorId and the unmapped ItemId are the same value, so writing ItemId writes this foreign
        /// key.
        /// </summary>
        [DataMember]
        [Index("IX_AccessProfileDoorPrivileges_DoorId")]
        [Index("IX_AccessProfileDoorPrivileges_AccessProfileId_DoorId", 2)]
        public int DoorId { get; set; }
        [ForeignKey("DoorId")]
        public Door Door { get; set; }

        [DataMember]
        [Index("IX_AccessProfileDoorPrivileges_TimeScheduleId")]
        [Index("IX_AccessProfileDoorPrivileges_AccessProfileId_TimeScheduleId", 2)]
        public int TimeScheduleId { get; set; }
        [ForeignKey("TimeScheduleId")]
        public TimeSchedule TimeSchedule { get; set; }

        [DataMember]
        public bool FirstPersonIn { get; set; }

        [DataMember]
        public bool PassThrough { get; set; }

        [DataMember]
        public bool Toggle { get; set; }

        [DataMember]
        public bool Lockdown { get; set; }

        /// <summary>
        /// EntityId and PrivilegeId both alias AccessProfileDoorPrivilegeId. Neither carries
        /// DataMember, although the key itself does.
        /// </summary>
        public int  EntityId
        {
            get { return AccessProfileDoorPrivilegeId; }
            set { AccessProfileDoorPrivilegeId = value; }
        }

        public string EntityName
        {
            get { return "Access Profile Door Privilege Assignment"; }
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
            get { return AccessProfileDoorPrivilegeId; }
            set {AccessProfileDoorPrivilegeId= value;}
        }

        [NotMapped]
        public int ItemId
        {
            get { return DoorId; }
            set { DoorId = value;}
        }

        [NotMapped]
        public string ItemName
        {
            // Reads Door.Name. When Door is null, as when the navigation was not included, the
            // result is an empty string rather than null.
            get { return Door == null ? string.Empty : Door.Name; }
        }

        [NotMapped]
        public string ItemExternalId
        {
            get { return Door == null ? string.Empty : Door.ExternalId; }
        }

        [NotMapped]
        public string TimeScheduleName
        {
            // Uses the same empty-string fallback when TimeSchedule is not loaded. TimeScheduleId
            // still holds the key in that case.
            get { return TimeSchedule == null ? string.Empty : TimeSchedule.Name; }
        }

        [NotMapped]
        public PrivilegeItemType ItemType
        {
            // Fixed to Door. A consumer of a mixed IPrivilegeItem list can use it to tell these
            // rows from door-group rows, whose ItemId is a door group key instead.
            get { return PrivilegeItemType.Door; }
        }

        [NotMapped]
        public PrivilegeType PrivilegeType
        {
            get { return PrivilegeType.AccessProfile; }
        }


    }
}
