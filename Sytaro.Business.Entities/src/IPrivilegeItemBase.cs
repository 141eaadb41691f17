using Sytaro.Core;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// The subset of IPrivilegeItem without schedule, flags or privilege type. Members are declared
    /// separately, so IPrivilegeItem does not inherit from it and changes must be copied to both.
    /// </summary>
    public interface IPrivilegeItemBase
    {
        /// <summary>
        /// Privilege Id
        /// </summary>
        int PrivilegeId { get; set; }

        /// <summary>
        /// Item name
        /// </summary>
        string ItemName { get; }

        /// <summary>
        /// Foreign Id of IPrivilegeOwner
        /// </summary>
        int ItemId { get; set; }

        /// <summary>
        /// Parent Id of the IPrivilegeItem
        /// This is a space controller id or
        /// an area Id for space controller owned resources
        /// or a floorItemId for floor owned resources
        /// </summary>
        int ParentId { get; set; }

        /// <summary>
        /// IPrivilegeOwner.PrivilegeItemType
        /// </summary>
        PrivilegeItemType ItemType { get; }

        /// <summary>
        /// External identifier for use by third parties
        /// </summary>
        string ExternalId { get; set; }
    }
}
