/*
 * Serves the door, door-group and location REST endpoints under api/door, turning request models
 * into business entities and entities back into response models. Each action logs its call, builds
 * the managers it needs (DoorManager, DoorGroupManager, ControllerManager, LocationManager) fresh
 * for that call, and turns missing records and bad input into 404 and 400 content results.
 * Door-state, reader-state and lock-tracker data come from an IDoorStateService that MEF imports
 * in the constructor, and each item is joined to its door by a separate DoorManager lookup.
 * Creating a door or moving it to another controller also updates that controller's assigned-door
 * list. Creating or updating a door group then adds group members, and on update removes them, so
 * the group matches the request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Context;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Communication.Logging;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using Sytaro.QuaviVia.WebAPI.Models;
using Swashbuckle.Swagger.Annotations;
using NodaTime;

namespace Sytaro.QuaviVia.WebAPI.Controllers
{
    /// <summary>
    /// [Export] registers the controller as a MEF part. [Authorize] applies to every action except
    /// those marked [AllowAnonymous], which here is only GetTimeZones.
    /// </summary>
    [Export]
    [Authorize]
    [RoutePrefix("api/door")]
    public class DoorController : ApiController, ILoggable
    {
        /// <summary>
        /// Filled only by SatisfyImportsOnce in the constructor. The door-state, reader-state and
        /// lock-tracker endpoints read it; no other action uses it.
        /// </summary>
        [Import(typeof(IDoorStateService), AllowDefault = false)]
        private IDoorStateService _doorStateManager;
        /// <summary>
        /// One context per controller instance, with an empty name and the WebApi context type. It
        /// is passed as the source of every door message SendDoorMessage sends, except
        /// ResetReaderComms.
        /// </summary>
        private readonly ISourceContext _sourceContext = new SourceContext {Name = string.Empty, ContextType = ContextType.WebApi};
        
        public DoorController()
        {
            // Composition runs only when a container has been set up. With no container the import
            // is never filled and the field stays null.
            if (ObjectBase.Container != null) ObjectBase.Container.SatisfyImportsOnce(this);

            // A missing import is only logged as an error. Construction still finishes, so the
            // null shows up later, in the door-state endpoints that use the field.
            if (_doorStateManager == null)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "API: _doorStateManager null!", null));
            }
        }
    
        /// <summary>
        /// Lists every door whose DeleteFlag is not set. An empty store returns an empty list with
        /// 200 rather than 404.
        /// </summary>
        [HttpGet, Route("getdoors"), ResponseType(typeof(IEnumerable<DoorResponse>)), SwaggerOperation("GetDoors", Tags = new[] { "Door" })]
        public IHttpActionResult GetDoors()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoors", null));

            var manager = new DoorManager();
            var doors = manager.GetAllDoorsWithExtended();

            // The Any() test only picks between two empty-or-filled results. Both branches return
            // 200, and the first also drops soft-deleted doors.
            if (doors.Any())
                return Ok(doors.Where(x => !x.DeleteFlag).Select(x => x.ToResponse()));
            else
                return Ok(new List<DoorResponse>());
        }

        /// <summary>
        /// Returns one door with its keys. A missing door yields 404 whether GetDoorWithKeys
        /// returns null or throws NotFoundException, and both paths use the same message.
        /// </summary>
        [HttpGet, Route("getdoor/{id:int}"), SwaggerOperation("GetDoor", Tags = new[] { "Door" })]
        [ResponseType(typeof(DoorResponse))]
        public IHttpActionResult GetDoor(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: GetDoor {id}", null));

            var manager = new DoorManager();
            try
            {
                var door = manager.GetDoorWithKeys(id);
                // The null path and the NotFoundException catch below give the same 404 body, so
                // callers cannot tell which of the two occurred.
                if (door == null)
                {
                    var message = $"A door with an id {id} was not found";
                    this.Log(new LogEntry(LoggingEventType.Warning, $"API: GetDoor ({id}) - {message}", null));
                    return Content(System.Net.HttpStatusCode.NotFound, message);
                }

                return Ok(door.ToResponse());
            }
            catch (NotFoundException e)
            {
                var message = $"A door with an id {id} was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: GetDoor ({id}) - {message}", null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Same lookup as GetDoor, but keyed by the caller's ExternalId and returned without keys.
        /// Both a null result and NotFoundException map to 404.
        /// </summary>
        [HttpGet, Route("getdoorbyexternalid/{externalid}"), SwaggerOperation("GetDoorByExternalId", Tags = new[] { "Door" })]
        [ResponseType(typeof(DoorResponse))]
        public IHttpActionResult GetDoorByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoorByExternalId " + externalId, null));

            var manager = new DoorManager();
            try
            {
                var door = manager.GetDoorByExternalId(externalId);
                if (door == null)
                {
                    var message = "A door with an external id " + externalId + " was not found";
                    this.Log(new LogEntry(LoggingEventType.Warning, "API: GetDoorByExternalId (" + externalId + ") - " + message, null));
                    return Content(System.Net.HttpStatusCode.NotFound, message);
                }

                return Ok(door.ToResponse());
            }
            catch (NotFoundException e)
            {
                var message = "A door with an external id " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: GetDoorByExternalId (" + externalId + ") - " + message, null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a door from the request body. The ExternalId must be unused and DoorId must be
        /// 0. A door with a ControllerId is then linked into that controller's assignment list.
        /// </summary>
        [HttpPost, Route("createdoor"), SwaggerOperation("CreateDoor", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(DoorResponse))]
        public IHttpActionResult CreateDoor([FromBody]DoorRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: CreateDoor", null));

            // A body that cannot be bound to DoorRequest arrives as null and is rejected before
            // any manager is built.
            if (value == null)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "API: CreateDoor - Input value could not be converted to a door request", null));
                return Content(System.Net.HttpStatusCode.BadRequest, "Input value could not be converted to a door request");
            }

            var manager = new DoorManager();
            var updatedDoorEntity = value.ToEntity();

            // The uniqueness check is an exact string comparison against every door GetAllDoors
            // returns. With a null ExternalId in the request, any stored door whose ExternalId is
            // also null counts as a clash.
            var existingDoorWithSameExternalId = manager.GetAllDoors().Where(x => x.ExternalId == value.ExternalId).Any();

            if (existingDoorWithSameExternalId)
            {
                return Content(System.Net.HttpStatusCode.BadRequest, "A unique ExternalId is required for doors added via API ");
            }

            // This check runs after the uniqueness test, so a request that fails both gets the
            // ExternalId message.
            if (value.DoorId != 0)
            {
                return Content(System.Net.HttpStatusCode.BadRequest, "A new door must have a door id of 0. Use DoorUpdate method for updates.");
            }

            // With DoorId fixed at 0 by the check above, UpdateDoor is the create path. The
            // returned entity carries the new DoorId that the controller assignment below needs.
            var updatedDoor = manager.UpdateDoor(updatedDoorEntity);
            // A null ControllerId becomes 0, which means no controller, and the assignment block
            // is skipped. A ControllerId that GetController cannot find is skipped too.
            var controllerId = updatedDoor.ControllerId != null ? updatedDoor.ControllerId.Value : 0;
            if(controllerId != 0)
            {
                var controllerManager = new ControllerManager();
                var controller = controllerManager.GetController(controllerId);

                if(controller != null)
                {
                    // An offline door (a lock) is assigned to the controller on its own and
                    // never goes through the online (IO) list below.
                    if (updatedDoor.DoorType == DoorType.Offline)
                    {
                        // Locks have no IO device and need to be send back as physsical array, even if the IO list is empty
                        controllerManager.AssignDoorsToController(new List<int> {updatedDoor.DoorId }, controllerId, DoorType.Offline);
                    }
                    else
                    {
                        // Only the controller's online doors are read here. The offline branch
                        // above sends a one-door list instead.
                        var assignedDoors = controllerManager.GetAssignedDoors(controllerId, DoorType.Online);
                        // Keeps the assignment idempotent: if the controller already lists this
                        // door, nothing is sent.
                        if (!assignedDoors.Where(x => x.DoorId == updatedDoor.DoorId).Any()) // It doesn't already exist
                        {
                            var updatedListOfDoors = new List<int>();
                            // The full list of already assigned online ids plus the new one is
                            // passed. For example, assigned [3, 8] and new door 12 gives [3, 8,
                            // 12].
                            updatedListOfDoors = assignedDoors.Select(x => x.DoorId).ToList();
                            updatedListOfDoors.Add(updatedDoor.DoorId);
                            controllerManager.AssignDoorsToController(updatedListOfDoors, controllerId, DoorType.Online);
                        }
                    }
                }
            }

            return Ok(updatedDoor.ToResponse());
        }
        
        /// <summary>
        /// Updates a door by numeric id. The route id must be non-zero and equal to the body's
        /// DoorId, and the door must exist. Unlike the external-id variant, this action never
        /// touches controller assignments.
        /// </summary>
        [HttpPut, Route("updatedoor/{id:int}"), SwaggerOperation("UpdateDoor", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(DoorResponse))]
        public IHttpActionResult UpdateDoor(int id, [FromBody]DoorRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: UpdateDoor", null));

            if (value == null)
            {
                var msg = "Unable to parse DoorRequest. Please check the message formatting";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorByExternalId - " + msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg);
            }

            // Id 0 is refused here because, in CreateDoor, a DoorId of 0 is the create path.
            if (id == 0) { return Content(System.Net.HttpStatusCode.BadRequest, "The id must be a non-zero value corresponding to the door id of the door being updated"); }
            // Route id and body id must agree. For example, PUT updatedoor/5 with DoorId 6 returns
            // 400 and nothing is loaded.
            if (id != value.DoorId) { return Content(System.Net.HttpStatusCode.BadRequest, "The id should match the DoorRequest door id of the door being updated"); }

            var manager = new DoorManager();
            Door currentDoor;
            // Only NotFoundException is turned into 404. Any other exception from GetDoor leaves
            // the action.
            try { currentDoor = manager.GetDoor(id); }
            catch (NotFoundException) { return Content(System.Net.HttpStatusCode.NotFound, $"A door with an id {id} was not found"); }
            // ToEntity receives the stored door as well as the request, so the entity saved is
            // built from both.
            var updatedDoor = manager.UpdateDoor(value.ToEntity(currentDoor));

            return Ok(updatedDoor.ToResponse());
        }

        /// <summary>
        /// Updates a door found by ExternalId. It then links the door to its controller when the
        /// update sets a non-zero controller different from the one it had before.
        /// </summary>
        [HttpPut, Route("updatedoorbyexternalid/{externalId}"), SwaggerOperation("UpdateDoorByExternalId", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(DoorResponse))]
        public IHttpActionResult UpdateDoorByExternalId(string externalId, [FromBody]DoorRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: UpdateDoorByExternalId", null));
            if (value == null)
            {
                var msg = "Unable to parse DoorRequest. Please check the message formatting";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorByExternalId - " + msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg);
            }

            // A blank or whitespace route segment is rejected before any lookup.
            if (string.IsNullOrWhiteSpace(externalId)) {
                var msg = "The external id must be an non-empty string that correlates with the door being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorByExternalId - " + msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg); 
            }
            // The check is case-sensitive and ordinal, because it uses string inequality. For
            // example, "Door-1" in the route against "door-1" in the body returns 400.
            if (externalId != value.ExternalId)
            {
                var msg = "The external id input should match the DoorRequest external id of the door being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorByExternalId - " + msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg); 
            }
            
            var manager = new DoorManager();
            // Here a missing door is detected only by a null return; NotFoundException is not
            // caught in this action.
            var currentDoor = manager.GetDoorByExternalId(externalId);

            if(currentDoor == null)
            {
                var msg = $"A door with external id {externalId} was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorByExternalId - " + msg, null));
                return Content(System.Net.HttpStatusCode.NotFound, msg);
            }

            var updatedDoor = manager.UpdateDoor(value.ToEntity(currentDoor));
            // Null controller ids on either side become 0 so that the two can be compared.
            var updatedControllerId = updatedDoor.ControllerId != null ? updatedDoor.ControllerId.Value : 0;
            var currentControllerId = currentDoor.ControllerId != null ? currentDoor.ControllerId.Value : 0;
            // Reassignment runs only on an actual move to a controller. For example, current 5 and
            // updated 7 assigns to 7. Current 5 and updated 5 does nothing, and an updated value
            // of 0 or null does nothing either. Nothing is removed from the old controller here.
            if (updatedControllerId != 0 && updatedControllerId != currentControllerId)
            {
                var controllerManager = new ControllerManager();
                var controller = controllerManager.GetController(updatedControllerId);

                if (controller != null)
                {
                    // Offline doors go to the controller as a single-door Offline list, as in
                    // CreateDoor.
                    if (updatedDoor.DoorType == DoorType.Offline)
                    {
                        // Locks have no IO device and need to be send back as physsical array, even if the IO list is empty
                        controllerManager.AssignDoorsToController(new List<int> { updatedDoor.DoorId }, updatedControllerId, DoorType.Offline);
                    }
                    else
                    {
                        // Same append-if-missing step as in CreateDoor. The controller's current
                        // online ids plus this door are sent as one list.
                        var assignedDoors = controllerManager.GetAssignedDoors(updatedControllerId, DoorType.Online);
                        // It doesn't already exist
                        if (!assignedDoors.Where(x => x.DoorId == updatedDoor.DoorId).Any())
                        {
                            var updatedListOfDoors = new List<int>();
                            updatedListOfDoors = assignedDoors.Select(x => x.DoorId).ToList();
                            updatedListOfDoors.Add(updatedDoor.DoorId);
                            controllerManager.AssignDoorsToController(updatedListOfDoors, updatedControllerId, DoorType.Online);
                        }
                    }
                }
            }

            return Ok(updatedDoor.ToResponse());
        }

        /// <summary>
        /// Removes a door by id without checking first that it exists. The result is 200 once
        /// RemoveDoor returns.
        /// </summary>
        [HttpDelete, Route("removedoor/{id:int}"), SwaggerOperation("RemoveDoor", Tags = new[] { "Door" })]
        public IHttpActionResult RemoveDoor(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveDoor {id}", null));

            var manager = new DoorManager();

            // The second argument is passed as false. Every removal call in this controller passes
            // the same value.
            manager.RemoveDoor(id, false);

            return Ok();
        }

        /// <summary>
        /// Unlike RemoveDoor, this action looks the door up first, so an unknown ExternalId yields
        /// 404 before any removal is tried.
        /// </summary>
        [HttpDelete, Route("removedoorbyexternalid/{externalid}"), SwaggerOperation("RemoveDoorByExternalId", Tags = new[] { "Door" })]
        public IHttpActionResult RemoveDoorByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: RemoveDoorByExternalId " + externalId, null));

            var manager = new DoorManager();

            var door = manager.GetDoorByExternalId(externalId);
            if(door == null)
            {
                return Content(System.Net.HttpStatusCode.NotFound, "A door with external id " + externalId + " was not found");
            }

            manager.RemoveDoor(door.DoorId, false);

            return Ok();
        }

        /// <summary>
        /// Sends one command to a door, chosen by MessageType. The door may be given by DoorId or,
        /// when DoorId is 0, by DoorExternalId.
        /// </summary>
        [HttpPost, Route("senddoormessage"), SwaggerOperation("SendDoorMessage", Tags = new[] { "Door" })]
        public IHttpActionResult SendDoorMessage(DoorMessageRequest request)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: SendDoorMessage", null));

            if (request == null)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "API: SendDoorMessage - Input value could not be converted to a DoorMessageRequest", null));
                return Content(System.Net.HttpStatusCode.BadRequest, "Input value could not be converted to a DoorMessageRequest");
            }

            // Get doorid from either given doorid or doorexternalid value
            var doorId = request.DoorId;
            var doorManager = new DoorManager();
            // DoorExternalId is used only when DoorId is 0. If both are set, DoorId wins and the
            // external id is ignored. A non-zero DoorId is not checked for existence here.
            if(request.DoorId == 0 && !string.IsNullOrEmpty(request.DoorExternalId))
            {
                var doorByExternalId = doorManager.GetDoorByExternalId(request.DoorExternalId);
                if (doorByExternalId != null)
                {
                    doorId = doorByExternalId.DoorId;
                }
            }

            // doorId is still 0 when neither value was given or the external id matched no door.
            // Both cases return the same 404.
            if(doorId == 0) 
            { 
                return Content(System.Net.HttpStatusCode.NotFound, "No door was found with supplied DoorId or DoorExternalId"); 
            }

            // The resolved id is written back onto the request, so the log line and the switch
            // below both read the final id.
            request.DoorId = doorId;

            this.Log(new LogEntry(LoggingEventType.Information, $"API: SendDoorMessage | {request.DoorId}{request.MessageType}", null));
            // A MessageType that matches no case sends nothing, and the action still returns 200.
            switch (request.MessageType)
            {
                case DoorMessageType.Unlock:
                    doorManager.SendUnlockDoorMessage(_sourceContext, request.DoorId, request.MessageUuid);
                    break;

                case DoorMessageType.Toggle:
                    doorManager.SendToggleDoorMessage(_sourceContext, request.DoorId, request.MessageUuid);
                    break;

                case DoorMessageType.RemoteUpdate:
                    doorManager.SendRemoteUpdateDoorMessage(_sourceContext, request.DoorId, request.MessageUuid);
                    break;

                case DoorMessageType.Lockdown:
                    doorManager.SendLockdownDoorMessage(_sourceContext, request.DoorId, request.MessageUuid);
                    break;

                case DoorMessageType.CancelLockdown:
                    doorManager.SendCancelLockdownDoorMessage(_sourceContext, request.DoorId, request.MessageUuid);
                    break;

                case DoorMessageType.ResetReaderComms:
                    // This send takes neither the source context nor the MessageUuid. It passes a
                    // fixed one-element list containing 1.
                    doorManager.SendResetReaderComms(request.DoorId, new List<int> { 1 });
                    break;

                case DoorMessageType.PullLogs:
                    // PullLogs and PullLogsWithClear call the same method. They differ only in the
                    // final flag, false here and true below.
                    doorManager.SendRemotePullLogsMessage(_sourceContext, request.DoorId, request.MessageUuid, false);
                    break;

                case DoorMessageType.PullLogsWithClear:
                    doorManager.SendRemotePullLogsMessage(_sourceContext, request.DoorId, request.MessageUuid, true);
                    break;

                case DoorMessageType.RequestLockInfo:
                    doorManager.SendRequestLockInfoUpdateMessage(_sourceContext, request.DoorId, request.MessageUuid);
                    break;
            }
            
            return Ok();
        }
    
        /// <summary>
        /// Returns all door-state notifications except those with DoorId 0. Each one is paired with
        /// its door through one GetDoor call per notification.
        /// </summary>
        [HttpGet, Route("getdoorstatenotifications"), ResponseType(typeof(IEnumerable<DoorStateNotificationResponse>)), SwaggerOperation("GetDoorStateNotifications", Tags = new[] { "Door" })]
        public IHttpActionResult GetDoorStateNotifications()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoorStateNotifications", null));

            var notifications = _doorStateManager.GetDoorStateNotifications();
            var doorManager = new DoorManager();
            // ToList runs the query, and so all the GetDoor calls, before Ok wraps the result.
            return Ok(notifications.Where(x => x.DoorId != 0).Select(x => x.ToResponse(doorManager.GetDoor(x.DoorId))).ToList());
        }

        /// <summary>
        /// Resolves the door by ExternalId and then hands its DoorId to GetDoorStateNotification,
        /// so a successful call logs under both action names.
        /// </summary>
        [HttpGet, Route("getdoorstatenotificationbyexternalid/{externalid}"), ResponseType(typeof(DoorStateNotificationResponse)), SwaggerOperation("GetDoorStateNotificationByExternalId", Tags = new[] { "Door" })]
        public IHttpActionResult GetDoorStateNotificationByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoorStateNotificationByExternalId", null));

            var manager = new DoorManager();

            var door = manager.GetDoorByExternalId(externalId);
            if (door == null)
            {
                return Content(System.Net.HttpStatusCode.NotFound, "A door with external id " + externalId + " was not found");
            }

            // The result of the numeric-id action is returned as it stands, including its own 404
            // if GetDoor throws for that id.
            return GetDoorStateNotification(door.DoorId);
        }

        /// <summary>
        /// Returns every notification for one door as a sequence, which is empty when the door has
        /// none. A door id that GetDoor rejects with NotFoundException gives 404.
        /// </summary>
        [HttpGet, Route("getdoorstatenotification/{doorId}"), ResponseType(typeof(DoorStateNotificationResponse)), SwaggerOperation("GetDoorStateNotification", Tags = new[] { "Door" })]
        public IHttpActionResult GetDoorStateNotification(int doorId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoorStateNotification", null));

            var doorManager = new DoorManager();
            try
            {
                // The door is loaded first. A missing door therefore ends in 404 before the
                // notifications are read, and every response shares this one door entity.
                var door = doorManager.GetDoor(doorId);
                // The full notification list is fetched from the service and then filtered in
                // memory by door id.
                var notifications = _doorStateManager.GetDoorStateNotifications().Where(x => x.DoorId == doorId);
                return Ok(notifications.Select(x => x.ToResponse(door)));
            }
            catch (NotFoundException e)
            {
                return Content(System.Net.HttpStatusCode.NotFound, $"A door with door id {doorId} was not found");
            }
        }

        /// <summary>
        /// Reader-state notifications are paired with their doors by one GetDoor call each. Unlike
        /// the door-state list, entries with DoorId 0 are not filtered out.
        /// </summary>
        [HttpGet, Route("getdoorreaderstatenotifications"), ResponseType(typeof(IEnumerable<DoorReaderStateNotificationResponse>)), SwaggerOperation("GetDoorReaderStateNotifications", Tags = new[] { "Door" })]
        public IHttpActionResult GetDoorReaderStateNotifications()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoorReaderStateNotifications", null));

            var doorManager = new DoorManager();

            var notifications = _doorStateManager.GetDoorReaderStateNotifications();
            // ToResponse receives the loaded door for each notification.
            return Ok(notifications.Select(x => x.ToResponse(doorManager.GetDoor(x.DoorId))));
        }

        /// <summary>
        /// Lock message tracker items from the door-state service, each joined to its door by a
        /// separate GetDoor call.
        /// </summary>
        [HttpGet, Route("getlockmessagetrackeritems"), ResponseType(typeof(IEnumerable<LockMessageTrackerItemResponse>)), SwaggerOperation("GetAllLockMessageTrackerItems", Tags = new[] { "Door" })]
        public IHttpActionResult GetAllLockMessageTrackerItems()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetAllLockMessageTrackerItems", null));

            var doorManager = new DoorManager();

            var notifications = _doorStateManager.GetLockMessageTrackerItems();
            return Ok(notifications.Select(x => x.ToResponse(doorManager.GetDoor(x.DoorId))));
        }

        /// <summary>
        /// Lists door groups whose DeleteFlag is not set. Each group carries the ExternalId values
        /// of its assigned doors, which costs one GetAssignedDoors call per group.
        /// </summary>
        [HttpGet, Route("getdoorgroups"), ResponseType(typeof(IEnumerable<DoorGroupResponse>)), SwaggerOperation("GetDoorGroups", Tags = new[] { "Door" })]
        public IHttpActionResult GetDoorGroups()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoorGroups", null));

            var manager = new DoorGroupManager();
            var doorGroups = manager.GetDoorGroups(true);

            // The assigned-door values in each response are ExternalId strings, not DoorId
            // numbers.
            if (doorGroups.Any())
                return Ok(doorGroups.Where(x => !x.DeleteFlag).Select(x => x.ToResponse(manager.GetAssignedDoors(x.DoorGroupId).Select(y => y.ExternalId))));
            else
                return Ok(new List<DoorGroupResponse>());
        }

        /// <summary>
        /// Returns one door group. A null result and NotFoundException both give the same 404, as
        /// in GetDoor.
        /// </summary>
        [HttpGet, Route("getdoorgroup/{id:int}"), SwaggerOperation("GetDoorGroup", Tags = new[] { "Door" })]
        [ResponseType(typeof(DoorGroupResponse))]
        public IHttpActionResult GetDoorGroup(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: GetDoorGroup {id}", null));

            var manager = new DoorGroupManager();
            try
            {
                var doorGroup = manager.GetDoorGroup(id);
                if (doorGroup == null)
                {
                    var message = $"A door group with an id {id} was not found";
                    this.Log(new LogEntry(LoggingEventType.Warning, $"API: GetDoorGroup ({id}) - {message}", null));
                    return Content(System.Net.HttpStatusCode.NotFound, message);
                }

                // The group is read again through GetAssignedDoors. The variable doorIds holds the
                // doors' ExternalId values.
                var doors = manager.GetAssignedDoors(id);
                var doorIds = doors.Select(x => x.ExternalId);

                return Ok(doorGroup.ToResponse(doorIds));
            }
            catch (NotFoundException e)
            {
                var message = $"A door group with an id {id} was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: GetDoorGroup ({id}) - {message}", null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Same as GetDoorGroup, but found by the group's ExternalId. The assigned doors are then
        /// read by the group's numeric DoorGroupId.
        /// </summary>
        [HttpGet, Route("getdoorgroupbyexternalid/{externalid}"), SwaggerOperation("GetDoorGroupByExternalId", Tags = new[] { "Door" })]
        [ResponseType(typeof(DoorGroupResponse))]
        public IHttpActionResult GetDoorGroupByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetDoorGroupByExternalId " + externalId, null));

            var manager = new DoorGroupManager();

            try
            {
                var doorGroup = manager.GetDoorGroupByExternalId(externalId);
                if (doorGroup == null)
                {
                    var message = "A door group with an external id " + externalId + " was not found";
                    this.Log(new LogEntry(LoggingEventType.Warning, "API: GetDoorGroupByExternalId (" + externalId + ") - " + message, null));
                    return Content(System.Net.HttpStatusCode.NotFound, message);
                }

                var doors = manager.GetAssignedDoors(doorGroup.DoorGroupId);
                var doorIds = doors.Select(x => x.ExternalId);

                return Ok(doorGroup.ToResponse(doorIds));
            }
            catch (NotFoundException e)
            {
                var message = "A door group with an external id " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: GetDoorGroupByExternalId (" + externalId + ") - " + message, null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a door group and then assigns doors to it. Assignment failures for single doors
        /// are logged and skipped, so the group is still created and 200 is returned.
        /// </summary>
        [HttpPost, Route("createdoorgroup"), SwaggerOperation("CreateDoorGroup", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(DoorGroupResponse))]
        public IHttpActionResult CreateDoorGroup([FromBody]DoorGroupRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: CreateDoorGroup", null));

            if (value == null)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "API: CreateDoorGroup - Input value could not be converted to a doorgroup request", null));
                return Content(System.Net.HttpStatusCode.BadRequest, "Input value could not be converted to a doorgroup request");
            }

            var manager = new DoorGroupManager();
            var updatedDoorGroupEntity = value.ToEntity();

            // Uniqueness is checked against GetDoorGroups(false), by exact string comparison of
            // ExternalId.
            var existingDoorGroupWithSameExternalId = manager.GetDoorGroups(false).Where(x => x.ExternalId == value.ExternalId).Any();

            if (existingDoorGroupWithSameExternalId)
            {
                var msg = "API: CreateDoorGroup - A unique ExternalId is required for door groups added via API";
                this.Log(new LogEntry(LoggingEventType.Warning, msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg);
            }

            // Only a zero DoorGroupId is accepted, which makes the UpdateDoorGroup call below the
            // create path.
            if (value.DoorGroupId != 0)
            {
                var msg = "API: CreateDoorGroup - A new door must have a door group id of 0. Use DoorGroupUpdate method for updates.";
                this.Log(new LogEntry(LoggingEventType.Warning, msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg);
            }

            // The saved group supplies the new DoorGroupId, and every assignment call below uses
            // that id.
            var updatedDoorGroup = manager.UpdateDoorGroup(updatedDoorGroupEntity);

            // If assigned doors ids were specified, use those. Otherwise use external ids
            if (value.AssignedDoorsIds != null && value.AssignedDoorsIds.Any())
            {
                // Found valid doorids in assigneddoors, so use those
                foreach (var doorId in value.AssignedDoorsIds)
                {
                    // Each door is assigned in its own try. A door that is already a member, or
                    // that fails for any other reason, is logged, and the loop goes on to the next
                    // door.
                    try
                    {
                        manager.AssignDoorToDoorGroup(updatedDoorGroup.DoorGroupId, doorId);
                    }
                    catch (DoorAlreadyAddedException de)
                    {
                        this.Log("Door already added. Just skip");
                    }
                    catch (Exception e)
                    {
                        this.Log("API : CreateDoorGroup - Error adding door to door group.....");
                    }
                }
            }
            else if(value.AssignedDoorsExternalIds != null && value.AssignedDoorsExternalIds.Any())
            {
                // No valid doorids given, so use external ids
                var doorManager = new DoorManager();
                // This branch runs only when AssignedDoorsIds is null or empty. Blank entries are
                // skipped, and each remaining external id is resolved to a door before it is
                // assigned.
                foreach (var externalId in value.AssignedDoorsExternalIds)
                {
                    // Whitespace-only entries are ignored without a log line. An id that matches
                    // no door is logged as not found.
                    if (!string.IsNullOrWhiteSpace(externalId))
                    {
                        var door = doorManager.GetDoorByExternalId(externalId);
                        if (door != null)
                        {
                            try
                            {
                                manager.AssignDoorToDoorGroup(updatedDoorGroup.DoorGroupId, door.DoorId);
                            }
                            catch (DoorAlreadyAddedException de)
                            {
                                this.Log("Door already added. Just skip");
                            }
                            catch (Exception e)
                            {
                                this.Log("API : CreateDoorGroup - Error adding door to door group.....");
                            }
                        }
                        else
                        {
                            this.Log("API : CreateDoorGroup - Door with externalid " + externalId + " not found");
                        }
                    }
                }
            }

            // The group and its doors are reloaded after assignment, so the response shows only
            // the doors that were actually assigned, given as their ExternalId values.
            updatedDoorGroup = manager.GetDoorGroup(updatedDoorGroup.DoorGroupId);
            var doors = manager.GetAssignedDoors(updatedDoorGroup.DoorGroupId);
            var doorIds = doors.Select(x => x.ExternalId);
            return Ok(updatedDoorGroup.ToResponse(doorIds));
        }

        /// <summary>
        /// Updates a door group's fields and then makes its membership match the request.
        /// Membership is synced by door ids when AssignedDoorsIds is non-empty, otherwise by
        /// external ids. When both lists are null or empty, membership is left as it was.
        /// </summary>
        [HttpPut, Route("updatedoorgroup/{id:int}"), SwaggerOperation("UpdateDoorGroup", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(DoorGroupResponse))]
        public IHttpActionResult UpdateDoorGroup(int id, [FromBody]DoorGroupRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: UpdateGroupDoor", null));

            // As with doors, id 0 is refused, and the route id must equal the body's DoorGroupId.
            // Because of this, value.DoorGroupId below can stand in for id.
            if (id == 0) { return Content(System.Net.HttpStatusCode.BadRequest, "The id must be a non-zero value corresponding to the door id of the door being updated"); }
            if (id != value.DoorGroupId) { return Content(System.Net.HttpStatusCode.BadRequest, "The id should match the DoorRequest door id of the door being updated"); }

            var manager = new DoorGroupManager();
            // currentDoorGroup is kept for the removal pass. Its AssignedDoors list, loaded here,
            // is what gets compared with the request.
            var currentDoorGroup = manager.GetDoorGroup(id);
            if (currentDoorGroup == null) { return Content(System.Net.HttpStatusCode.NotFound, $"A door group with an id {id} was not found"); }
            // ToEntity builds the saved entity from the request together with the loaded group.
            // Group fields are saved before any membership change.
            var updatedDoorGroup = manager.UpdateDoorGroup(value.ToEntity(currentDoorGroup));

            /* Assigned Doors */

            // Use assigneddoorids, if exists
            if (value.AssignedDoorsIds != null && value.AssignedDoorsIds.Any())
            {
                // First every requested door is added. Doors that are already members raise
                // DoorAlreadyAddedException, which is logged and skipped.
                foreach (var doorId in value.AssignedDoorsIds)
                {
                    try
                    {
                        manager.AssignDoorToDoorGroup(value.DoorGroupId, doorId);
                    }
                    catch (DoorAlreadyAddedException de)
                    {
                        this.Log("Door already added. Just skip");
                    }
                    catch (Exception e)
                    {
                        this.Log("API : UpdateGroupDoor - Error adding door to door group.....");
                    }
                }

                // Remove any missing doors
                if (currentDoorGroup.AssignedDoors != null && currentDoorGroup.AssignedDoors.Any())
                {
                    // Next, any currently assigned door missing from the request is removed. For
                    // example, members [1, 2, 3] and a request of [2, 4] add 4 and remove 1 and 3.
                    var currentDoorIds = currentDoorGroup.AssignedDoors.Select(x => x.DoorId).ToList();
                    foreach (var doorId in currentDoorIds)
                    {
                        this.Log(string.Format("API : UpdateGroupDoor - Checking {0} ", doorId));
                        // Membership in the request is tested by the integer DoorId only.
                        if (!value.AssignedDoorsIds.Contains(doorId))
                        {
                            manager.RemoveDoorFromDoorGroup(value.DoorGroupId, doorId);
                            this.Log(string.Format("API : UpdateGroupDoor - Removed doorId {0} from door group {1} ({2}) ", doorId, value.Name, value.DoorGroupId));
                        }
                    }
                }
            }
            // No assigneddoorids, so use external ids instead
            else if (value.AssignedDoorsExternalIds != null && value.AssignedDoorsExternalIds.Any())
            {
                // External-id sync mirrors the id path: add every resolvable requested door, then
                // remove current members whose ExternalId is absent from the request.
                var doorManager = new DoorManager();
                foreach (var externalId in value.AssignedDoorsExternalIds)
                {
                    if (!string.IsNullOrWhiteSpace(externalId))
                    {
                        var door = doorManager.GetDoorByExternalId(externalId);
                        if (door != null)
                        {
                            try
                            {
                                manager.AssignDoorToDoorGroup(value.DoorGroupId, door.DoorId);
                            }
                            catch (DoorAlreadyAddedException de)
                            {
                                this.Log("Door already added. Just skip");
                            }
                            catch (Exception e)
                            {
                                this.Log("API : UpdateGroupDoor - Error adding door to door group.....");
                            }
                        }
                        else
                        {
                            this.Log("API : UpdateGroupDoor - Door with externalid " + externalId + " not found");
                        }
                    }
                }
                // Remove any missing doors
                if (currentDoorGroup.AssignedDoors != null && currentDoorGroup.AssignedDoors.Any())
                {
                    // Current members with a blank ExternalId are left out of the removal list, so
                    // this path never removes them.
                    var currentDoorExternalIds = currentDoorGroup.AssignedDoors.Select(x => x.ExternalId).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                    foreach (var externalId in currentDoorExternalIds)
                    {
                        this.Log("API : UpdateGroupDoor - Checking externalid: " + externalId + " ");
                        // The test is an exact, case-sensitive match against the requested
                        // external ids.
                        if (!value.AssignedDoorsExternalIds.Contains(externalId))
                        {
                            // The door is looked up again by ExternalId to obtain its DoorId for
                            // the removal call; a door no longer found is skipped.
                            var door = doorManager.GetDoorByExternalId(externalId);
                            if (door == null)
                                continue;
                            manager.RemoveDoorFromDoorGroup(value.DoorGroupId, door.DoorId);
                            this.Log(string.Format("API : UpdateGroupDoor - Removed doorId {0} from door group {1} ({2}) ", externalId, value.Name, value.DoorGroupId));
                        }
                    }
                }
            }

            // The group and its assigned doors are reloaded by the route id, so the response
            // reflects what the add and remove calls left in place.
            updatedDoorGroup = manager.GetDoorGroup(id);
            var doors = manager.GetAssignedDoors(id);
            var doorIds = doors.Select(x => x.ExternalId);
            return Ok(updatedDoorGroup.ToResponse(doorIds));
        }

        /// <summary>
        /// Finds the group by ExternalId and then delegates to UpdateDoorGroup. For that call to
        /// pass, the body's DoorGroupId must also equal the stored group's id.
        /// </summary>
        [HttpPut, Route("updatedoorgroupbyexternalid/{externalid}"), SwaggerOperation("UpdateDoorGroupByExternalId", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(DoorGroupResponse))]
        public IHttpActionResult UpdateDoorGroupByExternalId(string externalId, [FromBody]DoorGroupRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: UpdateDoorGroupByExternalId", null));

            if (string.IsNullOrWhiteSpace(externalId)) {
                var msg = "The external id must be an non-empty string that correlates with the door group being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorByExternalId - " + msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg); 
            }
            // The route and body external ids must match exactly, case included.
            if (externalId != value.ExternalId)
            {
                var msg = "The external id input should match the DoorGroupRequest external id of the door group being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorByExternalId - " + msg, null));
                return Content(System.Net.HttpStatusCode.BadRequest, msg); 
            }

            var manager = new DoorGroupManager();
            var currentDoorGroup = manager.GetDoorGroupByExternalId(externalId);

            if(currentDoorGroup == null)
            {
                var message = "A door group with external id " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateDoorGroupByExternalId - " + message, null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }
            
            // The delegated call logs again, repeats the id checks, and reloads the group by its
            // numeric id.
            return UpdateDoorGroup(currentDoorGroup.DoorGroupId, value);
        }

        /// <summary>
        /// Removes a door group by id. There is no lookup first, and the result is 200 once
        /// RemoveDoorGroup returns.
        /// </summary>
        [HttpDelete, Route("removedoorgroup/{id:int}"), SwaggerOperation("RemoveDoorGroup", Tags = new[] { "Door" })]
        public IHttpActionResult RemoveDoorGroup(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveDoorGroup {id}", null));

            var manager = new DoorGroupManager();

            manager.RemoveDoorGroup(id, false);

            return Ok();
        }

        [HttpDelete, Route("removedoorgroupbyexternalid/{externalid}"), SwaggerOperation("RemoveDoorGroupByExternalId", Tags = new[] { "Door" })]
        public IHttpActionResult RemoveDoorGroupByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: RemoveDoorGroupByExternalId " + externalId, null));

            var manager = new DoorGroupManager();

            // A lookup by ExternalId comes first, so an unknown value yields 404 before the
            // removal.
            var doorGroup = manager.GetDoorGroupByExternalId(externalId);
            if(doorGroup == null)
            {
                var message = "A door group with external id " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: RemoveDoorGroupByExternalId - " + message, null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }

            manager.RemoveDoorGroup(doorGroup.DoorGroupId, false);

            return Ok();
        }

        /// <summary>
        /// Empties a group's membership and keeps the group. This is the only way here to clear
        /// every member, since an update with empty door lists leaves membership unchanged.
        /// </summary>
        [HttpDelete, Route("removeallassigneddoorsfromdoorgroup/{id:int}"), SwaggerOperation("RemoveAllAssignedDoorsFromDoorGroup", Tags = new[] { "Door" })]
        public IHttpActionResult RemoveAllAssignedDoorsFromDoorGroup(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveAllAssignedDoorsFromDoorGroup {id}", null));

            var manager = new DoorGroupManager();

            var doorGroup = manager.GetDoorGroup(id);
            if(doorGroup == null)
            {
                var message = $"A door group with id {id} was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: RemoveAllAssignedDoorsFromDoorGroup - " + message, null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }

            // Membership is cleared by saving the group with AssignedDoors set to null, rather
            // than by removing doors one at a time.
            doorGroup.AssignedDoors = null;
            manager.UpdateDoorGroup(doorGroup);

            return Ok();
        }

        /// <summary>
        /// Same as the numeric variant, but the group is found by ExternalId. An unknown external
        /// id yields 404.
        /// </summary>
        [HttpDelete, Route("removeallassigneddoorsfromdoorgroupbyexternalid/{externalid}"), SwaggerOperation("RemoveAllAssignedDoorsFromDoorGroupByExternalId", Tags = new[] { "Door" })]
        public IHttpActionResult RemoveAllAssignedDoorsFromDoorGroupByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: RemoveAllAssignedDoorsFromDoorGroupByExternalId " + externalId, null));

            var manager = new DoorGroupManager();

            var doorGroup = manager.GetDoorGroupByExternalId(externalId);
            if(doorGroup == null)
            {
                var message = "A door group with external id " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: RemoveAllAssignedDoorsFromDoorGroupByExternalId - " + message, null));
                return Content(System.Net.HttpStatusCode.NotFound, message);
            }

            // The same null-and-save step clears the members.
            doorGroup.AssignedDoors = null;
            manager.UpdateDoorGroup(doorGroup);

            return Ok();
        }

        /// <summary>
        /// Get a list of all TimeZone ids in the application
        /// </summary>
        [HttpGet]
        [Route("gettimezones")]
        [AllowAnonymous]
        [ResponseType(typeof(IEnumerable<string>))]
        [SwaggerOperation("GetTimeZones", Tags = new[] { "Door" })]
        public IHttpActionResult GetTimeZones()
        {
            // This is the only anonymous action in the controller; the class-level [Authorize]
            // does not apply to it.
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetTimeZones", null));

            // The ids come from NodaTime's bundled TZDB provider, for example "Europe/London". The
            // result does not depend on any stored data.
            return Ok(DateTimeZoneProviders.Tzdb.Ids.ToList());
        }

        [HttpGet]
        [Route("getlocations")]
        [ResponseType(typeof(IEnumerable<LocationResponse>))]
        [SwaggerOperation("GetLocations", Tags = new[] { "Door" })]
        public IHttpActionResult GetLocations()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetLocations", null));

            var manager = new LocationManager();
            // Every location from LocationManager is returned. Unlike the door lists, there is no
            // DeleteFlag filter here.
            return Ok(manager.GetLocations().Select(x => x.ToResponse()));
        }

        /// <summary>
        /// Creates a location. The name must be unused (exact, case-sensitive match) and LocationId
        /// must be 0; the same ordering as CreateDoor decides which 400 is returned.
        /// </summary>
        [HttpPost]
        [Route("createlocation")]
        [SwaggerOperation("CreateLocation", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(LocationResponse))]
        public IHttpActionResult CreateLocation([FromBody]LocationRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: CreateLocation", null));

            if (value == null) return Content(System.Net.HttpStatusCode.BadRequest, "Input value could not be converted to a location request");

            var manager = new LocationManager();
            var updatedLocationEntity = value.ToEntity();

            var existingLocationWithSameName = manager.GetLocations().Where(x => x.LocationName == value.LocationName).Any();

            if (existingLocationWithSameName)
            {
                return Content(System.Net.HttpStatusCode.BadRequest, "A unique Name is required for locations added via API ");
            }

            if (value.LocationId != 0)
            {
                return Content(System.Net.HttpStatusCode.BadRequest, "A new location must have a location id of 0. Use LocationUpdate method for updates.");
            }

            // With LocationId 0, UpdateLocation creates the record, and the returned entity
            // carries the new id.
            var updatedLocation = manager.UpdateLocation(updatedLocationEntity);

            return Ok(updatedLocation.ToResponse());

        }

        /// <summary>
        /// Updates a location by id. The route id must be non-zero and equal the body's LocationId,
        /// and the location must exist. The stored record and the request are combined through
        /// ToEntity.
        /// </summary>
        [HttpPut]
        [Route("updatelocation/{id:int}")]
        [SwaggerOperation("Location", Tags = new[] { "Door" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(LocationResponse))]
        public IHttpActionResult UpdateLocation(int id, [FromBody]LocationRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: UpdateLocation", null));

            if (id == 0) { return Content(System.Net.HttpStatusCode.BadRequest, "The id must be a non-zero value corresponding to the location id of the location being updated"); }
            if (id != value.LocationId) { return Content(System.Net.HttpStatusCode.BadRequest, "The id should match the LocationRequest location id of the location being updated"); }

            var manager = new LocationManager();
            // A missing location is detected by a null return from GetLocation, and it yields 404.
            var currentLocation = manager.GetLocation(id);
            if (currentLocation == null) { return Content(System.Net.HttpStatusCode.NotFound, $"A location with an id {id} was not found"); }
            var updatedLocation = manager.UpdateLocation(value.ToEntity(currentLocation));

            return Ok(updatedLocation.ToResponse());

        }
    }
}
