using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity NotificationDoor: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class NotificationDoor : ReactiveEntityBase, IPrivilegeItemBase
    {
        private int _notificationDoorId;
        private int _doorId;
        private Door _door;
        private int _notificationId;
        private NotificationTrigger _notification;
        private string _externalId;

        [DataMember]
        public int NotificationDoorId { get => _notificationDoorId; set => this.RaiseAndSetIfChanged(ref _notificationDoorId, value); }

        [DataMember]
        public int EntityId { get => NotificationDoorId; set => NotificationDoorId = value; }

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public Door Door { get => _door; set => this.RaiseAndSetIfChanged(ref _door, value); }

        [DataMember]
        public int NotificationId { get => _notificationId; set => this.RaiseAndSetIfChanged(ref _notificationId, value); }

        [DataMember]
        public NotificationTrigger Notification { get => _notification; set => this.RaiseAndSetIfChanged(ref _notification, value); }

        [DataMember]
        public int ParentId { get => NotificationId; set => NotificationId = value; }

        [DataMember]
        public int PrivilegeId { get => NotificationDoorId; set => NotificationDoorId = value; }

        [DataMember]
        public int ItemId { get => DoorId; set => DoorId = value; }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        public string ItemName { get { return (this.Door == null) ? string.Empty : this.Door.Name; } }

        public PrivilegeItemType ItemType { get { return PrivilegeItemType.Door; } }
    }
}
