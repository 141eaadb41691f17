using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Assigns an assistance button to a user group, with its order among the group's buttons.
    /// </summary>
    [DataContract]
    public class UserGroupAssistanceButton : ReactiveEntityBase
    {
        private int _userGroupAssistanceButtonId;
        private int _userGroupId;
        private int _assistanceButtonConfigurationId;
        private bool _isEnabled;
        private int _priority;
        private bool _deleteFlag;

        [DataMember]
        public int UserGroupAssistanceButtonId { get => _userGroupAssistanceButtonId; set => this.RaiseAndSetIfChanged(ref _userGroupAssistanceButtonId, value); }

        [DataMember]
        public int UserGroupId { get => _userGroupId; set => this.RaiseAndSetIfChanged(ref _userGroupId, value); }

        [DataMember]
        public int AssistanceButtonConfigurationId { get => _assistanceButtonConfigurationId; set => this.RaiseAndSetIfChanged(ref _assistanceButtonConfigurationId, value); }

        [DataMember]
        public bool IsEnabled { get => _isEnabled; set => this.RaiseAndSetIfChanged(ref _isEnabled, value); }

        [DataMember]
        public int Priority { get => _priority; set => this.RaiseAndSetIfChanged(ref _priority, value); }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }
    }
}
