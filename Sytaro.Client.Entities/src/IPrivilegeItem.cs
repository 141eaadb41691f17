using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    public interface IPrivilegeItem
    {
        int PrivilegeId { get; set; }

        string ItemName { get; }

        int ItemId { get; set; }

        string ItemExternalId { get; }

        int ParentId { get; set; }

        string TimeScheduleName { get; }

        int TimeScheduleId { get; set; }

        PrivilegeItemType ItemType { get; }

        PrivilegeType PrivilegeType { get; }

        bool FirstPersonIn { get; set; }

        bool Toggle { get; set; }

        bool PassThrough { get; set; }

        bool Lockdown { get; set; }

        string ExternalId { get; set; }
    }
}
