/*
 * Links one notification trigger to one door and exposes that link through IPrivilegeItemBase. The
 * interface members are NotMapped aliases over stored fields: ParentId is NotificationId,
 * PrivilegeId is this link's own id, and ItemId is DoorId. Writing to any alias therefore changes
 * the underlying column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    public class NotificationDoor : EntityBase, IPrivilegeItemBase, IIdentifiableEntity
    {
        public NotificationDoor()
        {
        }

        public int NotificationDoorId { get; set; }

        public int EntityId
        {
            get { return NotificationDoorId; }
            set { NotificationDoorId = value; }
        }

        /// <summary>
        /// Example: NotificationDoorId 5 with DoorId 12 gives "NotificationDoorId 5, DoorId 12".
        /// </summary>
        public string EntityName { get { return $"{nameof(NotificationDoor.NotificationDoorId)} {NotificationDoorId}, DoorId {DoorId}"; } }

        [DataMember]
        public int DoorId { get; set; }

        /// <summary>
        /// ForeignKey names DoorId as the column behind this navigation.
        /// </summary>
        [ForeignKey("DoorId")]
        public Door Door { get; set; }

        [DataMember]
        public int NotificationId { get; set; }

        [ForeignKey("NotificationId")]
        public NotificationTrigger Notification { get; set; }

        [NotMapped]
        public int ParentId { get { return NotificationId; } set { NotificationId = value; } }
        [NotMapped]
        public int PrivilegeId { get { return NotificationDoorId; } set { NotificationDoorId = value; } }
        /// <summary>
        /// Empty when Door has not been loaded, so the result depends on the navigation being
        /// populated.
        /// </summary>
        [NotMapped]
        public string ItemName { get { return (this.Door == null) ? string.Empty : this.Door.Name; } }
        [NotMapped]
        public int ItemId { get { return DoorId; } set { DoorId = value; } }
        /// <summary>
        /// Always empty for this item type.
        /// </summary>
        [NotMapped]
        public string TimeScheduleName { get { return ""; } }
        [NotMapped]
        public PrivilegeItemType ItemType { get {  return PrivilegeItemType.Door; } }
        [NotMapped]
        public string ExternalId { get; set; }
    }
}
