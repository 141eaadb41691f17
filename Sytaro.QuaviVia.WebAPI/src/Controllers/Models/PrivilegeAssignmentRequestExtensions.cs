/*
 * Turns door and door-group privilege assignment requests into privilege entities, either as new
 * records under a given parent profile id or as updates merged onto a stored privilege. When the
 * numeric id is 0 and an external id is given, each mapping first looks up the internal id through
 * a newly created DoorManager or DoorGroupManager and writes the found id back onto the request. A
 * lookup that finds nothing makes the method return null instead of a privilege, and a null
 * request also yields null. The create overloads take every field from the request, while the
 * merge overloads use zero or empty request values as "keep the original".
 */
using System;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    /// <summary>
    /// Holds one create and one merge overload for doors and the same pair for door groups.
    /// </summary>
    public static class PrivilegeAssignmentRequestExtensions
    {
        /// <summary>
        /// Returns null when DoorId is 0 and the external id names no door; callers must handle
        /// that null.
        /// </summary>
        public static AccessProfileDoorPrivilege ToEntity(this DoorPrivilegeAssignment request, int parentAccessProfileId)
        {
            // A null request returns null before any lookup, so no manager is created.
            if (request != null)
            {
                // An explicit non-zero DoorId wins; the external id is consulted only when DoorId
                // is 0.
                if (request.DoorId == 0 && !String.IsNullOrEmpty(request.DoorExternalId))
                {
                    // The manager is built only on this branch, so a request with a non-zero
                    // DoorId causes no lookup.
                    Sytaro.Business.Managers.DoorManager doorManager = new Sytaro.Business.Managers.DoorManager();
                    Door door = doorManager.GetDoorByExternalId(request.DoorExternalId);
                    // On a miss the method returns nothing at all, rather than building a
                    // privilege with DoorId 0.
                    if (door != null)
                    {
                        // Mutates the incoming request so later uses see the resolved id.
                        request.DoorId = door.DoorId;
                    }
                    else
                    {
                        return null;
                    }
                }

                // A DoorId of 0 with no external id passes through unchanged.
                return new AccessProfileDoorPrivilege
                {
                    AccessProfileId = parentAccessProfileId,
                    DoorId = request.DoorId,
                    ExternalId = request.ExternalId,
                    PrivilegeId = request.PrivilegeId,
                    TimeScheduleId = request.TimeScheduleId,
                    Toggle = request.Toggle,
                    FirstPersonIn = request.FirstPersonIn,
                    PassThrough = request.PassThrough,
                    Lockdown = request.Lockdown,
                };
            }
            else return null;
        }

        /// <summary>
        /// Update merge: zero ids and empty ExternalId fall back to the original; the four flags
        /// always take the request values.
        /// </summary>
        public static AccessProfileDoorPrivilege ToEntity(this DoorPrivilegeAssignment request, AccessProfileDoorPrivilege original)
        {
            if (request != null)
            {
                // This resolves the door the same way as the create overload. For example, DoorId
                // 0 with an external id that resolves to door 42 gives 42, which then takes
                // precedence over original.DoorId in the merge below.
                if (request.DoorId == 0 && !String.IsNullOrEmpty(request.DoorExternalId))
                {
                    Sytaro.Business.Managers.DoorManager doorManager = new Sytaro.Business.Managers.DoorManager();
                    // A null result from GetDoorByExternalId is treated below as an unknown door.
                    Door door = doorManager.GetDoorByExternalId(request.DoorExternalId);
                    if (door != null)
                    {
                        request.DoorId = door.DoorId;
                    }
                    else
                    {
                        return null;
                    }
                }

                // AccessProfileId comes from the original's ParentId, and the request's
                // PrivilegeId is ignored. Zero means "not supplied": a request TimeScheduleId of 0
                // over an original of 5 gives 5, while a request of 3 gives 3. The flags have no
                // such fallback, so a false in the request replaces a true in the original.
                return new AccessProfileDoorPrivilege
                {
                    AccessProfileId = original.ParentId,
                    DoorId = (request.DoorId == 0) ? original.DoorId : request.DoorId,
                    PrivilegeId = original.PrivilegeId,
                    ExternalId = String.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                    TimeScheduleId = (request.TimeScheduleId == 0) ? original.TimeScheduleId : request.TimeScheduleId,
                    Toggle = request.Toggle,
                    FirstPersonIn = request.FirstPersonIn,
                    PassThrough = request.PassThrough,
                    Lockdown = request.Lockdown
                };
            }
            else return null;
        }

        /// <summary>
        /// Door-group twin of the door mapping; null when the group external id does not resolve.
        /// </summary>
        public static AccessProfileDoorGroupPrivilege ToEntity(this DoorGroupPrivilegeAssignment request, int parentAccessProfileId)
        {
            if (request != null)
            {
                // A DoorGroupId of 0 with a null or empty external id skips the lookup and is
                // copied through as 0.
                if (request.DoorGroupId == 0 && !String.IsNullOrEmpty(request.DoorGroupExternalId))
                {
                    Sytaro.Business.Managers.DoorGroupManager doorGroupManager = new Sytaro.Business.Managers.DoorGroupManager();
                    DoorGroup doorGroup = doorGroupManager.GetDoorGroupByExternalId(request.DoorGroupExternalId);
                    if (doorGroup != null)
                    {
                        // Because the resolved id is written back onto the request, mapping the
                        // same request a second time skips the lookup.
                        request.DoorGroupId = doorGroup.DoorGroupId;
                    }
                    else
                    {
                        return null;
                    }
                }

                // Unlike the merge overload, this one takes PrivilegeId from the request.
                return new AccessProfileDoorGroupPrivilege
                {
                    AccessProfileId = parentAccessProfileId,
                    DoorGroupId = request.DoorGroupId,
                    PrivilegeId = request.PrivilegeId,
                    ExternalId = request.ExternalId,
                    TimeScheduleId = request.TimeScheduleId,
                    Toggle = request.Toggle,
                    FirstPersonIn = request.FirstPersonIn,
                    PassThrough = request.PassThrough,
                    Lockdown = request.Lockdown,
                };
            }
            else return null;
        }

        /// <summary>
        /// Same merge rules as the door version: original parent and PrivilegeId, zero or empty
        /// fallbacks, flags from request.
        /// </summary>
        public static AccessProfileDoorGroupPrivilege ToEntity(this DoorGroupPrivilegeAssignment request, AccessProfileDoorGroupPrivilege original)
        {
            if (request != null)
            {
                // When DoorGroupId is 0 and no external id is given, the merge below falls back to
                // original.DoorGroupId instead of keeping 0.
                if (request.DoorGroupId == 0 && !String.IsNullOrEmpty(request.DoorGroupExternalId))
                {
                    Sytaro.Business.Managers.DoorGroupManager doorGroupManager = new Sytaro.Business.Managers.DoorGroupManager();
                    DoorGroup doorGroup = doorGroupManager.GetDoorGroupByExternalId(request.DoorGroupExternalId);
                    if (doorGroup != null)
                    {
                        request.DoorGroupId = doorGroup.DoorGroupId;
                    }
                    else
                    {
                        return null;
                    }
                }

                // ExternalId follows the string rule: a null or empty request value keeps the
                // original's value, and any other string, even whitespace, replaces it.
                return new AccessProfileDoorGroupPrivilege
                {
                    AccessProfileId = original.ParentId,
                    DoorGroupId = (request.DoorGroupId == 0) ? original.DoorGroupId : request.DoorGroupId,
                    PrivilegeId = original.PrivilegeId,
                    ExternalId = String.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                    TimeScheduleId = (request.TimeScheduleId == 0) ? original.TimeScheduleId : request.TimeScheduleId,
                    Toggle = request.Toggle,
                    FirstPersonIn = request.FirstPersonIn,
                    PassThrough = request.PassThrough,
                    Lockdown = request.Lockdown
                };
            }
            else return null;
        }
    }
}
