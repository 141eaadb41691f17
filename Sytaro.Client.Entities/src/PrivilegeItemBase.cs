/*
 * Holds one privilege item as a ReactiveUI object, so bound views see changes to its five
 * properties. Each setter goes through RaiseAndSetIfChanged, which raises a change notification
 * only when the new value differs from the stored one. Copy produces a separate instance. CopyTo
 * instead writes values into an existing instance through its setters.
 */
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    public class PrivilegeItemBase : ReactiveObject, IPrivilegeItemBase
    {
        private int _privilegeId;

        public int PrivilegeId
        {
            get { return _privilegeId; }
            set { this.RaiseAndSetIfChanged(ref _privilegeId, value); }
        }

        private string _itemName;

        public string ItemName
        {
            get { return _itemName; }
            set { this.RaiseAndSetIfChanged(ref _itemName, value); }
        }

        private int _itemId;

        public int ItemId
        {
            get { return _itemId; }
            set { this.RaiseAndSetIfChanged(ref _itemId, value); }
        }

        private int _parentId;

        public int ParentId
        {
            get { return _parentId; }
            set { this.RaiseAndSetIfChanged(ref _parentId, value); }
        }

        private PrivilegeItemType _itemType;

        public PrivilegeItemType ItemType
        {
            get { return _itemType; }
            set { this.RaiseAndSetIfChanged(ref _itemType, value); }
        }

        public PrivilegeItemBase Copy()
        {
            // MemberwiseClone makes a shallow field-by-field copy, so the clone holds the same
            // ItemName string reference and starts with no subscribers of its own.
            return (PrivilegeItemBase)MemberwiseClone();
        }

        public void CopyTo(PrivilegeItemBase privilegeItem)
        {
            // Assigning through the target's setters keeps any bindings on privilegeItem attached
            // and notifies only for properties whose values differ; passing null throws
            // NullReferenceException at this first assignment.
            privilegeItem.PrivilegeId = this.PrivilegeId;
            privilegeItem.ItemName = this.ItemName;
            privilegeItem.ItemId = this.ItemId;
            privilegeItem.ParentId = this.ParentId;
            privilegeItem.ItemType = this.ItemType;
        }
    }

}
