using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// One press of an assistance button: who pressed it, when, near which device, and whether the
    /// notification went out.
    /// </summary>
    [DataContract]
    public class AssistanceActionNotification : ReactiveEntityBase
    {
        private int _assistanceActionNotificationId;
        private string _actionId;
        private int _assistanceButtonConfigurationId;
        private int _userGroupId;
        private DateTime _actionDateTime;
        private string _userFirstName;
        private string _userLastName;
        private string _userEmail;
        private string _incomingMessage;
        private string _nearestDeviceDisplay;
        private string _nearestDeviceBluetoothAddress;
        private bool _notificationSent;

        [DataMember]
        public int AssistanceActionNotificationId { get => _assistanceActionNotificationId; set => this.RaiseAndSetIfChanged(ref _assistanceActionNotificationId, value); }

        [DataMember]
        public string ActionId { get => _actionId; set => this.RaiseAndSetIfChanged(ref _actionId, value); }

        [DataMember]
        public int AssistanceButtonConfigurationId { get => _assistanceButtonConfigurationId; set => this.RaiseAndSetIfChanged(ref _assistanceButtonConfigurationId, value); }

        [DataMember]
        public int UserGroupId { get => _userGroupId; set => this.RaiseAndSetIfChanged(ref _userGroupId, value); }

        [DataMember]
        public DateTime ActionDateTime { get => _actionDateTime; set => this.RaiseAndSetIfChanged(ref _actionDateTime, value); }

        [DataMember]
        public string UserFirstName { get => _userFirstName; set => this.RaiseAndSetIfChanged(ref _userFirstName, value); }

        [DataMember]
        public string UserLastName { get => _userLastName; set => this.RaiseAndSetIfChanged(ref _userLastName, value); }

        [DataMember]
        public string UserEmail { get => _userEmail; set => this.RaiseAndSetIfChanged(ref _userEmail, value); }

        [DataMember]
        public string IncomingMessage { get => _incomingMessage; set => this.RaiseAndSetIfChanged(ref _incomingMessage, value); }

        [DataMember]
        public string NearestDeviceDisplay { get => _nearestDeviceDisplay; set => this.RaiseAndSetIfChanged(ref _nearestDeviceDisplay, value); }

        [DataMember]
        public string NearestDeviceBluetoothAddress { get => _nearestDeviceBluetoothAddress; set => this.RaiseAndSetIfChanged(ref _nearestDeviceBluetoothAddress, value); }

        [DataMember]
        public bool NotificationSent { get => _notificationSent; set => this.RaiseAndSetIfChanged(ref _notificationSent, value); }
    }
}
