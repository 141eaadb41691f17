using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity AuditPullScheduleFilter: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class AuditPullScheduleFilter : ReactiveEntityBase
    {
        private int _auditPullScheduleFilterId;
        private int _systemScheduleId;
        private int _selectedItemId;
        private string _selectedItemName;
        private AuditPullItemType _auditPullItemType;
        private bool _checkAnyAudit;
        private bool _checkAccessDeniedAudit;
        private bool _checkKeyOverrideAudit;
        private bool _checkLockdownAudit;
        private bool _checkBlocklistedAudit;
        private bool _checkDoorAlertAudit;
        private bool _checkSystemEventAudit;

        public AuditPullScheduleFilter()
        {
        }

        /// <summary>
        /// A new filter of the given audit pull schedule.
        /// </summary>
        public AuditPullScheduleFilter(int systemScheduleId)
        {
            SystemScheduleId = systemScheduleId;
        }

        [DataMember]
        public int AuditPullScheduleFilterId { get => _auditPullScheduleFilterId; set => this.RaiseAndSetIfChanged(ref _auditPullScheduleFilterId, value); }

        [DataMember]
        public int SystemScheduleId { get => _systemScheduleId; set => this.RaiseAndSetIfChanged(ref _systemScheduleId, value); }

        [DataMember]
        public int SelectedItemId { get => _selectedItemId; set => this.RaiseAndSetIfChanged(ref _selectedItemId, value); }

        [DataMember]
        public string SelectedItemName { get => _selectedItemName; set => this.RaiseAndSetIfChanged(ref _selectedItemName, value); }

        [DataMember]
        public AuditPullItemType AuditPullItemType { get => _auditPullItemType; set => this.RaiseAndSetIfChanged(ref _auditPullItemType, value); }

        [DataMember]
        public bool CheckAnyAudit { get => _checkAnyAudit; set => this.RaiseAndSetIfChanged(ref _checkAnyAudit, value); }

        [DataMember]
        public bool CheckAccessDeniedAudit { get => _checkAccessDeniedAudit; set => this.RaiseAndSetIfChanged(ref _checkAccessDeniedAudit, value); }

        [DataMember]
        public bool CheckKeyOverrideAudit { get => _checkKeyOverrideAudit; set => this.RaiseAndSetIfChanged(ref _checkKeyOverrideAudit, value); }

        [DataMember]
        public bool CheckLockdownAudit { get => _checkLockdownAudit; set => this.RaiseAndSetIfChanged(ref _checkLockdownAudit, value); }

        [DataMember]
        public bool CheckBlocklistedAudit { get => _checkBlocklistedAudit; set => this.RaiseAndSetIfChanged(ref _checkBlocklistedAudit, value); }

        [DataMember]
        public bool CheckDoorAlertAudit { get => _checkDoorAlertAudit; set => this.RaiseAndSetIfChanged(ref _checkDoorAlertAudit, value); }

        [DataMember]
        public bool CheckSystemEventAudit { get => _checkSystemEventAudit; set => this.RaiseAndSetIfChanged(ref _checkSystemEventAudit, value); }

        [DataMember]
        public int EntityId { get => AuditPullScheduleFilterId; set => AuditPullScheduleFilterId = value; }
    }
}
