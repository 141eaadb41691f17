using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DeviceAction: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DeviceAction : ReactiveEntityBase
    {
        private int _deviceActionId;
        private int _notificationId;
        private DeviceActionType _actionType;
        private DeviceActionItemType _actionItemType;
        private int _selectedItemId;
        private string _selectedItemName;
        private int? _selectedSubItemId;
        private bool _filterTriggerSource;
        private ActionAuxOutputTiming _actionAuxOutputTiming;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int DeviceActionId { get => _deviceActionId; set => this.RaiseAndSetIfChanged(ref _deviceActionId, value); }

        [DataMember]
        public int NotificationId { get => _notificationId; set => this.RaiseAndSetIfChanged(ref _notificationId, value); }

        [DataMember]
        public DeviceActionType ActionType { get => _actionType; set => this.RaiseAndSetIfChanged(ref _actionType, value); }

        [DataMember]
        public DeviceActionItemType ActionItemType { get => _actionItemType; set => this.RaiseAndSetIfChanged(ref _actionItemType, value); }

        [DataMember]
        public int SelectedItemId { get => _selectedItemId; set => this.RaiseAndSetIfChanged(ref _selectedItemId, value); }

        [DataMember]
        public string SelectedItemName { get => _selectedItemName; set => this.RaiseAndSetIfChanged(ref _selectedItemName, value); }

        [DataMember]
        public int? SelectedSubItemId { get => _selectedSubItemId; set => this.RaiseAndSetIfChanged(ref _selectedSubItemId, value); }

        [DataMember]
        public bool FilterTriggerSource { get => _filterTriggerSource; set => this.RaiseAndSetIfChanged(ref _filterTriggerSource, value); }

        [DataMember]
        public ActionAuxOutputTiming ActionAuxOutputTiming { get => _actionAuxOutputTiming; set => this.RaiseAndSetIfChanged(ref _actionAuxOutputTiming, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }


        private string _actionName;
        /// <summary>
        /// Client only: the action as the notification editor names it.
        /// </summary>
        public string ActionName { get => _actionName; set => this.RaiseAndSetIfChanged(ref _actionName, value); }
    }
}
