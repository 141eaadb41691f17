/*
 * Flat record of a privilege on one item: the item, its parent, type, time schedule and privilege
 * flags, implementing IPrivilegeItem.
 */
namespace Sytaro.Business.Entities
{
    public class PrivilegeItem : IPrivilegeItem
    {
        public int PrivilegeId { get; set; }

        public string ItemName { get; set; }

        public int ItemId { get; set; }

        /// <summary>
        /// ItemExternalId and ExternalId are separate properties, and nothing here links them.
        /// </summary>
        public string ItemExternalId { get; set; }

        public int ParentId { get; set; }

        public string TimeScheduleName { get; set; }

        public int TimeScheduleId { get; set; }

        public Core.Enums.PrivilegeItemType ItemType { get; set; }

        public Core.Enums.PrivilegeType PrivilegeType { get; set; }
        
        public bool FirstPersonIn { get; set; }

        public bool Toggle { get; set; }

        public bool PassThrough { get; set; }

        public bool Lockdown { get; set; }

        public string ExternalId { get; set; }
    }
}
