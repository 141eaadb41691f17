using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Makes a notification fire when an assistance button is pressed.
    /// </summary>
    [DataContract]
    public class NotificationAssistanceButtonTrigger : ReactiveEntityBase
    {
        private int _notificationAssistanceButtonTriggerId;
        private int _notificationId;
        private int _assistanceButtonConfigurationId;
        private string _buttonLabel;

        [DataMember]
        public int NotificationAssistanceButtonTriggerId { get => _notificationAssistanceButtonTriggerId; set => this.RaiseAndSetIfChanged(ref _notificationAssistanceButtonTriggerId, value); }

        [DataMember]
        public int NotificationId { get => _notificationId; set => this.RaiseAndSetIfChanged(ref _notificationId, value); }

        [DataMember]
        public int AssistanceButtonConfigurationId { get => _assistanceButtonConfigurationId; set => this.RaiseAndSetIfChanged(ref _assistanceButtonConfigurationId, value); }

        [DataMember]
        public string ButtonLabel { get => _buttonLabel; set => this.RaiseAndSetIfChanged(ref _buttonLabel, value); }
    }
}
