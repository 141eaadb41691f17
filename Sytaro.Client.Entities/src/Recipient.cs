using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Recipient: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Recipient : ReactiveEntityBase
    {
        private int _recipientId;
        private int _notificationId;
        private int? _userId;
        private int _deliveryScheduleId;
        private DeliveryType _deliveryType;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int RecipientId { get => _recipientId; set => this.RaiseAndSetIfChanged(ref _recipientId, value); }

        [DataMember]
        public int NotificationId { get => _notificationId; set => this.RaiseAndSetIfChanged(ref _notificationId, value); }

        [DataMember]
        public int? UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public int DeliveryScheduleId { get => _deliveryScheduleId; set => this.RaiseAndSetIfChanged(ref _deliveryScheduleId, value); }

        [DataMember]
        public DeliveryType DeliveryType { get => _deliveryType; set => this.RaiseAndSetIfChanged(ref _deliveryType, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }


        private RecipientType _recipientType;
        public RecipientType RecipientType { get => _recipientType; set => this.RaiseAndSetIfChanged(ref _recipientType, value); }

        private int? _recipientEntityId;
        /// <summary>
        /// Client only: the user or user group the recipient stands for, by RecipientType.
        /// </summary>
        public int? RecipientEntityId { get => _recipientEntityId; set => this.RaiseAndSetIfChanged(ref _recipientEntityId, value); }

        private int? _userGroupId;
        public int? UserGroupId { get => _userGroupId; set => this.RaiseAndSetIfChanged(ref _userGroupId, value); }

        private string _recipientName;
        public string RecipientName { get => _recipientName; set => this.RaiseAndSetIfChanged(ref _recipientName, value); }

        private bool _isMultipleUsers;
        public bool IsMultipleUsers { get => _isMultipleUsers; set => this.RaiseAndSetIfChanged(ref _isMultipleUsers, value); }

        private CustomObservableCollection<SimpleKeyValueWithOrganization> _users;
        public CustomObservableCollection<SimpleKeyValueWithOrganization> Users { get => _users; set => this.RaiseAndSetIfChanged(ref _users, value); }
    }
}
