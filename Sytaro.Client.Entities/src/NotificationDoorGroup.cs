using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity NotificationDoorGroup: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class NotificationDoorGroup : ReactiveEntityBase, IPrivilegeItemBase
    {
        private int _notificationDoorGroupId;
        private int _doorGroupId;
        private DoorGroup _doorGroup;
        private int _notificationId;
        private NotificationTrigger _notification;
        private string _externalId;

        [DataMember]
        public int NotificationDoorGroupId { get => _notificationDoorGroupId; set => this.RaiseAndSetIfChanged(ref _notificationDoorGroupId, value); }

        [DataMember]
        public int EntityId { get => NotificationDoorGroupId; set => NotificationDoorGroupId = value; }

        [DataMember]
        public int DoorGroupId { get => _doorGroupId; set => this.RaiseAndSetIfChanged(ref _doorGroupId, value); }

        [DataMember]
        public DoorGroup DoorGroup { get => _doorGroup; set => this.RaiseAndSetIfChanged(ref _doorGroup, value); }

        [DataMember]
        public int NotificationId { get => _notificationId; set => this.RaiseAndSetIfChanged(ref _notificationId, value); }

        [DataMember]
        public NotificationTrigger Notification { get => _notification; set => this.RaiseAndSetIfChanged(ref _notification, value); }

        [DataMember]
        public int ParentId { get => NotificationId; set => NotificationId = value; }

        [DataMember]
        public int PrivilegeId { get => NotificationDoorGroupId; set => NotificationDoorGroupId = value; }

        [DataMember]
        public int ItemId { get => DoorGroupId; set => DoorGroupId = value; }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        public string ItemName { get { return (this.DoorGroup == null) ? string.Empty : this.DoorGroup.DoorGroupName; } }

        public PrivilegeItemType ItemType { get { return PrivilegeItemType.DoorGroup; } }
    }
}
