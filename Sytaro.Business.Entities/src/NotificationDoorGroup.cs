/*
 * Links one notification trigger to one door group, using the same IPrivilegeItemBase mapping as
 * the door link. ParentId aliases NotificationId, PrivilegeId aliases NotificationDoorGroupId, and
 * ItemId aliases DoorGroupId. All of them are NotMapped, so they add no columns.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    public class NotificationDoorGroup : EntityBase, IPrivilegeItemBase, IIdentifiableEntity
    {
        public NotificationDoorGroup()
        {
        }

        public int NotificationDoorGroupId { get; set; }

        public int EntityId
        {
            get { return NotificationDoorGroupId; }
            set { NotificationDoorGroupId = value; }
        }

        /// <summary>
        /// Example: ids 3 and 7 give "NotificationDoorGroupId 3, DoorGroupId 7".
        /// </summary>
        public string EntityName { get { return $"{nameof(NotificationDoorGroup.NotificationDoorGroupId)} {NotificationDoorGroupId}, {nameof(NotificationDoorGroup.DoorGroupId)} {DoorGroupId}"; } }

        public int DoorGroupId { get; set; }

        /// <summary>
        /// ForeignKey ties this navigation to the DoorGroupId column.
        /// </summary>
        [ForeignKey("DoorGroupId")]
        public DoorGroup DoorGroup { get; set; }

        [DataMember]
        public int NotificationId { get; set; }

        [ForeignKey("NotificationId")]
        public NotificationTrigger Notification { get; set; }

        [NotMapped]
        public int ParentId { get { return NotificationId; } set { NotificationId = value; } }
        [NotMapped]
        public int PrivilegeId { get { return NotificationDoorGroupId; } set { NotificationDoorGroupId = value; } }
        /// <summary>
        /// Empty string when DoorGroup has not been loaded; otherwise the group's DoorGroupName,
        /// which can itself be null.
        /// </summary>
        [NotMapped]
        public string ItemName { get { return (this.DoorGroup == null) ? string.Empty : this.DoorGroup.DoorGroupName; } }
        [NotMapped]
        public int ItemId { get { return DoorGroupId; } set { DoorGroupId = value; } }
        [NotMapped]
        public PrivilegeItemType ItemType { get { return PrivilegeItemType.DoorGroup; } }
        /// <summary>
        /// NotMapped, so any ExternalId set here is never stored.
        /// </summary>
        [NotMapped]
        public string ExternalId { get; set; }
    }
}
