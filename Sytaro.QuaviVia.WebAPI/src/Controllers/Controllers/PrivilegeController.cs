/*
 * Exposes a credential's access privileges over HTTP: direct door privileges, direct door-group
 * privileges and assigned access profiles. The three read endpoints look up a credential and pass
 * its id and external id to BuildCredentialPrivilegeCollection, which gathers both privilege kinds
 * from a CredentialManager. SetPrivilegeCollections loads the credential graph, replaces all
 * access profiles, deletes direct privileges missing from the posted lists, and upserts the rest
 * by PrivilegeId. The two external-id endpoints resolve a credential and an access profile, then
 * assign or remove that single link. Each action creates its own managers, and the controller
 * holds no fields, so no state passes between requests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using NodaTime;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Enums;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using Swashbuckle.Swagger.Annotations;
using Credential = Sytaro.Business.Entities.Credential;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Controllers
{
    /// <summary>
    ///   A collection of credential privilege items.
    /// </summary>
    [Authorize]
    [RoutePrefix("api/privilege")]
    public class PrivilegeController : ApiController, ILoggable
    {

        /// <summary>
        /// Returns one privilege collection for every credential whose DeleteFlag is false, reusing
        /// a single CredentialManager for all of them, and always answers 200.
        /// </summary>
        [HttpGet]
        [Route("getprivilegecollections")]
        [ResponseType(typeof(IEnumerable<Sytaro.QuaviVia.WebAPI.Controllers.Models.CredentialPrivilegeCollection>))]
        [SwaggerOperation("GetPrivilegeCollections", Tags = new[] { "Privilege" })]
        public IHttpActionResult GetPrivilegesCollections()
        {  
            this.Log(new LogEntry(LoggingEventType.Information, "API: " + ("GetPrivilegesCollections")));

            List<Sytaro.QuaviVia.WebAPI.Controllers.Models.CredentialPrivilegeCollection> credentialPrivilegeCollections = new List<CredentialPrivilegeCollection>();
            var credentialManager = new Sytaro.Business.Managers.CredentialManager();
            // The null-conditional makes credentials null when GetCredentials returns null, and
            // the check below then gives an empty list. Example: three stored credentials, one
            // flagged deleted, produce two collections.
            var credentials = credentialManager.GetCredentials()?.Where(x => !x.DeleteFlag).ToList();

            if (credentials != null && credentials.Any())
            {
                foreach (var credential in credentials)
                {
                    // Each build makes two more manager calls, GetDirectPrivileges and
                    // GetAssignedAccessProfiles, so the call count grows with the number of
                    // credentials.
                    credentialPrivilegeCollections.Add(BuildCredentialPrivilegeCollection(credential.CredentialId, credential.ExternalId, credentialManager));
                }
            }

            // Answers with an empty JSON array when there are no credentials or all are flagged
            // deleted.
            return this.Ok(credentialPrivilegeCollections);
        }

        /// <summary>
        /// Looks up one credential by its numeric id and answers 404 with no body when
        /// GetCredential returns null. Unlike the list endpoint, this method itself does not check
        /// DeleteFlag.
        /// </summary>
        [HttpGet]
        [Route("getprivilegecollection")]
        [ResponseType(typeof(Sytaro.QuaviVia.WebAPI.Controllers.Models.CredentialPrivilegeCollection))]
        [SwaggerOperation("GetPrivilegeCollection", Tags = new[] { "Privilege" })]
        public IHttpActionResult GetPrivilegeCollection(int credentialId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: " + $"GetPrivilegeCollection - {credentialId}"));

            var privilegeCollection = new CredentialPrivilegeCollection();
            var credentialManager = new Sytaro.Business.Managers.CredentialManager();
            var credential = credentialManager.GetCredential(credentialId);

            if (credential != null)
            {
                // Passes the credential's stored id and external id, so the response carries what
                // the manager returned rather than the query value.
                privilegeCollection = BuildCredentialPrivilegeCollection(credential.CredentialId, credential.ExternalId, credentialManager);
                return this.Ok(privilegeCollection);
            }

            return NotFound();
        }

        /// <summary>
        /// Resolves the credential by external id. A failed lookup is logged as an error and
        /// answered with 404 carrying a message body, not the bare NotFound used by the numeric
        /// lookup.
        /// </summary>
        [HttpGet]
        [Route("getprivilegecollectionbyexternalid")]
        [ResponseType(typeof(Sytaro.QuaviVia.WebAPI.Controllers.Models.CredentialPrivilegeCollection))]
        [SwaggerOperation("GetPrivilegeCollectionByExternalId", Tags = new[] { "Privilege" })]
        public IHttpActionResult GetPrivilegeCollectionByExternalId(string credentialExternalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: " + "GetPrivilegeCollectionByExternalId - " + credentialExternalId));

            var privilegeCollection = new CredentialPrivilegeCollection();
            var credentialManager = new Sytaro.Business.Managers.CredentialManager();
            var credential = credentialManager.GetCredentialByExternalId(credentialExternalId);

            if (credential == null)
            {
                const string errorMessage = "A credential with the supplied credential external id could not be found";
                this.Log(new LogEntry(LoggingEventType.Error, "API: " + "GetPrivilegeCollectionByExternalId - " + errorMessage));
                // Content with NotFound sends the message text as the response body.
                return this.Content(HttpStatusCode.NotFound, errorMessage);
            }

            privilegeCollection = BuildCredentialPrivilegeCollection(credential.CredentialId, credential.ExternalId, credentialManager);
            return this.Ok(privilegeCollection);
        }


        /// <summary>
        /// Builds the read model for one credential from two manager queries. It sorts direct
        /// privileges into door and door-group lists and turns each assigned access profile into an
        /// assignment that holds only its id. All three lists in the result are non-null and may be
        /// empty.
        /// </summary>
        private CredentialPrivilegeCollection BuildCredentialPrivilegeCollection(int credentialId, string credentialExternalId, CredentialManager credentialManager)
        {
            var doorPrivilegeAssignments = new List<DoorPrivilegeAssignment>();
            var doorGroupPrivilegeAssignments = new List<DoorGroupPrivilegeAssignment>();

            // The result is enumerated with no null check, so this relies on GetDirectPrivileges
            // returning a collection even when the credential has none.
            var directPrivileges = credentialManager.GetDirectPrivileges(credentialId);

            foreach (var directPrivilege in directPrivileges)
            {
                // Both branches require PrivilegeType.Direct. An entry whose type is not Direct,
                // or whose item type is neither Door nor DoorGroup, fails both and is left out of
                // the result.
                if (directPrivilege.PrivilegeType == PrivilegeType.Direct &&
                    directPrivilege.ItemType == PrivilegeItemType.Door)
                {
                    doorPrivilegeAssignments.Add(new DoorPrivilegeAssignment(directPrivilege));
                }
                else if (directPrivilege.PrivilegeType == PrivilegeType.Direct &&
                            directPrivilege.ItemType == PrivilegeItemType.DoorGroup)
                {
                    doorGroupPrivilegeAssignments.Add(new DoorGroupPrivilegeAssignment(directPrivilege));
                }
            }

            var accessProfilePrivilegeAssignments = new List<AccessProfilePrivilegeAssignment>();
            // Like the direct privileges, this result is enumerated without a null check.
            var assignedAccessProfiles = credentialManager.GetAssignedAccessProfiles(credentialId);

            if (assignedAccessProfiles.Any())
            {
                foreach (var assignedAccessProfile in assignedAccessProfiles)
                {
                    // Only AccessProfileId is carried over; no other access profile data reaches
                    // the response.
                    accessProfilePrivilegeAssignments.Add(new AccessProfilePrivilegeAssignment()
                    {
                        AccessProfileId = assignedAccessProfile.AccessProfileId
                    });
                }
            }

            // The credential id and external id come from the caller's lookup, so the collection
            // identifies the credential as stored.
            var privilegeCollection = new CredentialPrivilegeCollection();
            privilegeCollection.CredentialId = credentialId;
            privilegeCollection.CredentialExternalId = credentialExternalId;
            
            privilegeCollection.DirectDoorPrivilegeAssignments = doorPrivilegeAssignments;
            privilegeCollection.DirectDoorGroupPrivilegeAssignments = doorGroupPrivilegeAssignments;
            privilegeCollection.AccessProfilePrivilegeAssignments = accessProfilePrivilegeAssignments;

            return privilegeCollection;
        }



        /// <summary>
        /// Replaces the credential's access profiles and direct door and door-group privileges with
        /// the posted collection. Returns 404 when the credential id is 0 or no credential graph
        /// exists for it, 400 when the access profile, door or door-group assignment list is missing;
        /// otherwise returns 200 with no body.
        /// </summary>
        [Route("setprivilegecollection")]
        [HttpPost]
        [SwaggerOperation("SetPrivilegeCollections", Tags = new[] { "Privilege" })]
        public IHttpActionResult SetPrivilegeCollections([FromBody]CredentialPrivilegeCollection value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: " + "SetPrivilegeCollections "));

            // An id of 0 is rejected before any lookup and treated as not found.
            if (value.CredentialId == 0)
                return NotFound();

            var credentialManager = new CredentialManager();
            // The graph is the current stored state. All deletes, updates and inserts below
            // compare against it.
            var credentialGraph = credentialManager.GetCredentialGraph(value.CredentialId);

            if (credentialGraph == null)
                return NotFound();

            // This check runs after the graph lookup, so an unknown credential gives 404 even when
            // the lists are also missing.
            if (value.AccessProfilePrivilegeAssignments == null || value.DirectDoorPrivilegeAssignments == null || value.DirectDoorGroupPrivilegeAssignments == null)
                return BadRequest();

            // The graph's id is used from here on, and it is written onto every privilege saved
            // below.
            var credentialId = credentialGraph.CredentialId;

            // Every current access profile is removed first, then the posted ones are assigned. A
            // profile present both before and after is removed and then assigned again, and a
            // duplicate id in the posted list leads to one AssignAccessProfile call per entry.
            foreach (var accessProfile in credentialGraph.AssignedAccessProfiles)
            {
                credentialManager.RemoveAccessProfile(credentialId, accessProfile.AccessProfileId);
            }

            // A null AccessProfilePrivilegeAssignments list is rejected above. An empty list leaves the
            // credential with no access profiles after the removal above.
            if (value.AccessProfilePrivilegeAssignments.Any())
            {
                foreach (var addedAccessProfile in value.AccessProfilePrivilegeAssignments)
                {
                    credentialManager.AssignAccessProfile(credentialId, addedAccessProfile.AccessProfileId);
                }
            }

            // A stored door privilege is deleted when no posted assignment has its PrivilegeId.
            // The query is deferred and is evaluated again by Any and by foreach. Example: stored
            // ids 5 and 7, posted ids 7 and 0, so 5 is deleted, 7 is updated and the id-0 entry is
            // added.
            var directCredentialDoorPrivilegesToDelete = credentialGraph.AssignedCredentialDoorPrivileges.Where(p => !value.DirectDoorPrivilegeAssignments.Any(x => x.PrivilegeId == p.PrivilegeId));
            
            if (directCredentialDoorPrivilegesToDelete.Any())
            {
                foreach (var directCredentialDoorPrivilegeToDelete in directCredentialDoorPrivilegesToDelete)
                {
                    // Removal is keyed by PrivilegeId only.
                    credentialManager.RemoveDoorPrivilege(directCredentialDoorPrivilegeToDelete.PrivilegeId);
                }
            }
            
            // Upserts each posted door assignment: a PrivilegeId matching a stored privilege
            // updates that entity, and any other id creates a new one.
            foreach (var doorPrivilegeAssignment in value.DirectDoorPrivilegeAssignments)
            {
                // Matching searches the graph's list as loaded. Deleted privileges are never in
                // the posted list, so they cannot match here.
                var matchingDoorPrivilege = credentialGraph.AssignedCredentialDoorPrivileges.Where(x => x.PrivilegeId == doorPrivilegeAssignment.PrivilegeId).FirstOrDefault();

                if (matchingDoorPrivilege != null)
                {
                    //Update the privilege
                    matchingDoorPrivilege.CredentialId = credentialId;
                    // The posted fields overwrite the matched entity. The posted PrivilegeId
                    // itself is not copied, so the entity's identity stays as stored.
                    matchingDoorPrivilege.ExternalId = doorPrivilegeAssignment.ExternalId;
                    matchingDoorPrivilege.DoorId = doorPrivilegeAssignment.DoorId;
                    matchingDoorPrivilege.TimeScheduleId = doorPrivilegeAssignment.TimeScheduleId;
                    matchingDoorPrivilege.Toggle = doorPrivilegeAssignment.Toggle;
                    matchingDoorPrivilege.Lockdown = doorPrivilegeAssignment.Lockdown;
                    matchingDoorPrivilege.PassThrough = doorPrivilegeAssignment.PassThrough;
                    matchingDoorPrivilege.FirstPersonIn = doorPrivilegeAssignment.FirstPersonIn;
                    
                    // Saves the changed stored entity through the same manager method used for the
                    // new one below.
                    credentialManager.UpdateCredentialDoorPrivilege(matchingDoorPrivilege);
                }
                else
                {
                    //Add a new privilege
                    var newDoorPrivilege = new CredentialDoorPrivilege();
                    // The new entity gets no PrivilegeId from the request, so a posted id that
                    // matches nothing is not kept.
                    newDoorPrivilege.CredentialId = credentialId;
                    newDoorPrivilege.ExternalId = doorPrivilegeAssignment.ExternalId;
                    newDoorPrivilege.DoorId = doorPrivilegeAssignment.DoorId;
                    newDoorPrivilege.TimeScheduleId = doorPrivilegeAssignment.TimeScheduleId;
                    newDoorPrivilege.Toggle = doorPrivilegeAssignment.Toggle;
                    newDoorPrivilege.Lockdown = doorPrivilegeAssignment.Lockdown;
                    newDoorPrivilege.PassThrough = doorPrivilegeAssignment.PassThrough;
                    newDoorPrivilege.FirstPersonIn = doorPrivilegeAssignment.FirstPersonIn;
                    
                    // Both branches call UpdateCredentialDoorPrivilege. Here the entity was built
                    // fresh rather than taken from the graph.
                    credentialManager.UpdateCredentialDoorPrivilege(newDoorPrivilege);
                }

            }

            // Applies the same delete-when-absent rule to door-group privileges, again comparing
            // PrivilegeId against the stored graph.
            var directCredentialDoorGroupPrivilegesToDelete = credentialGraph.AssignedCredentialDoorGroupPrivileges.Where(p => !value.DirectDoorGroupPrivilegeAssignments.Any(x => x.PrivilegeId == p.PrivilegeId));

            if (directCredentialDoorGroupPrivilegesToDelete.Any())
            {
                foreach (var directCredentialDoorGroupPrivilegeToDelete in directCredentialDoorGroupPrivilegesToDelete)
                {
                    credentialManager.RemoveDoorGroupPrivilege(directCredentialDoorGroupPrivilegeToDelete.PrivilegeId);
                }
            }

            // Mirrors the door upsert, with DoorGroupId in place of DoorId.
            foreach (var doorGroupPrivilegeAssignment in value.DirectDoorGroupPrivilegeAssignments)
            {
                var matchingDoorGroupPrivilege = credentialGraph.AssignedCredentialDoorGroupPrivileges.Where(x => x.PrivilegeId == doorGroupPrivilegeAssignment.PrivilegeId).FirstOrDefault();

                if (matchingDoorGroupPrivilege != null)
                {
                    //Update the privilege
                    matchingDoorGroupPrivilege.CredentialId = credentialId;
                    // The posted values replace the matched door-group privilege's fields, and its
                    // stored PrivilegeId is left unchanged.
                    matchingDoorGroupPrivilege.ExternalId = doorGroupPrivilegeAssignment.ExternalId;
                    matchingDoorGroupPrivilege.DoorGroupId = doorGroupPrivilegeAssignment.DoorGroupId;
                    matchingDoorGroupPrivilege.TimeScheduleId = doorGroupPrivilegeAssignment.TimeScheduleId;
                    matchingDoorGroupPrivilege.Toggle = doorGroupPrivilegeAssignment.Toggle;
                    matchingDoorGroupPrivilege.Lockdown = doorGroupPrivilegeAssignment.Lockdown;
                    matchingDoorGroupPrivilege.PassThrough = doorGroupPrivilegeAssignment.PassThrough;
                    matchingDoorGroupPrivilege.FirstPersonIn = doorGroupPrivilegeAssignment.FirstPersonIn;
                    
                    // Saves the changed stored door-group entity.
                    credentialManager.UpdateCredentialDoorGroupPrivilege(matchingDoorGroupPrivilege);
                }
                else
                {
                    //Add a new privilege
                    var newDoorGroupPrivilege = new CredentialDoorGroupPrivilege();
                    // The new door-group entity gets no PrivilegeId from the request.
                    newDoorGroupPrivilege.CredentialId = credentialId;
                    newDoorGroupPrivilege.ExternalId = doorGroupPrivilegeAssignment.ExternalId;
                    newDoorGroupPrivilege.DoorGroupId = doorGroupPrivilegeAssignment.DoorGroupId;
                    newDoorGroupPrivilege.TimeScheduleId = doorGroupPrivilegeAssignment.TimeScheduleId;
                    newDoorGroupPrivilege.Toggle = doorGroupPrivilegeAssignment.Toggle;
                    newDoorGroupPrivilege.Lockdown = doorGroupPrivilegeAssignment.Lockdown;
                    newDoorGroupPrivilege.PassThrough = doorGroupPrivilegeAssignment.PassThrough;
                    newDoorGroupPrivilege.FirstPersonIn = doorGroupPrivilegeAssignment.FirstPersonIn;
                    
                    // The same UpdateCredentialDoorGroupPrivilege call handles the freshly built
                    // entity.
                    credentialManager.UpdateCredentialDoorGroupPrivilege(newDoorGroupPrivilege);
                }
            }
            
            // Returns 200 with no body only after every removal, assignment and upsert above has
            // been called.
            return Ok();
        }

        /// <summary>
        /// Links one access profile to one credential, both named by external id. A missing id
        /// answers 404 rather than 400.
        /// </summary>
        [Route("assignaccessprofilebyexternalid")]
        [HttpPost]
        [SwaggerOperation("AssignAccessProfileByExternalId", Tags = new[] { "Privilege" })]
        public IHttpActionResult AssignAccessProfileByExternalId(string accessProfileExternalId, string credentialExternalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: " + "AssignAccessProfileByExternalId "));

            if (string.IsNullOrEmpty(accessProfileExternalId) || string.IsNullOrEmpty(credentialExternalId))
                return NotFound();
            
            var credentialManager = new CredentialManager();
            var accessProfileManager = new AccessProfileManager();

            var credential = credentialManager.GetCredentialByExternalId(credentialExternalId);
            // The profile is loaded with its privileges, but only its AccessProfileId is used
            // below.
            var accessProfile = accessProfileManager.GetAccessProfileWithPrivilegesByExternalId(accessProfileExternalId);

            // An id of 0 on either looked-up record is treated the same as a failed lookup.
            if (credential == null || accessProfile == null || credential.CredentialId == 0 || accessProfile.AccessProfileId == 0)
            {
                return NotFound();
            }

            // No check is made here for an existing assignment before this call.
            credentialManager.AssignAccessProfile(credential.CredentialId, accessProfile.AccessProfileId);

            return Ok();
        }

        /// <summary>
        /// Removes the link between one access profile and one credential, both named by external
        /// id. Validation matches the assign endpoint.
        /// </summary>
        [Route("removeaccessprofileassignmentbyexternalid")]
        [HttpPost]
        [SwaggerOperation("RemoveAccessProfileAssignmentByExternalId", Tags = new[] { "Privilege" })]
        public IHttpActionResult RemoveAccessProfileAssignmentByExternalId(string accessProfileExternalId, string credentialExternalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: " + "RemoveAccessProfileAssignmentByExternalId "));

            if (string.IsNullOrEmpty(accessProfileExternalId) || string.IsNullOrEmpty(credentialExternalId))
                return NotFound();

            var credentialManager = new CredentialManager();
            var accessProfileManager = new AccessProfileManager();

            // Both records are resolved before either is checked, so both lookups run even when
            // the first one fails.
            var credential = credentialManager.GetCredentialByExternalId(credentialExternalId);
            var accessProfile = accessProfileManager.GetAccessProfileWithPrivilegesByExternalId(accessProfileExternalId);

            // Any failed lookup, or an id of 0 on either record, answers 404 with no body.
            if (credential == null || accessProfile == null || credential.CredentialId == 0 || accessProfile.AccessProfileId == 0)
            {
                return NotFound();
            }
            
            // No check is made here that the profile is currently assigned, so the result depends
            // on how RemoveAccessProfile handles a missing link.
            credentialManager.RemoveAccessProfile(credential.CredentialId, accessProfile.AccessProfileId);

            return Ok();
        }
    }

}
