using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity NotificationTrigger: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class NotificationTrigger : ReactiveEntityBase
    {
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private bool _isPaused;
        private int _notificationId;
        private string _name;
        private TriggerType _triggerType;
        private TriggerSource _triggerSource;
        private string _triggerData;
        private int _timeToLive;
        private int _triggerScheduleId;
        private int _deliveryScheduleId;
        private int? _organizationId;
        private Guid _organizationGuid;
        private ICollection<NotificationEvent> _notificationEvents;
        private ICollection<DeviceAction> _deviceActions;
        private ICollection<ControllerAuxInputTrigger> _controllerAuxInputTriggers;

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public bool IsPaused { get => _isPaused; set => this.RaiseAndSetIfChanged(ref _isPaused, value); }

        [DataMember]
        public int NotificationId { get => _notificationId; set => this.RaiseAndSetIfChanged(ref _notificationId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public TriggerType TriggerType { get => _triggerType; set => this.RaiseAndSetIfChanged(ref _triggerType, value); }

        [DataMember]
        public TriggerSource TriggerSource { get => _triggerSource; set => this.RaiseAndSetIfChanged(ref _triggerSource, value); }

        [DataMember]
        public string TriggerData { get => _triggerData; set => this.RaiseAndSetIfChanged(ref _triggerData, value); }

        [DataMember]
        public int TimeToLive { get => _timeToLive; set => this.RaiseAndSetIfChanged(ref _timeToLive, value); }

        [DataMember]
        public int TriggerScheduleId { get => _triggerScheduleId; set => this.RaiseAndSetIfChanged(ref _triggerScheduleId, value); }

        [DataMember]
        public int DeliveryScheduleId { get => _deliveryScheduleId; set => this.RaiseAndSetIfChanged(ref _deliveryScheduleId, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public ICollection<NotificationEvent> NotificationEvents { get => _notificationEvents; set => this.RaiseAndSetIfChanged(ref _notificationEvents, value); }

        [DataMember]
        public ICollection<DeviceAction> DeviceActions { get => _deviceActions; set => this.RaiseAndSetIfChanged(ref _deviceActions, value); }

        [DataMember]
        public ICollection<ControllerAuxInputTrigger> ControllerAuxInputTriggers { get => _controllerAuxInputTriggers; set => this.RaiseAndSetIfChanged(ref _controllerAuxInputTriggers, value); }


        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        private bool _isLoading;
        /// <summary>
        /// Client only: set while the editor fills in the notification.
        /// </summary>
        public bool IsLoading { get => _isLoading; set => this.RaiseAndSetIfChanged(ref _isLoading, value); }

        /// <summary>
        /// Client only: the name the editor shows and confirms with.
        /// </summary>
        public string TriggerName => Name;

        /// <summary>
        /// Client only: the editor title, none for a notification without a name.
        /// </summary>
        public string DataTitle => Name;

        private string _additionalNotificationText;
        public string AdditionalNotificationText { get => _additionalNotificationText; set => this.RaiseAndSetIfChanged(ref _additionalNotificationText, value); }

        private int _deliveryScheduleTypeId;
        public int DeliveryScheduleTypeId { get => _deliveryScheduleTypeId; set => this.RaiseAndSetIfChanged(ref _deliveryScheduleTypeId, value); }

        private int? _userId;
        public int? UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        private int? _doorGroupId;
        public int? DoorGroupId { get => _doorGroupId; set => this.RaiseAndSetIfChanged(ref _doorGroupId, value); }

        private TimeSchedule _triggerSchedule;
        /// <summary>
        /// Client only: the time schedule TriggerScheduleId names.
        /// </summary>
        public TimeSchedule TriggerSchedule { get => _triggerSchedule; set => this.RaiseAndSetIfChanged(ref _triggerSchedule, value); }

        /// <summary>
        /// The device actions of the notification, as the editor collects them; they travel in
        /// DeviceActions.
        /// </summary>
        public TriggerActionCollection TriggerActionCollection
        {
            get => DeviceActions as TriggerActionCollection;
            set => DeviceActions = value;
        }

        /// <summary>
        /// The notification with its modification time set, handed to the update call.
        /// </summary>
        public NotificationTrigger Modified()
        {
            ModifiedDateTime = DateTime.UtcNow;
            return this;
        }
    }
}
