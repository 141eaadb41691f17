/*
 * Reduced privilege record with item identity, parent, type and external id, implementing
 * IPrivilegeItemBase with no extra logic.
 */
namespace Sytaro.Business.Entities
{
    public class PrivilegeItemBase : IPrivilegeItemBase
    {
        public int PrivilegeId { get; set; }

        public string ItemName { get; set; }

        public int ItemId { get; set; }

        public int ParentId { get; set; }

        public Core.Enums.PrivilegeItemType ItemType { get; set; }
        public string ExternalId { get; set; }
    }
}
