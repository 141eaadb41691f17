/*
 * Builds AccessProfile entities from access-profile request bodies. The one-argument form creates
 * a fresh profile and converts each door and door-group privilege, resolving a zero numeric id
 * from its external id through the door and door-group managers. The two-argument form merges only
 * the request's scalar fields over a stored profile. Both return null for a null request.
 */
using System;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using System.Collections.Generic;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class AccessProfileRequestExtension
    {
        public static AccessProfile ToEntity(this AccessProfileRequest request)
        {
            if (request != null)
            {
                // Created per call and used only when a privilege gives an external id in place of
                // a numeric id.
                DoorManager doorManager = new DoorManager();
                DoorGroupManager doorGroupManager = new DoorGroupManager();

                // DeleteFlag is not set here, and the creation and modification times are each
                // read from the clock during conversion.
                AccessProfile accessProfile = new AccessProfile
                {
                    AccessProfileId = request.AccessProfileId,
                    ExternalId = request.ExternalId,
                    Name = request.Name,
                    Notes = request.Notes,
                    CreatedDateTime = DateTime.UtcNow,
                    ModifiedDateTime = DateTime.UtcNow
                };

                // A null or empty list leaves DoorsPrivileges unassigned rather than set to an
                // empty list.
                if (request.DoorPrivileges != null && request.DoorPrivileges.Any())
                {
                    accessProfile.DoorsPrivileges = new List<AccessProfileDoorPrivilege>();
                    foreach (var accessProfileDoorPrivilegeRequest in request.DoorPrivileges)
                    {
                        // The external id is used only when DoorId is 0: DoorId 0 with
                        // DoorExternalId "D-7" looks up that door, while DoorId 5 with any
                        // external id keeps 5 and does no lookup.
                        if (accessProfileDoorPrivilegeRequest.DoorId == 0 && !String.IsNullOrEmpty(accessProfileDoorPrivilegeRequest.DoorExternalId))
                        {
                            Door door = doorManager.GetDoorByExternalId(accessProfileDoorPrivilegeRequest.DoorExternalId);
                            // The resolved id is written back into the request item itself, so the
                            // caller's request object changes before conversion.
                            accessProfileDoorPrivilegeRequest.DoorId = door.DoorId;
                        }
                        // Each item is converted with the request's AccessProfileId as its owning
                        // profile.
                        accessProfile.DoorsPrivileges.Add(accessProfileDoorPrivilegeRequest.ToEntity(request.AccessProfileId));
                    }
                }

                if (request.DoorGroupPrivileges != null && request.DoorGroupPrivileges.Any())
                {
                    accessProfile.DoorGroupPrivileges = new List<AccessProfileDoorGroupPrivilege>();
                    foreach (var accessProfileDoorGroupPrivilegeRequest in request.DoorGroupPrivileges)
                    {
                        // Door groups follow the same rule: the external id is looked up only when
                        // DoorGroupId is 0, and the id that is found replaces the 0 in the request
                        // item.
                        if (accessProfileDoorGroupPrivilegeRequest.DoorGroupId == 0 && !String.IsNullOrEmpty(accessProfileDoorGroupPrivilegeRequest.DoorGroupExternalId))
                        {
                            DoorGroup doorGroup = doorGroupManager.GetDoorGroupByExternalId(accessProfileDoorGroupPrivilegeRequest.DoorGroupExternalId);
                            accessProfileDoorGroupPrivilegeRequest.DoorGroupId = doorGroup.DoorGroupId;
                        }
                        accessProfile.DoorGroupPrivileges.Add(accessProfileDoorGroupPrivilegeRequest.ToEntity(request.AccessProfileId));
                    }
                }

                return accessProfile;
            }
            else return null;
        }

        /// <summary>
        /// Merge for updates: identity, delete flag and creation time come from the stored profile;
        /// empty ExternalId, Name or Notes keep the stored value.
        /// </summary>
        public static AccessProfile ToEntity(this AccessProfileRequest request, AccessProfile original)
        {
            // The empty test is IsNullOrEmpty, so a Name of " " overwrites the stored name while
            // "" keeps it. Privilege lists in the request are not carried into the result.
            if (request != null)
            {
                return new AccessProfile
                {
                    AccessProfileId = original.AccessProfileId,
                    ExternalId = String.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                    DeleteFlag = original.DeleteFlag,
                    CreatedDateTime = original.CreatedDateTime,
                    Name = String.IsNullOrEmpty(request.Name) ? original.Name : request.Name,
                    Notes = String.IsNullOrEmpty(request.Notes) ? original.Notes : request.Notes,
                    ModifiedDateTime = DateTime.UtcNow
                };
            }
            else return null;
        }
    }
}
