using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// An assistance button users can press in the mobile credential app, and what it asks of them.
    /// </summary>
    [DataContract]
    public class AssistanceButtonConfiguration : ReactiveEntityBase
    {
        private int _assistanceButtonConfigurationId;
        private string _buttonLabel;
        private AssistanceButtonStyle _buttonStyle;
        private bool _isActive;
        private bool _requiresConfirmation;
        private string _confirmationMessage;
        private string _successMessage;
        private bool _requiresNearestDeviceAddress;
        private bool _requiresBiometrics;
        private AssistanceButtonIncomingMessageSupport _incomingMessageSupport;
        private string _notes;
        private bool _deleteFlag;

        [DataMember]
        public int AssistanceButtonConfigurationId { get => _assistanceButtonConfigurationId; set => this.RaiseAndSetIfChanged(ref _assistanceButtonConfigurationId, value); }

        [DataMember]
        public string ButtonLabel { get => _buttonLabel; set => this.RaiseAndSetIfChanged(ref _buttonLabel, value); }

        [DataMember]
        public AssistanceButtonStyle ButtonStyle { get => _buttonStyle; set => this.RaiseAndSetIfChanged(ref _buttonStyle, value); }

        [DataMember]
        public bool IsActive { get => _isActive; set => this.RaiseAndSetIfChanged(ref _isActive, value); }

        [DataMember]
        public bool RequiresConfirmation { get => _requiresConfirmation; set => this.RaiseAndSetIfChanged(ref _requiresConfirmation, value); }

        [DataMember]
        public string ConfirmationMessage { get => _confirmationMessage; set => this.RaiseAndSetIfChanged(ref _confirmationMessage, value); }

        [DataMember]
        public string SuccessMessage { get => _successMessage; set => this.RaiseAndSetIfChanged(ref _successMessage, value); }

        [DataMember]
        public bool RequiresNearestDeviceAddress { get => _requiresNearestDeviceAddress; set => this.RaiseAndSetIfChanged(ref _requiresNearestDeviceAddress, value); }

        [DataMember]
        public bool RequiresBiometrics { get => _requiresBiometrics; set => this.RaiseAndSetIfChanged(ref _requiresBiometrics, value); }

        [DataMember]
        public AssistanceButtonIncomingMessageSupport IncomingMessageSupport { get => _incomingMessageSupport; set => this.RaiseAndSetIfChanged(ref _incomingMessageSupport, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }
    }
}
