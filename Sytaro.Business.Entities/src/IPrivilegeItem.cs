using Sytaro.Core;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// A privilege granted on one item. Name, item type and privilege type are read only here, so
    /// callers cannot set them through this contract.
    /// </summary>
    public interface IPrivilegeItem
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
        /// Read only and separate from the settable ExternalId below; this contract does not state
        /// how the two relate.
        /// </summary>
        string ItemExternalId { get; }

        /// <summary>
        /// Parent Id of the IPrivilegeItem
        /// This is a space controller id or
        /// an area Id for space controller owned resources
        /// or a floorItemId for floor owned resources
        /// </summary>
        int ParentId { get; set; }

        /// <summary>
        /// TimeSchedule name
        /// </summary>
        string TimeScheduleName { get; }

        /// <summary>
        /// TimeSchedule Id
        /// </summary>
        int TimeScheduleId { get; set; }

        /// <summary>
        /// IPrivilegeOwner.PrivilegeItemType
        /// </summary>
        PrivilegeItemType ItemType { get; }

        /// <summary>
        /// Contains the privilege type this items needs to be evaluated by
        /// </summary>
        PrivilegeType PrivilegeType { get; }

        /// <summary>
        /// First Person In
        /// </summary>
        bool FirstPersonIn { get; set; }

        /// <summary>
        /// Toggle
        /// </summary>
        bool Toggle { get; set; }

        /// <summary>
        /// PassThrough
        /// </summary>
        bool PassThrough { get; set; }

        /// <summary>
        /// Lockdown
        /// </summary>
        bool Lockdown { get; set; }

        /// <summary>
        /// External identifier for use by third parties
        /// </summary>
        string ExternalId { get; set; }

    }
}
