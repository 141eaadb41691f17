using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// One press of an assistance button: who pressed it, when, near which device, the button
    /// and the user group it came through, and whether the notification went out. ActionId names
    /// the press; the notification events it fired carry it as their TriggerSourceData.
    /// </summary>
    [DataContract]
    public class AssistanceActionNotification : EntityBase, IIdentifiableEntity, IObjectWithState
    {
        [DataMember]
        [Key]
        public int AssistanceActionNotificationId { get; set; }

        [NotMapped]
        public int EntityId
        {
            get { return AssistanceActionNotificationId; }
            set { AssistanceActionNotificationId = value; }
        }

        [NotMapped]
        public string EntityName
        {
            get { return ActionId; }
        }

        [DataMember]
        [MaxLength(64)]
        [Index("IX_AssistanceActionNotifications_ActionId")]
        public string ActionId { get; set; }

        [DataMember]
        public int AssistanceButtonConfigurationId { get; set; }

        [DataMember]
        [Index("IX_AssistanceActionNotifications_UserGroupId")]
        public int UserGroupId { get; set; }

        [DataMember]
        public DateTime ActionDateTime { get; set; }

        [DataMember]
        public string UserFirstName { get; set; }

        [DataMember]
        public string UserLastName { get; set; }

        [DataMember]
        public string UserEmail { get; set; }

        [DataMember]
        public string IncomingMessage { get; set; }

        [DataMember]
        public string NearestDeviceDisplay { get; set; }

        [DataMember]
        public string NearestDeviceBluetoothAddress { get; set; }

        [DataMember]
        public bool NotificationSent { get; set; }
    }
}
