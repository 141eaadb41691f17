/*
 * Turns stored door and door-group privilege entities into their response shapes field by field,
 * and returns null for a null entity instead of throwing.
 */
using Sytaro.Business.Entities;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class AccessProfilePrivilegeEntityExtensions
    {
        public static DoorPrivilegeAssignment ToResponse(this AccessProfileDoorPrivilege entity)
        {
            if (entity != null)
            {
                // ItemExternalId is exposed as DoorExternalId, so a client sees the door's
                // external id next to its numeric DoorId; the request conversion reads
                // DoorExternalId back to resolve a DoorId of 0.
                return new DoorPrivilegeAssignment
                {
                    DoorId = entity.DoorId,
                    PrivilegeId = entity.PrivilegeId,
                    ExternalId = entity.ExternalId,
                    TimeScheduleId = entity.TimeScheduleId,
                    Toggle = entity.Toggle,
                    FirstPersonIn = entity.FirstPersonIn,
                    PassThrough = entity.PassThrough,
                    Lockdown = entity.Lockdown,
                    DoorExternalId = entity.ItemExternalId
                };
            }
            else return null;
        }

        public static DoorGroupPrivilegeAssignment ToResponse(this AccessProfileDoorGroupPrivilege entity)
        {
            if (entity != null)
            {
                // Same mapping for door groups, with ItemExternalId exposed as
                // DoorGroupExternalId.
                return new DoorGroupPrivilegeAssignment
                {
                    DoorGroupId = entity.DoorGroupId,
                    PrivilegeId = entity.PrivilegeId,
                    ExternalId = entity.ExternalId,
                    TimeScheduleId = entity.TimeScheduleId,
                    Toggle = entity.Toggle,
                    FirstPersonIn = entity.FirstPersonIn,
                    PassThrough = entity.PassThrough,
                    Lockdown = entity.Lockdown,
                    DoorGroupExternalId = entity.ItemExternalId
                };
            }
            else return null;
        }
    }
}
