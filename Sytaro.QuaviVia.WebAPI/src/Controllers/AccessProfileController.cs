/*
 * Exposes access profiles and their door and door-group privileges over HTTP under
 * api/accessprofile, and every action requires an authorized caller. Each action logs its entry,
 * creates fresh manager objects for that request and hands all reads and writes to them, so no
 * state is kept between calls. Actions keyed on an external id first resolve the numeric profile
 * and then follow the same path as their id-based counterparts; UpdateAccessProfileByExternalId
 * hands off to UpdateAccessProfile. Privilege writes reload the profile afterwards and return the
 * full updated profile, while successful deletions return an empty 200.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web.Http;
using System.Web.Http.Description;

using Swashbuckle.Swagger.Annotations;

using Sytaro.Business.Entities;
using Sytaro.Business.Managers;

using Sytaro.Communication.Logging;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;

namespace Sytaro.QuaviVia.WebAPI.Controllers
{
    /// <summary>
    /// The route prefix and each action's [Route] together form the URL, e.g. GET
    /// api/accessprofile/getaccessprofile/5; the {id:int} constraint means a non-integer segment
    /// does not match that route at all.
    /// </summary>
    [Authorize]
    [RoutePrefix("api/accessprofile")]
    public class AccessProfileController : ApiController, ILoggable
    {
        /// <summary>
        /// Returns every profile whose DeleteFlag is false, so flagged profiles are hidden from the
        /// list. A null or empty result from the manager, or a list in which every profile is
        /// flagged, gives 200 with an empty JSON array rather than 404.
        /// </summary>
        [HttpGet]
        [Route("getaccessprofiles")]
        [ResponseType(typeof(IEnumerable<AccessProfileResponse>))]
        [SwaggerOperation("GetAccessProfiles", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult GetAccessProfiles()
        {
            this.Log(new LogEntry(LoggingEventType.Debug, "API: GetAccessProfiles", null));

            AccessProfileManager manager = new AccessProfileManager();
            IEnumerable<AccessProfile> accessProfiles = manager.GetAccessProfilesWithPrivileges();

            // The null check is needed because Where would throw on a null sequence; an empty
            // sequence goes straight to the empty-list reply below.
            if (accessProfiles != null && accessProfiles.Any())
                return Ok(accessProfiles.Where(x => !x.DeleteFlag).Select(x => x.ToResponse()));

            return Ok(new List<AccessProfileResponse>());
        }

        /// <summary>
        /// Fetches one profile by numeric id. A null from the manager becomes 404 with a text
        /// message; otherwise the profile is mapped with ToResponse. No DeleteFlag filter is
        /// applied on this path.
        /// </summary>
        [HttpGet]
        [Route("getaccessprofile/{id:int}")]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(AccessProfileResponse))]
        [SwaggerOperation("GetAccessProfile", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult GetAccessProfile(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, String.Format("API: GetAccessProfile ({0})", id), null));

            AccessProfileManager manager = new AccessProfileManager();
            AccessProfile accessProfile = manager.GetAccessProfileWithPrivileges(id);
            if (accessProfile == null)
            {
                return Content(HttpStatusCode.NotFound, $"An access profile with id {id} was not found");
            }
            return Ok(accessProfile.ToResponse());
        }

        /// <summary>
        /// Same as GetAccessProfile but keyed on the external id from the URL segment; that value
        /// is concatenated as received into both the log entry and the 404 text.
        /// </summary>
        [HttpGet]
        [Route("getaccessprofilebyexternalid/{externalId}")]
        [ResponseType(typeof(AccessProfileResponse))]
        [SwaggerOperation("GetAccessProfileByExternalId", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult GetAccessProfileByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, "API: GetAccessProfileByExternalId (" + externalId + ")", null));

            AccessProfileManager manager = new AccessProfileManager();
            AccessProfile accessProfile = manager.GetAccessProfileWithPrivilegesByExternalId(externalId);
            if (accessProfile == null)
                return Content(HttpStatusCode.NotFound, "An access profile with external id " + externalId + " was not found");
            return Ok(accessProfile.ToResponse());
        }


        /// <summary>
        /// Creates a profile only when three checks pass, in this order: the body was bound
        /// (non-null), no stored profile already has the same ExternalId, and AccessProfileId is 0.
        /// The first failing check returns 400 with its own message, so a body that both reuses an
        /// ExternalId and carries id 5 is reported as a duplicate ExternalId.
        /// </summary>
        [HttpPost]
        [Route("createaccessprofile")]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(AccessProfileResponse))]
        [SwaggerOperation("CreateAccessProfile", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult CreateAccessProfile([FromBody] AccessProfileRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: CreateAccessProfile", null));

            // Web API leaves a [FromBody] parameter null when the body is missing or cannot be
            // bound to AccessProfileRequest.
            if (value == null)
            {
                string msg = "Input value could not be converted to an access profile request";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: CreateAccessProfile - " + msg, null));
                return Content(HttpStatusCode.BadRequest, msg );
            }

            AccessProfileManager manager = new AccessProfileManager();

            AccessProfile profile = value.ToEntity();
            // Uniqueness is judged by asking the manager for a profile with this ExternalId; any
            // non-null answer counts as a clash.
            bool accessProfileExists = manager.GetAccessProfileWithPrivilegesByExternalId(value.ExternalId) != null;

            if (accessProfileExists)
            {
                string msg = "A unique ExternalId is required for Access Profiles added via API ";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: Access Profiles - " + msg, null));
                return Content(HttpStatusCode.BadRequest, msg );
            }

            // A non-zero id addresses an existing record, and updates go through
            // UpdateAccessProfile, so this is refused before anything is saved.
            if (value.AccessProfileId != 0)
            {
                return Content(HttpStatusCode.BadRequest, "A new access profile must have an id of 0. Use AccessProfileUpdate method for updates.");
            }
            // The reply maps the profile returned by the manager, not the request, so values the
            // manager sets (such as the new id) appear in it.
            AccessProfile accessProfile = manager.SaveAccessProfile(value.ToEntity());

            return Ok(accessProfile.ToResponse());
        }

        /// <summary>
        /// Updates a profile and reconciles its door and door-group privileges against the lists in
        /// the request. After the body and route-id checks, it loads the stored profile, removes
        /// stored privileges the request no longer lists, then adds or updates each listed item,
        /// and finally saves the profile fields and returns a fresh read. A null DoorPrivileges or
        /// DoorGroupPrivileges list leaves that kind of privilege untouched.
        /// </summary>
        [HttpPut]
        [Route("updateaccessprofile/{id:int}")]
        [ResponseType(typeof (AccessProfileResponse))]
        [SwaggerOperation("UpdateAccessProfile", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult UpdateAccessProfile(int id, [FromBody] AccessProfileRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: UpdateAccessProfile", null));

            if (value == null)
            {
                string verr = "Invalid input. Unable to parse AccessProfileRequest";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " + verr, null));
                return Content(HttpStatusCode.BadRequest, verr);
            }
            // Id 0 marks a new profile in CreateAccessProfile, so it can never name the profile
            // being updated.
            if (id == 0)
            {
                string verr = "The id must be a non-zero value corresponding to the id of the AccessProfile being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " + verr, null));
                return Content(HttpStatusCode.BadRequest, verr);
            }
            // The route id and the body's AccessProfileId must agree; e.g. PUT
            // .../updateaccessprofile/4 with AccessProfileId 7 is refused with 400.
            if (id != value.AccessProfileId)
            {
                string verr = "The id should match the AccessProfileRequest id of the AccessProfile being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " + verr, null));
                return Content(HttpStatusCode.BadRequest, verr);
            }

            AccessProfileManager manager = new AccessProfileManager();
            // The door and door-group managers are used only to resolve the door or door group
            // that each requested privilege points at.
            DoorManager doorManager = new DoorManager();
            DoorGroupManager doorGroupManager = new DoorGroupManager();

            // This copy is the snapshot every matching step below compares against. It is read
            // once, before any removal or save, so each item is judged against the profile as it
            // was when the request arrived.
            AccessProfile accessProfileInDb = manager.GetAccessProfileWithPrivileges(id);
            if (accessProfileInDb == null)
            {
                return Content(HttpStatusCode.NotFound, $"An access profile with id {id} was not found");
            }
            // Ids, external ids and id/external-id pairs are copied into lists with ToList, so the
            // removals and saves made later in this method do not change what is being matched.
            List<int> profileDoorPrivIds = accessProfileInDb.DoorsPrivileges.Select(x => x.PrivilegeId).ToList();
            List<string> profileDoorPrivExternalIds = accessProfileInDb.DoorsPrivileges.Select(x => x.ExternalId).ToList();
            List<Tuple<int, string>> profileDoorPrivs = accessProfileInDb.DoorsPrivileges.Select(x => new Tuple<int, string>(x.PrivilegeId, x.ExternalId)).ToList();

            List<int> profileDoorGroupPrivIds = accessProfileInDb.DoorGroupPrivileges.Select(x => x.PrivilegeId).ToList();
            List<string> profileDoorGroupPrivExternalIds = accessProfileInDb.DoorGroupPrivileges.Select(x => x.ExternalId).ToList();
            List<Tuple<int, string>> profileDoorGroupPrivs = accessProfileInDb.DoorGroupPrivileges.Select(x => new Tuple<int, string>(x.PrivilegeId, x.ExternalId)).ToList();

            // get lists of privileges to add/to remove
            bool doorPrivilegesProvided = false;
            bool doorGroupPrivilegesProvided = false;
            
            // For doors, an empty list is a full desired set: no stored privilege can match it, so
            // every stored door privilege is removed.
            if (value.DoorPrivileges != null)
            {
                doorPrivilegesProvided = value.DoorPrivileges.Any();
                List<int> currentDoorPrivIds = value.DoorPrivileges.Select(x => x.PrivilegeId).ToList();
                List<string> currentDoorPrivExternalIds = value.DoorPrivileges.Select(x => x.ExternalId).ToList();
                List<Tuple<int, string>> currentDoorPrivs = value.DoorPrivileges.Select(x => new Tuple<int, string>(x.PrivilegeId, x.ExternalId)).ToList();

                //remove privileges (doors removed from list)
                foreach (Tuple<int, string> tup in profileDoorPrivs)
                {
                    var keepPrivilege = false;
                    // A stored privilege is kept if its PrivilegeId is among the request's
                    // PrivilegeIds, or its non-empty ExternalId is among the request's
                    // ExternalIds. Example: stored (11,"A"), (12,"B"), (13,null) against request
                    // items (11,null) and (0,"B") keeps 11 by id and 12 by external id, and
                    // removes 13, which has no external id to match.
                    if (currentDoorPrivIds.Contains(tup.Item1))
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, $"API: UpdateAccessProfile - Found Door Privilege by id {tup.Item1}. Keep and update later", null));
                        keepPrivilege = true;
                    }
                    else if (!String.IsNullOrEmpty(tup.Item2) && currentDoorPrivExternalIds.Contains(tup.Item2))
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, $"API: UpdateAccessProfile - Found Door Privilege by externalid " +tup.Item2 + ". Keep and update later", null));
                        keepPrivilege = true;
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - Removing Door Privilege id {tup.Item1} because it wasn't in the list of Privileges", null));
                        // The removal goes through the manager at once, before any add or update
                        // in the loop below is attempted.
                        manager.RemoveDoorPrivilege(tup.Item1);
                    }
                } 

                // Each requested item is resolved to a door, classed as new, stored-by-id or
                // stored-by-external-id, and saved; an item that fits none of these is logged and
                // skipped.
                foreach (var privilege in value.DoorPrivileges)
                {
                    // update the door id based on the door external id
                    bool doorFound = false;
                    // DoorExternalId is used only when DoorId is 0, and a match writes the
                    // resolved DoorId back onto the request item so that ToEntity picks it up. Any
                    // other item, including one with DoorId 0 and no DoorExternalId, is checked
                    // through GetDoor with its DoorId as given.
                    if (privilege.DoorId == 0 && !String.IsNullOrEmpty(privilege.DoorExternalId))
                    {
                        Door updateDoor = doorManager.GetDoorByExternalId(privilege.DoorExternalId);
                        if (updateDoor != null)
                        {
                            privilege.DoorId = updateDoor.DoorId;
                            doorFound = true;
                        }
                    }
                    else
                    {
                        Door updateDoor = doorManager.GetDoor(privilege.DoorId);
                        if (updateDoor != null)
                        {
                            doorFound = true;
                        }
                    }
                    // An item is new only when it has no PrivilegeId and its ExternalId is empty
                    // or unknown on this profile. For example, PrivilegeId 0 with ExternalId "B",
                    // where a stored privilege already has "B", is not new and reaches the
                    // external-id update branch.
                    bool isNewPrivilege = privilege.PrivilegeId == 0 && (String.IsNullOrEmpty(privilege.ExternalId) || !profileDoorPrivExternalIds.Contains(privilege.ExternalId));
                    // An item naming a door that is not found, or a new item without a door, is
                    // skipped. A stored privilege updated without naming a door keeps its door.
                    if (!doorFound)
                    {
                        string verr = "An added door privilege did not have a door id or a valid DoorExternalId. Privilege item was skipped!";
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " +verr, null));
                        // Only a non-empty DoorExternalId or a new item forces the skip; a stored
                        // privilege with no DoorExternalId whose DoorId lookup found nothing still
                        // goes on to be saved.
                        if (!String.IsNullOrEmpty(privilege.DoorExternalId) || isNewPrivilege)
                            continue;
                    }

                    // Add or update the item
                    if (isNewPrivilege)
                    {
                        // ToEntity gets the route profile id, which the new privilege is attached
                        // to; a null result is only logged and nothing is saved for that item.
                        var privDoorItem = privilege.ToEntity(id);
                        if (privDoorItem != null)
                        {
                            manager.SavePrivilege(privDoorItem);
                        }
                        else
                        {
                            string verr = "An added door privilege did not have a door id or a valid DoorExternalId. Privilege item was skipped!!!";
                            this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " + verr, null));
                        }
                        // Each handled branch ends with continue, so only unmatched items reach
                        // the warning at the end of the loop body.
                        continue;
                    }
                    else if (privilege.PrivilegeId > 0 && profileDoorPrivIds.Contains(privilege.PrivilegeId))
                    {
                        // get the door to update
                        AccessProfileDoorPrivilege privilegeDoorInDb = accessProfileInDb.DoorsPrivileges.Where(x => x.PrivilegeId == privilege.PrivilegeId).FirstOrDefault();

                        // update the existing item
                        manager.SavePrivilege(privilege.ToEntity(privilegeDoorInDb));
                        // The stored entity found by PrivilegeId is passed to ToEntity, so the
                        // request's values are applied to that record. Matching by PrivilegeId is
                        // tried before matching by ExternalId.
                        continue;
                    }
                    else if (!String.IsNullOrEmpty(privilege.ExternalId) && profileDoorPrivExternalIds.Contains(privilege.ExternalId))
                    {
                        // get the door to update
                        AccessProfileDoorPrivilege privilegeDoorInDb = accessProfileInDb.DoorsPrivileges.Where(x => x.ExternalId == privilege.ExternalId).FirstOrDefault();

                        // update the existing item
                        manager.SavePrivilege(privilege.ToEntity(privilegeDoorInDb));

                        continue;
                    }
                    // Reached only when the item is not new and matches no stored privilege by id
                    // or external id, e.g. PrivilegeId 99 belonging to another profile; nothing is
                    // saved for it.
                    this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - Door Privilege Id {privilege.PrivilegeId} is not assigned to this AccessProfile. Skipping...", null));
                }
            }


            // Door groups follow the same null rule as doors, but their removal test differs. A
            // stored door-group privilege is removed only when its id is absent from the request
            // and it has a non-empty ExternalId that is also absent, so one without an ExternalId
            // is never removed here; e.g. stored (21, null) survives even an empty
            // DoorGroupPrivileges list.
            if (value.DoorGroupPrivileges != null)
            {
                doorGroupPrivilegesProvided = value.DoorGroupPrivileges.Any();
                List<int> currentDoorGroupPrivIds = value.DoorGroupPrivileges.Select(x => x.PrivilegeId).ToList();
                List<string> currentDoorGroupPrivExternalIds = value.DoorGroupPrivileges.Select(x => x.ExternalId).ToList();
                List<Tuple<int, string>> currentDoorGroupPrivs = value.DoorGroupPrivileges.Select(x => new Tuple<int, string>(x.PrivilegeId, x.ExternalId)).ToList();

                foreach (Tuple<int, string> tup in profileDoorGroupPrivs)
                {
                    if (!currentDoorGroupPrivIds.Contains(tup.Item1) && !String.IsNullOrEmpty(tup.Item2) && !currentDoorGroupPrivExternalIds.Contains(tup.Item2))
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - Removing Door Group Privilege {tup} because it wasn't in the list of Privileges", null));
                        manager.RemoveDoorGroupPrivilege(tup.Item1);
                    }
                }
                foreach (var privilege in value.DoorGroupPrivileges)
                {
                    // update the door group id based on the door group external id
                    bool doorGroupFound = false;
                    // Resolution mirrors the door case: DoorGroupExternalId is consulted only when
                    // DoorGroupId is 0, and a match writes the resolved DoorGroupId back onto the
                    // request item.
                    if (privilege.DoorGroupId == 0 && !String.IsNullOrEmpty(privilege.DoorGroupExternalId))
                    {
                        DoorGroup updateDoorGroup = doorGroupManager.GetDoorGroupByExternalId(privilege.DoorGroupExternalId);
                        if (updateDoorGroup != null)
                        {
                            privilege.DoorGroupId = updateDoorGroup.DoorGroupId;
                            doorGroupFound = true;
                        }
                    }
                    else
                    {
                        DoorGroup updateDoorGroup = doorGroupManager.GetDoorGroup(privilege.DoorGroupId);
                        if (updateDoorGroup != null)
                        {
                            doorGroupFound = true;
                        }
                    }

                    bool isNewPrivilege = privilege.PrivilegeId == 0 && (String.IsNullOrEmpty(privilege.ExternalId) || !profileDoorGroupPrivExternalIds.Contains(privilege.ExternalId));
                    // As for doors: an item naming a door group that is not found, or a new item
                    // without one, is skipped; a stored privilege keeps its group when none is named.
                    if (!doorGroupFound)
                    {
                        string verr = "An added door group privilege did not have a door group id or a valid DoorGroupExternalId. Privilege item was skipped!";
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " + verr, null));
                        // Unlike the door loop, a non-zero DoorGroupId that is not found also
                        // forces the skip. Only a stored privilege with DoorGroupId 0 and no
                        // DoorGroupExternalId goes on to be updated.
                        if (privilege.DoorGroupId != 0 || !String.IsNullOrEmpty(privilege.DoorGroupExternalId) || isNewPrivilege)
                            continue;
                    }


                    // Add or update the item
                    if (isNewPrivilege)
                    {
                        // New door-group items are attached to the route profile id through
                        // ToEntity(id) and saved directly.
                        manager.SavePrivilege(privilege.ToEntity(id));
                        continue;
                    }
                    else if (profileDoorGroupPrivIds.Contains(privilege.PrivilegeId))
                    {
                        // get the door group to update
                        AccessProfileDoorGroupPrivilege privilegeDoorGroupInDb = accessProfileInDb.DoorGroupPrivileges.Where(x => x.PrivilegeId == privilege.PrivilegeId).FirstOrDefault();

                        // update the existing item
                        manager.SavePrivilege(privilege.ToEntity(privilegeDoorGroupInDb));
                        continue;
                    }
                    else if(profileDoorGroupPrivExternalIds.Contains(privilege.ExternalId))
                    {
                        // get the door group to update
                        AccessProfileDoorGroupPrivilege privilegeDoorGroupInDb = accessProfileInDb.DoorGroupPrivileges.Where(x => x.ExternalId == privilege.ExternalId).FirstOrDefault();

                        // update the existing item
                        manager.SavePrivilege(privilege.ToEntity(privilegeDoorGroupInDb));

                        continue;
                    }
                    // Reached when the item is neither new nor matched to a stored door-group
                    // privilege; it is logged and nothing is saved.
                    this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - Door Group Privilege Id {privilege.PrivilegeId} is not assigned to this AccessProfile. Skipping...", null));
                }
                doorPrivilegesProvided = true;
            }

            // udpate the main access profile
            accessProfileInDb = manager.GetAccessProfileWithPrivileges(id);

            // The profile was read again just above, so ToEntity merges the request's profile
            // fields onto the state left by the privilege removals and saves, not onto the
            // snapshot loaded at the start.
            AccessProfile accessProfile = manager.SaveAccessProfile(value.ToEntity(accessProfileInDb));

            // The reply comes from another read by the saved profile's id, so it shows the stored
            // privileges after all changes rather than echoing the request.
            AccessProfile updatedProfile = manager.GetAccessProfileWithPrivileges(accessProfile.AccessProfileId);
            return Ok(updatedProfile.ToResponse());
        }

        /// <summary>
        /// Resolves the external id to a numeric profile and delegates to UpdateAccessProfile, so
        /// every reconciliation rule there applies. The URL value must be non-blank and equal the
        /// body's ExternalId by exact, case-sensitive comparison; e.g. "ab" in the URL with "AB" in
        /// the body returns 400.
        /// </summary>
        [HttpPut]
        [Route("updateaccessprofilebyexternalid/{externalid}")]
        [ResponseType(typeof(AccessProfileResponse))]
        [SwaggerOperation("UpdateAccessProfileByExternalId", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult UpdateAccessProfileByExternalId(string externalId, [FromBody] AccessProfileRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: UpdateAccessProfileByExternalId", null));

            if (value == null)
            {
                string verr = "Invalid input. Unable to parse AccessProfileRequest";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfileByExternalId - " + verr, null));
                return Content(HttpStatusCode.BadRequest, verr);
            }
            if (String.IsNullOrWhiteSpace(externalId) )
            {
                string verr = "The external id must be an non-empty string that correlates with the access profile being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " + verr, null));
                return Content(HttpStatusCode.BadRequest, verr);
            }
            if (externalId != value.ExternalId)
            {
                string verr = "The external id input should match the AccessProfileRequest external id of the access profile being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfile - " + verr, null));
                return Content(HttpStatusCode.BadRequest, verr);
            }

            AccessProfileManager manager = new AccessProfileManager();
            AccessProfile profile = manager.GetAccessProfileWithPrivilegesByExternalId(externalId);
            if (profile == null)
            {
                string verr = "An access profile with external id " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfileByExternalId - " + verr, null));
                return Content(HttpStatusCode.NotFound, verr);
            }

            // Overwriting the body's AccessProfileId lets UpdateAccessProfile's id-match check
            // pass even when the caller sent 0 or another id.
            value.AccessProfileId = profile.AccessProfileId;
            return UpdateAccessProfile(profile.AccessProfileId, value);
        }

        /// <summary>
        /// Adds or updates a single door privilege on an existing profile with one SavePrivilege
        /// call and no removals, unlike the list reconciliation in UpdateAccessProfile. An unknown
        /// profile id gives 404. The item returned by SavePrivilege is not used; the reply is the
        /// whole profile, read again after the save.
        /// </summary>
        [HttpPut]
        [Route("savedoorprivilegeassignment/{accessProfileId:int}")]
        [ResponseType(typeof(AccessProfileResponse))]
        [SwaggerOperation("SaveDoorPrivilegeAssignment", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult SaveDoorPrivilegeAssignment(int accessProfileId, [FromBody] DoorPrivilegeAssignment value)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: SaveDoorPrivilegeAssignment", null));

            AccessProfileManager manager = new AccessProfileManager();

            if (manager.GetAccessProfileWithPrivileges(accessProfileId) == null)
            {
                return Content(HttpStatusCode.NotFound, $"An access profile with id {accessProfileId} was not found");
            }
            IPrivilegeItem privilege = manager.SavePrivilege(value.ToEntity(accessProfileId));

            // Return updated Access Profile
            AccessProfile updatedProfile = manager.GetAccessProfileWithPrivileges(accessProfileId);
            return Ok(updatedProfile.ToResponse());
        }

        /// <summary>
        /// Same flow as SaveDoorPrivilegeAssignment, except the profile is first located by
        /// external id; its numeric id is then used for both the save and the final read.
        /// </summary>
        [HttpPut]
        [Route("savedoorprivilegeassignmentbyexternalid/{accessProfileExternalId}")]
        [ResponseType(typeof(AccessProfileResponse))]
        [SwaggerOperation("SaveDoorPrivilegeAssignmentByExternalId", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult SaveDoorPrivilegeAssignmentByExternalId(string accessProfileExternalId, [FromBody] DoorPrivilegeAssignment value)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: SaveDoorPrivilegeAssignment", null));

            AccessProfileManager manager = new AccessProfileManager();

            AccessProfile profile = manager.GetAccessProfileWithPrivilegesByExternalId(accessProfileExternalId);
            if (profile == null)
            {
                string verr = "An access profile with external id " + accessProfileExternalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfileByExternalId - " + verr, null));
                return Content(HttpStatusCode.NotFound, verr);
            }

            IPrivilegeItem privilege = manager.SavePrivilege(value.ToEntity(profile.AccessProfileId));

            // Return updated Access Profile
            AccessProfile updatedProfile = manager.GetAccessProfileWithPrivileges(profile.AccessProfileId);
            return Ok(updatedProfile.ToResponse());
        }

        /// <summary>
        /// Removes a door privilege by its own id alone. No profile is named or checked, and the
        /// action answers 200 with no body once RemoveDoorPrivilege returns; there is no 404 path.
        /// </summary>
        [HttpDelete]
        [Route("removedoorprivilegeassignment/{privilegeId:int}")]
        [SwaggerOperation("RemoveDoorPrivilegeAssignment", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult RemoveDoorPrivilegeAssignment(int privilegeId)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: RemoveDoorPrivilegeAssignment ({privilegeId})", null));

            AccessProfileManager manager = new AccessProfileManager();

            manager.RemoveDoorPrivilege(privilegeId);

            return Ok();
        }

        /// <summary>
        /// Door-group counterpart of SaveDoorPrivilegeAssignment: an existence check by profile id,
        /// one SavePrivilege call, then the profile read again for the reply.
        /// </summary>
        [HttpPut]
        [Route("savedoorgroupprivilegeassignment/{accessProfileId:int}")]
        [ResponseType(typeof(AccessProfileResponse))]
        [SwaggerOperation("SaveDoorGroupPrivilegeAssignment", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult SaveDoorGroupPrivilegeAssignment(int accessProfileId, [FromBody] DoorGroupPrivilegeAssignment value)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: SaveDoorGroupPrivilegeAssignment ({accessProfileId})", null));

            AccessProfileManager manager = new AccessProfileManager();

            if (manager.GetAccessProfileWithPrivileges(accessProfileId) == null)
            {
                return Content(HttpStatusCode.NotFound, $"An access profile with id {accessProfileId} was not found");
            }
            IPrivilegeItem privilege = manager.SavePrivilege(value.ToEntity(accessProfileId));

            // Return updated Access Profile
            AccessProfile updatedProfile = manager.GetAccessProfileWithPrivileges(accessProfileId);
            return Ok(updatedProfile.ToResponse());
        }

        /// <summary>
        /// Resolves the profile by external id, then follows the same save-and-reload steps as
        /// SaveDoorGroupPrivilegeAssignment.
        /// </summary>
        [HttpPut]
        [Route("savedoorgroupprivilegeassignmentbyexternalid/{accessProfileExternalId}")]
        [ResponseType(typeof(AccessProfileResponse))]
        [SwaggerOperation("SaveDoorGroupPrivilegeAssignmentByExternalId", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult SaveDoorGroupPrivilegeAssignmentByExternalId(string accessProfileExternalId, [FromBody] DoorGroupPrivilegeAssignment value)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: SaveDoorGroupPrivilegeAssignmentByExternalId (" + accessProfileExternalId + ")", null));

            AccessProfileManager manager = new AccessProfileManager();

            AccessProfile profile = manager.GetAccessProfileWithPrivilegesByExternalId(accessProfileExternalId);
            if (profile == null)
            {
                string verr = "An access profile with external id " + accessProfileExternalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateAccessProfileByExternalId - " + verr, null));
                return Content(HttpStatusCode.NotFound, verr);
            }

            IPrivilegeItem privilege = manager.SavePrivilege(value.ToEntity(profile.AccessProfileId));

            // Return updated Access Profile
            AccessProfile updatedProfile = manager.GetAccessProfileWithPrivileges(profile.AccessProfileId);
            return Ok(updatedProfile.ToResponse());
        }

        /// <summary>
        /// Like RemoveDoorPrivilegeAssignment, this deletes by privilege id only and answers 200
        /// without any profile or existence check.
        /// </summary>
        [HttpDelete]
        [Route("removedoorgroupprivilegeassignment/{privilegeId:int}")]
        [SwaggerOperation("RemoveDoorGroupPrivilegeAssignment", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult RemoveDoorGroupPrivilegeAssignment(int privilegeId)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: RemoveDoorGroupPrivilegeAssignment ({privilegeId})", null));

            AccessProfileManager manager = new AccessProfileManager();
            manager.RemoveDoorGroupPrivilege(privilegeId);
            return Ok();
        }

        /// <summary>
        /// Deletes by numeric id with no prior lookup, so this action has no 404 path and answers
        /// 200 whenever RemoveAccessProfile returns.
        /// </summary>
        [HttpDelete]
        [Route("removeaccessprofile/{id:int}")]
        [SwaggerOperation("RemoveAccessProfile", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult RemoveAccessProfile(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"API: RemoveAccessProfile ({id})", null));

            AccessProfileManager manager = new AccessProfileManager();
            manager.RemoveAccessProfile(id);
            return Ok();
        }

        /// <summary>
        /// Unlike RemoveAccessProfile, this first looks the profile up by external id and returns
        /// 404 when none is found; the delete itself then uses the resolved numeric id.
        /// </summary>
        [HttpDelete]
        [Route("removeaccessprofilebyexternalid/{externalid}")]
        [SwaggerOperation("RemoveAccessProfileByExternalId", Tags = new[] { "AccessProfile" })]
        public IHttpActionResult RemoveAccessProfileByExteralId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, "API: RemoveAccessProfileByExteralId (" + externalId + ")", null));

            AccessProfileManager manager = new AccessProfileManager();
            AccessProfile profile = manager.GetAccessProfileWithPrivilegesByExternalId(externalId);
            if (profile == null)
            {
                return Content(HttpStatusCode.NotFound, "No access profile with the supplied external id was found.");
            }
            manager.RemoveAccessProfile(profile.AccessProfileId);
            return Ok();
        }

    }
}
