using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    public interface IPrivilegeItemBase
    {
        int PrivilegeId { get; set; }

        string ItemName { get; }

        int ItemId { get; set; }

        int ParentId { get; set; }

        PrivilegeItemType ItemType { get; }
    }
}
