/*
 * Describes the privileges held by one credential: direct door assignments, direct door-group
 * assignments and access-profile links. The door and door-group assignments share their schedule
 * id, privilege id and flags through PrivilegeItemBase, and each can be filled from an
 * IPrivilegeItem. In that copy, the source's generic ItemId and ItemExternalId become the door or
 * door-group id and external id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using Sytaro.Core.Enums;
using Sytaro.QuaviVia.WebAPI.Models;
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    /// <summary>
    /// Bundles one credential's privilege lists under its id and external id; nothing here
    /// initializes the three collections, so any of them may be null.
    /// </summary>
    public class CredentialPrivilegeCollection
    { 
        public int CredentialId { get; set; }
        //IqProWebAPI-111
        public string CredentialExternalId { get; set; }
        //IqProWebAPI-111
        public IEnumerable<DoorPrivilegeAssignment> DirectDoorPrivilegeAssignments { get; set; }
        //IqProWebAPI-111
        public IEnumerable<DoorGroupPrivilegeAssignment> DirectDoorGroupPrivilegeAssignments { get; set; }
        //IqProWebAPI-11
        public IEnumerable<AccessProfilePrivilegeAssignment> AccessProfilePrivilegeAssignments { get; set; }
}

    public class AccessProfilePrivilegeAssignment
    {
        public int AccessProfileId { get; set; }
    }

    public class DoorGroupPrivilegeAssignment : PrivilegeItemBase
    {

        /// <summary>
        /// Declaring the IPrivilegeItem constructor removes the implicit parameterless one, so this
        /// empty constructor keeps plain construction possible, as used when a request body is
        /// bound.
        /// </summary>
        public DoorGroupPrivilegeAssignment()
        {

        }

        /// <summary>
        /// Copies the item's own ExternalId, and fills DoorGroupExternalId from ItemExternalId.
        /// The door variant below leaves ExternalId null.
        /// </summary>
        public DoorGroupPrivilegeAssignment(IPrivilegeItem privilegeItem)
        {
            // The source's generic item id is taken as the door-group id.
            this.DoorGroupId = privilegeItem.ItemId;
            this.PrivilegeId = privilegeItem.PrivilegeId;
            this.TimeScheduleId = privilegeItem.TimeScheduleId;
            this.Toggle = privilegeItem.Toggle;
            this.FirstPersonIn = privilegeItem.FirstPersonIn;
            this.Lockdown = privilegeItem.Lockdown;
            this.PassThrough = privilegeItem.PassThrough;
            this.ExternalId = privilegeItem.ExternalId;
            this.DoorGroupExternalId = privilegeItem.ItemExternalId;
        }

        public int DoorGroupId { get; set; }

        //IqProWebAPI-111 add improved External Ids to privilege create and response object
        public string DoorGroupExternalId { get; set; }
    }

    public class DoorPrivilegeAssignment : PrivilegeItemBase
    {
        /// <summary>
        /// Kept for the same reason as the door-group parameterless constructor: the mapping
        /// constructor below would otherwise be the only one.
        /// </summary>
        public DoorPrivilegeAssignment()
        {

        }

        /// <summary>
        /// privilegeItem is read without a null check, so passing null throws a
        /// NullReferenceException on the first property access.
        /// </summary>
        public DoorPrivilegeAssignment(IPrivilegeItem privilegeItem)
        {
            // ItemId becomes DoorId here, just as it becomes DoorGroupId in the group variant.
            this.DoorId = privilegeItem.ItemId;
            this.PrivilegeId = privilegeItem.PrivilegeId;
            this.TimeScheduleId = privilegeItem.TimeScheduleId;
            this.Toggle = privilegeItem.Toggle;
            this.FirstPersonIn = privilegeItem.FirstPersonIn;
            this.Lockdown = privilegeItem.Lockdown;
            this.PassThrough = privilegeItem.PassThrough;
            this.DoorExternalId = privilegeItem.ItemExternalId;
        }

        public int DoorId { get; set; }

        //IqProWebAPI-111 add improved External Ids to privilege create and response object
        public string DoorExternalId { get; set; }
    }

    /// <summary>
    /// Holds the settings shared by door and door-group assignments.
    /// </summary>
    public class PrivilegeItemBase
    {
        public int PrivilegeId { get; set; }
        public int TimeScheduleId { get; set; }
        public bool FirstPersonIn { get; set; }
        public bool Toggle { get; set; }
        public bool PassThrough { get; set; }
        public bool Lockdown { get; set; }
        public string ExternalId { get; set; }
    }
}
