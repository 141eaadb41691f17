using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity NotificationEvent: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class NotificationEvent : ReactiveEntityBase
    {
        private string _notificationMessage;
        private int _notificationEventId;
        private SendState _sendState;
        private TriggerSource _triggerSource;
        private string _recipients;
        private string _triggerSourceData;
        private string _triggerData;
        private DateTime _generationDateTime;
        private DateTime _acsDateTime;
        private DateTime _lastModified;
        private int _timeToLive;
        private int? _notificationId;

        [DataMember]
        public string NotificationMessage { get => _notificationMessage; set => this.RaiseAndSetIfChanged(ref _notificationMessage, value); }

        [DataMember]
        public int NotificationEventId { get => _notificationEventId; set => this.RaiseAndSetIfChanged(ref _notificationEventId, value); }

        [DataMember]
        public SendState SendState { get => _sendState; set => this.RaiseAndSetIfChanged(ref _sendState, value); }

        [DataMember]
        public TriggerSource TriggerSource { get => _triggerSource; set => this.RaiseAndSetIfChanged(ref _triggerSource, value); }

        [DataMember]
        public string Recipients { get => _recipients; set => this.RaiseAndSetIfChanged(ref _recipients, value); }

        [DataMember]
        public string TriggerSourceData { get => _triggerSourceData; set => this.RaiseAndSetIfChanged(ref _triggerSourceData, value); }

        [DataMember]
        public string TriggerData { get => _triggerData; set => this.RaiseAndSetIfChanged(ref _triggerData, value); }

        [DataMember]
        public DateTime GenerationDateTime { get => _generationDateTime; set => this.RaiseAndSetIfChanged(ref _generationDateTime, value); }

        [DataMember]
        public DateTime AcsDateTime { get => _acsDateTime; set => this.RaiseAndSetIfChanged(ref _acsDateTime, value); }

        [DataMember]
        public DateTime LastModified { get => _lastModified; set => this.RaiseAndSetIfChanged(ref _lastModified, value); }

        [DataMember]
        public int TimeToLive { get => _timeToLive; set => this.RaiseAndSetIfChanged(ref _timeToLive, value); }

        [DataMember]
        public int? NotificationId { get => _notificationId; set => this.RaiseAndSetIfChanged(ref _notificationId, value); }


        private string _notificationName;
        /// <summary>
        /// Client only: the name of the notification that raised the event.
        /// </summary>
        public string NotificationName { get => _notificationName; set => this.RaiseAndSetIfChanged(ref _notificationName, value); }

        /// <summary>
        /// Client only: the recipients as shown.
        /// </summary>
        public string RecipientsString => Recipients;

        /// <summary>
        /// Client only: an assistance button press raised the event, so its action details can be
        /// loaded.
        /// </summary>
        public bool HasAssistanceActionDetails => TriggerSource == TriggerSource.ASSISTANCE_BUTTON;
    }
}
