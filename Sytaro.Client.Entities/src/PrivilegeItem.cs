using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity PrivilegeItem: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class PrivilegeItem : ReactiveObject, IPrivilegeItem
    {
        private int _privilegeId;
        private string _itemName;
        private int _itemId;
        private string _itemExternalId;
        private int _parentId;
        private string _timeScheduleName;
        private int _timeScheduleId;
        private PrivilegeItemType _itemType;
        private PrivilegeType _privilegeType;
        private bool _firstPersonIn;
        private bool _toggle;
        private bool _passThrough;
        private bool _lockdown;
        private string _externalId;

        [DataMember]
        public int PrivilegeId { get => _privilegeId; set => this.RaiseAndSetIfChanged(ref _privilegeId, value); }

        [DataMember]
        public string ItemName { get => _itemName; set => this.RaiseAndSetIfChanged(ref _itemName, value); }

        [DataMember]
        public int ItemId { get => _itemId; set => this.RaiseAndSetIfChanged(ref _itemId, value); }

        [DataMember]
        public string ItemExternalId { get => _itemExternalId; set => this.RaiseAndSetIfChanged(ref _itemExternalId, value); }

        [DataMember]
        public int ParentId { get => _parentId; set => this.RaiseAndSetIfChanged(ref _parentId, value); }

        [DataMember]
        public string TimeScheduleName { get => _timeScheduleName; set => this.RaiseAndSetIfChanged(ref _timeScheduleName, value); }

        [DataMember]
        public int TimeScheduleId { get => _timeScheduleId; set => this.RaiseAndSetIfChanged(ref _timeScheduleId, value); }

        [DataMember]
        public PrivilegeItemType ItemType { get => _itemType; set => this.RaiseAndSetIfChanged(ref _itemType, value); }

        [DataMember]
        public PrivilegeType PrivilegeType { get => _privilegeType; set => this.RaiseAndSetIfChanged(ref _privilegeType, value); }

        [DataMember]
        public bool FirstPersonIn { get => _firstPersonIn; set => this.RaiseAndSetIfChanged(ref _firstPersonIn, value); }

        [DataMember]
        public bool Toggle { get => _toggle; set => this.RaiseAndSetIfChanged(ref _toggle, value); }

        [DataMember]
        public bool PassThrough { get => _passThrough; set => this.RaiseAndSetIfChanged(ref _passThrough, value); }

        [DataMember]
        public bool Lockdown { get => _lockdown; set => this.RaiseAndSetIfChanged(ref _lockdown, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }
    }
}
