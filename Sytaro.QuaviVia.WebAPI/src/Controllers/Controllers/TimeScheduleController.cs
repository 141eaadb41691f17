/*
 * REST endpoints under api/timeschedule that list, read, create, update and delete time schedules
 * and their time intervals. Every action builds its own TimeScheduleManager, so no state is shared
 * between requests. Reads turn entities into responses with ToResponse, and writes turn requests
 * into entities with ToEntity. Updates and removals refuse any schedule whose id is below 3.
 * Updating by external id looks up the numeric id and then hands off to UpdateTimeSchedule, which
 * reconciles the intervals before it saves the schedule itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Logging;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using Swashbuckle.Swagger.Annotations;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Controllers
{
    /// <summary>
    /// Provides access to TimeSchedule information including addition, modification, and removal of TimeSchedule(s)
    /// </summary>
    [RoutePrefix("api/timeschedule")]
    [Authorize]
    public class TimeScheduleController : ApiController, ILoggable
    {
        /// <summary>
        /// Returns a list of all defined Time Schedules
        /// </summary>
        [HttpGet]
        [ResponseType(typeof(IEnumerable<TimeScheduleResponse>))]
        [SwaggerOperation(OperationId = "GetTimeSchedules", Tags = new[] { "TimeSchedule" })]
        [Route("gettimeschedules")]
        public IHttpActionResult GetTimeSchedules()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetTimeSchedules "));
            TimeScheduleManager manager = new TimeScheduleManager();
            IEnumerable<TimeSchedule> timeSchedules = manager.GetTimeSchedulesWithIntervals();
            // Both branches return 200 with a JSON array, so an empty store gives [] and never a
            // 404.
            if (timeSchedules.Any())
            {
                return Ok(timeSchedules.Select(x => x.ToResponse()));
            }
            else
            {
                return Ok(new List<TimeScheduleResponse>());
            }
        }

        /// <summary>
        /// Returns the time schedule with the specified id
        /// </summary>
        [HttpGet]
        [ResponseType(typeof(TimeScheduleResponse))]
        [SwaggerOperation(OperationId = "GetTimeSchedule", Tags = new[] { "TimeSchedule" })]
        [Route("gettimeschedule/{id:int}")]
        public IHttpActionResult GetTimeSchedule(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: GetTimeSchedule - {id} "));
            TimeScheduleManager manager = new TimeScheduleManager();
            TimeSchedule timeSchedule = manager.GetTimeSchedule(id);
            // An unknown id gives 404 with a plain-text message, logged as a warning.
            if (timeSchedule == null)
            {
                var msg = $"A time schedule with id of {id} was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: GetTimeSchedule - " + msg));
                return Content(HttpStatusCode.NotFound, msg);
            }
            return Ok(timeSchedule.ToResponse());
        }

        /// <summary>
        /// Returns the time schedule with the specified external id
        /// </summary>
        [HttpGet]
        [ResponseType(typeof(TimeScheduleResponse))]
        [SwaggerOperation(OperationId = "GetTimeScheduleByExternalId", Tags = new[] { "TimeSchedule" })]
        [Route("gettimeschedulebyexternalid/{externalid}")]
        public IHttpActionResult GetTimeScheduleByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetTimeScheduleByExternalId - " + externalId + " "));
            TimeScheduleManager manager = new TimeScheduleManager();
            TimeSchedule timeSchedule = manager.GetTimeScheduleByExternalId(externalId);
            // The lookup is by the string from the route, compared exactly, and a miss gives 404.
            if (timeSchedule == null)
            {
                var msg = "A time schedule with an external id of " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: GetTimeSchedule - " + msg));
                return Content(HttpStatusCode.NotFound, msg);
            }
            return Ok(timeSchedule.ToResponse());
        }

        /// <summary>
        /// Creates a new time schedule on QuaviVia
        /// </summary>
        [HttpPost]
        [SwaggerOperation(OperationId = "CreateTimeSchedule", Tags = new[] { "TimeSchedule" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(TimeScheduleResponse))]
        [Route("createtimeschedule")]
        public IHttpActionResult CreateTimeSchedule([FromBody] Models.TimeScheduleRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: CreateTimeSchedule "));
            // Null here means the body was missing or could not be bound to TimeScheduleRequest.
            if (value == null)
                return Content(HttpStatusCode.BadRequest, "Input value could not be converted to a timeSchedule request");

            TimeScheduleManager manager = new TimeScheduleManager();
            // The entity is built before validation, so the conversion runs even for requests that
            // are rejected below.
            TimeSchedule timeSchedule = value.ToEntity();

            // Every schedule returned by GetTimeSchedules(false) is compared on ExternalId with
            // ==. A null ExternalId in the request therefore counts as a duplicate of any stored
            // schedule whose ExternalId is also null.
            bool duplicate = manager.GetTimeSchedules(false).Where(x => x.ExternalId == value.ExternalId).Any();
            if (duplicate)
            {
                return Content(HttpStatusCode.BadRequest, "A unique ExternalId is required for timeSchedules added via API ");
            }
            // The duplicate check runs first, so a request that fails both checks gets the
            // duplicate message.
            if (value.TimeScheduleId != 0)
            {
                return Content(HttpStatusCode.BadRequest, "A new timeSchedule must have a timeSchedule id of 0. Use TimeScheduleUpdate method for updates.");
            }

            // The response is built from the entity the manager returns, not from the request, so
            // values the manager assigns (for example the new id) come back to the caller.
            timeSchedule = manager.UpdateTimeSchedule(timeSchedule);
            return Ok(timeSchedule.ToResponse());
        }

        /// <summary>
        /// Modify a time schedule with specified id
        /// </summary>
        /// <remarks>
        /// Leave time interval ExternalId value as null or empty space to create a new time interval through this method. Otherwise, we assume you intend to modify the recordf
        /// </remarks>
        [HttpPut]
        [SwaggerOperation(OperationId = "UpdateTimeSchedule", Tags = new[] { "TimeSchedule" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(TimeScheduleResponse))]
        [Route("updatetimeschedule/{id:int}")]
        public IHttpActionResult UpdateTimeSchedule(int id, [FromBody] Models.TimeScheduleRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: UpdateTimeSchedule - {id}"));

            // The checks run in this order: zero id, null body, id mismatch, reserved id, then
            // existence. A negative id passes this check but is caught by the id < 3 check.
            if (id == 0)
            {
                return Content(HttpStatusCode.BadRequest, "The id must be a non-zero value corresponding to the timeSchedule id of the door being updated");
            }
            if (value == null)
            {
                return Content(HttpStatusCode.BadRequest, "Input value could not be converted to a timeSchedule request");
            }
            if (id != value.TimeScheduleId)
            {
                return Content(HttpStatusCode.BadRequest, "The id should match the TimeScheduleRequest TimeSchedule id of the TimeSchedule being updated");
            }
            // Ids 1 and 2, and any lower value, are rejected as read-only before the database is
            // touched.
            if (id < 3)
            {
                return Content(HttpStatusCode.BadRequest, "The Time Schedules ALWAYS and NEVER are read only!");
            }

            TimeScheduleManager manager = new TimeScheduleManager();
            TimeSchedule timeSchedule = manager.GetTimeSchedule(id);
            // A missing schedule gives 400 here rather than the 404 used by the read endpoints.
            if (timeSchedule == null)
            {
                return Content(HttpStatusCode.BadRequest,
                    "No existing timeSchedule with supplied id was found. Use the create service if creating a new timeSchedule");
            }

            // Time Period Items
            List<int> ids = timeSchedule.TimeIntervals.Select(x => x.TimeIntervalId).ToList();
            // These lists are taken from the schedule as loaded, before any interval is deleted or
            // updated, so the matching below works against the original set.
            List<string> externalIds = timeSchedule.TimeIntervals.Select(x => x.ExternalId).ToList();
            // Pairs of (TimeIntervalId, ExternalId) for the removal pass.
            List<Tuple<int, string>> currentTimeIntervals = timeSchedule.TimeIntervals.Select(x => new Tuple<int, string>(x.TimeIntervalId, x.ExternalId)).ToList();
            //remove time intervals from calendar that are no longer in list
            if (value.TimeIntervals != null && value.TimeIntervals.Any())
            {
                // Only a non-empty interval list gets here. A null or empty list leaves every
                // existing interval unchanged rather than clearing them.
                List<int> intvIds = value.TimeIntervals.Select(x => x.TimeIntervalId).ToList();
                List<string> intvExternals = value.TimeIntervals.Select(x => x.ExternalId).ToList();
                List<Tuple<int, string>> intervals = value.TimeIntervals.Select(x => new Tuple<int, string>(x.TimeIntervalId, x.ExternalId)).ToList();

                foreach (var intv in currentTimeIntervals)
                {
                    // An existing interval is deleted only when the request has neither its id nor
                    // its ExternalId, and its ExternalId is not empty. For example, with stored
                    // (5,"A") and (6,null) and a request holding only (0,"B"), interval 5 is
                    // deleted and 6 is kept, because intervals with no ExternalId are never
                    // removed here.
                    if (!intvIds.Contains(intv.Item1) && !string.IsNullOrEmpty(intv.Item2) && !intvExternals.Contains(intv.Item2))
                    {
                        // The tuple is interpolated whole, so the log shows the id and ExternalId
                        // together, for example "(5, A)".
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateCalendar - Removing Time Interval ID {intv} because it wasn't in the list of events"));
                        manager.DeleteTimeInterval(intv.Item1);
                    }
                }

                //determine if we have any new time intervals
                foreach (var interval in value.TimeIntervals)
                {
                    // New intervals need id 0 and either no ExternalId or one not already on this
                    // schedule. An id-0 interval whose ExternalId matches an existing one falls
                    // through to the ExternalId branch and updates it instead.
                    if (interval.TimeIntervalId == 0 && (string.IsNullOrWhiteSpace(interval.ExternalId) || !externalIds.Contains(interval.ExternalId)))
                    {
                        // ToEntity(id) ties the new interval to this schedule's id.
                        manager.UpdateTimeInterval(interval.ToEntity(id));
                    }
                    else if (ids.Contains(interval.TimeIntervalId))
                    {
                        // A match on TimeIntervalId comes before a match on ExternalId, so a
                        // request interval carrying a known id updates that interval even if its
                        // ExternalId belongs to another one.
                        TimeInterval toUpdate = timeSchedule.TimeIntervals.Where(x => x.TimeIntervalId == interval.TimeIntervalId).FirstOrDefault();
                        manager.UpdateTimeInterval(interval.ToEntity(toUpdate));

                    }
                    else if (externalIds.Contains(interval.ExternalId))
                    {
                        // This is reached by a non-zero id that is not on this schedule but whose
                        // ExternalId matches, or by an id-0 interval whose ExternalId already
                        // exists. FirstOrDefault picks the first match if ExternalIds repeat.
                        TimeInterval toUpdate = timeSchedule.TimeIntervals.Where(x => x.ExternalId == interval.ExternalId).FirstOrDefault();
                        manager.UpdateTimeInterval(interval.ToEntity(toUpdate));
                    }
                    else
                    {
                        // An interval with an unknown non-zero id and an unknown ExternalId is
                        // only logged. The request still succeeds.
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateCalendar - Time interval {interval.TimeIntervalId} is not assigned to this TimeSchedule. Skipping interval"));
                    }
                }
            }

            // The schedule is reloaded so that ToEntity below merges the request onto the
            // intervals just saved, not onto the stale copy loaded before.
            timeSchedule = manager.GetTimeSchedule(id);

            TimeSchedule updatedTimeSchedule = manager.UpdateTimeSchedule(value.ToEntity(timeSchedule));
            // A third read builds the response, so it shows what is stored after the save.
            return Ok(manager.GetTimeSchedule(id).ToResponse());
        }

        /// <summary>
        /// Modify a time schedule with specified external id
        /// </summary>
        [HttpPut]
        [SwaggerOperation(OperationId = "UpdateTimeScheduleByExternalId", Tags = new[] { "TimeSchedule" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(TimeScheduleResponse))]
        [Route("updatetimeschedulebyexternalid/{externalid}")]
        public IHttpActionResult UpdateTimeScheduleByExternalId(string externalId, [FromBody] Models.TimeScheduleRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: UpdateTimeScheduleByExternalId - " + externalId));

            // Body binding is checked before the route value, so a bad body is reported even when
            // the external id is also blank.
            if (value == null)
            {
                var msg = "Unable to parse TimeScheduleRequest. Please check the message formatting";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateTimeScheduleByExternalId - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            if (string.IsNullOrWhiteSpace(externalId))
            {
                var msg = "The external id must be an non-empty string that correlates with the time schedule being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateTimeScheduleByExternalId - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            // The route and body external ids must match exactly, because string != is an ordinal,
            // case-sensitive comparison.
            if (externalId != value.ExternalId)
            {
                var msg = "The external id input should match the TimeScheduleResponse external id of the time schedule being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateTimeScheduleByExternalId - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            TimeScheduleManager manager = new TimeScheduleManager();
            TimeSchedule timeSchedule = manager.GetTimeScheduleByExternalId(externalId);
            if (timeSchedule == null)
            {
                return Content(HttpStatusCode.BadRequest,
                    "No existing timeSchedule with supplied id was found. Use the create service if creating a new timeSchedule");
            }
            // The reserved-id rule is applied to the resolved numeric id, since the external id
            // alone says nothing about it.
            if (timeSchedule.TimeScheduleId < 3)
            {
                return Content(HttpStatusCode.BadRequest, "The Time Schedules ALWAYS and NEVER are read only!");
            }

            // Overwriting the body's id makes the id-match check in UpdateTimeSchedule pass, so
            // any TimeScheduleId the client sent is ignored.
            value.TimeScheduleId = timeSchedule.TimeScheduleId;

            // All of UpdateTimeSchedule's checks run again, and it loads the schedule once more by
            // numeric id.
            return this.UpdateTimeSchedule(timeSchedule.TimeScheduleId, value);
        }

        /// <summary>
        /// Delete a Time Schedule with the specified id
        /// </summary>
        [HttpDelete]
        [SwaggerOperation(OperationId = "RemoveTimeSchedule", Tags = new[] { "TimeSchedule" })]
        [Route("removetimeschedule/{id:int}")]
        public IHttpActionResult RemoveTimeSchedule(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveTimeSchedule - {id}"));

            // No lookup happens before removal, unlike the external-id variant, which returns 404
            // for a schedule that does not exist.
            if (id < 3)
            {
                return Content(HttpStatusCode.BadRequest, "The Time Schedules ALWAYS and NEVER are read only and cannot be removed!");
            }

            TimeScheduleManager manager = new TimeScheduleManager();
            manager.RemoveTimeSchedule(id);
            return Ok();
        }

        /// <summary>
        /// Delete a time schedule with the specified external id
        /// </summary>
        [HttpDelete]
        [SwaggerOperation(OperationId = "RemoveTimeScheduleByExternalId", Tags = new[] { "TimeSchedule" })]
        [Route("removetimeschedulebyexternalid/{externalid}")]
        public IHttpActionResult RemoveTimeScheduleByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: RemoveTimeScheduleByExternalId - " + externalId));

            TimeScheduleManager manager = new TimeScheduleManager();
            TimeSchedule timeSchedule = manager.GetTimeScheduleByExternalId(externalId);

            // The external id is not checked for blank input. A blank value only leads to a
            // not-found lookup.
            if (timeSchedule == null)
            {
                return Content(HttpStatusCode.NotFound, "A time schedule with an external id of " + externalId + " was not found");
            }
            if (timeSchedule.TimeScheduleId < 3)
            {
                return Content(HttpStatusCode.BadRequest, "The Time Schedules ALWAYS and NEVER are read only and cannot be removed!");
            }

            manager.RemoveTimeSchedule(timeSchedule.TimeScheduleId);
            return Ok();
        }
    }
}
