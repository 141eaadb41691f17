/*
 * Exposes authenticated HTTP endpoints under api/calendar to read, create, update and remove
 * calendars and to add events to them. Each action builds its own CalendarManager, so no state is
 * shared between requests. Request models are turned into entities with ToEntity, and results are
 * turned back with ToResponse. The external-id actions look up the calendar first and then call
 * the matching id-based action (UpdateCalendar or AddCalendarEvent), so both paths share the same
 * event handling and checks. Rejected input is logged as a warning and answered with BadRequest or
 * NotFound and a plain-text message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Logging;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using System.Web.Http;
using Swashbuckle.Swagger.Annotations;
using System.Web.Http.Description;
using CalendarEvent = Sytaro.QuaviVia.WebAPI.Controllers.Models.CalendarEvent;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Controllers
{
    /// <summary>
    /// The prefix and Authorize attribute apply to every action below, so each route is reached as
    /// api/calendar/&lt;route&gt; and only by an authenticated caller. ILoggable is what lets the
    /// actions call this.Log.
    /// </summary>
    [RoutePrefix("api/calendar")]
    [Authorize]
    public class CalendarController : ApiController, ILoggable
    {

        #region GET Routes
        /// <summary>
        /// Gets all Calendars with Events included
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("getcalendars")]
        [ResponseType(typeof(IEnumerable<CalendarResponse>))]
        [SwaggerOperation(OperationId = "GetCalendars", Tags = new[] { "Calendar" })]
        public IHttpActionResult GetCalendars()
        {
            // Every request is logged at Information level before any work, so calls that fail
            // later still leave a trace.
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetCalendars"));
            var mgr = new CalendarManager();
            // Loads every calendar together with its events in a single manager call. The same
            // call is reused by CreateCalendar for its uniqueness check.
            var cals = mgr.GetCalendarsWithEvents();
            // Both branches answer 200. When nothing is stored, the caller gets an empty JSON
            // array rather than a 404 or null.
            if(cals.Any())
                return Ok(cals.Select(x => x.ToResponse()));

            return Ok(new List<CalendarResponse>());
        }

        /// <summary>
        /// Returns a calendar with events specified by the calendarId passed in
        /// </summary>
        /// <param name="id">Int id for calendar to retrieve</param>
        /// <returns></returns>
        [HttpGet]
        [Route("getcalendar/{id:int}")]
        [ResponseType(typeof(CalendarResponse))]
        [SwaggerOperation(OperationId = "GetCalendar", Tags = new[] { "Calendar" })]
        public IHttpActionResult GetCalendar(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: GetCalendar ({id})"));
            var mgr = new CalendarManager();
            // Returns null when no calendar has this id. That null case is answered below with a
            // 404.
            var cal = mgr.GetCalendarWithEvents(id);
            if (cal == null)
            {
                var msg = $"A calendar with an id of {id} was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, $"API: GetCalendarByExternalId - {msg}"));
                // Content with NotFound returns the message as the response body, not an empty
                // 404.
                return Content(HttpStatusCode.NotFound, msg);
            }

            return Ok(cal.ToResponse());
        }

        /// <summary>
        /// Returns a calendar with events specified by the external id passed in
        /// </summary>
        /// <param name="externalId">String id for calendar to retrieve</param>
        /// <returns></returns>
        [HttpGet]
        [Route("getcalendarbyexternalid/{externalId}")]
        [ResponseType(typeof(CalendarResponse))]
        [SwaggerOperation(OperationId = "GetCalendarByExternalId", Tags = new[] { "Calendar" })]
        public IHttpActionResult GetCalendarByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: GetCalendarByExternalId (" + externalId + ")"));
            var mgr = new CalendarManager();
            // The lookup also loads the calendar's events, so the response below includes them
            // without another query.
            var cal = mgr.GetCalendarWithEventsByExternalId(externalId);
            if (cal == null)
            {
                var msg = "A calendar with an external id of " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: GetCalendarByExternalId - " + externalId));
                return Content(HttpStatusCode.NotFound, msg);
            }

            return Ok(cal.ToResponse());
        }
        #endregion


        #region POST Routes
        /// <summary>
        /// Creates a new calendar
        /// </summary>
        /// <param name="value"></param>
        /// <returns>returns an OK status</returns>
        [HttpPost]
        [Route("createcalendar")]
        [SwaggerOperation(OperationId = "CreateCalendar", Tags = new[] { "Calendar" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(CalendarResponse))]
        public IHttpActionResult CreateCalendar([FromBody]CalendarRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: CreateCalendar"));
            // A null value means the body was missing or could not be bound to CalendarRequest.
            if (value == null)
            {
                var msg = "Input value could not be converted to a calendar request";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: CreateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            var mgr = new CalendarManager();
            var calendar = value.ToEntity();
            // Enforces a unique ExternalId across all calendars by scanning every stored calendar.
            // This is a linear pass over all of them, events included. String equality is ordinal
            // and case-sensitive, so "A1" and "a1" count as different.
            var exists = mgr.GetCalendarsWithEvents().Where(x => x.ExternalId == value.ExternalId).Any();
            if (exists)
            {
                var msg = "A unique ExternalId is required for calendars added via API ";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: CreateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            // A non-zero CalendarId would point at an existing row. Such requests are turned away
            // so this route only ever receives id 0.
            if (value.CalendarId != 0)
            {
                var msg = "A new calendar must have a calendar id of 0. Use CalendarUpdate method for updates.";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: CreateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            // The entity, with CalendarId 0 as required above, is handed to UpdateCalendar. The
            // calendar it returns is the one sent back.
            var newCalendar = mgr.UpdateCalendar(calendar);

            return Ok(newCalendar.ToResponse());
        }
        #endregion


        #region PUT Routes
        /// <summary>
        /// Updates the calendar specified by the calendarId. Events in the request are added or updated,
        /// and stored events missing from the request are removed.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        /// <returns>Returns an Ok response</returns>
        [HttpPut]
        [Route("updatecalendar/{id:int}")]
        [SwaggerOperation(OperationId = "UpdateCalendar", Tags = new[] { "Calendar" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(CalendarResponse))]
        public IHttpActionResult UpdateCalendar(int id, [FromBody] CalendarRequest value)
        {
            // The checks run in a fixed order: zero id, then missing body, then id mismatch. The
            // first one that fails decides the error message.
            if(id == 0)
            {
                var msg = "The id must be a non-zero value corresponding to the calendar id of the door being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            if (value == null)
            {
                var msg = "Input value could not be converted to a calendar request";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            // The route id and the body's CalendarId must agree. UpdateCalendarByExternalId relies
            // on this by copying the resolved id into the body before calling here.
            if (id != value.CalendarId)
            {
                var msg = "The id should match the CalendarRequest Calendar id of the Calendar being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            var mgr = new CalendarManager();
            var calendar = mgr.GetCalendar(id);
            // Stored events are read before the null check. If the calendar is missing, this
            // result is simply discarded.
            var existingEvents = mgr.GetCalendarEvents(id);
            if (calendar == null)
            {
                var msg = "No existing calendar with supplied id was found. Use the create service if creating a new calendar";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            // Snapshot of the stored event ids, taken before any deletes. Both loops below compare
            // against this snapshot.
            var existingEventIds = existingEvents.Select(x => x.CalendarEventId).ToList();
            // A null CalendarEvents leaves the stored events untouched and only updates the
            // calendar itself. An empty list deletes all of them.
            if (value.CalendarEvents != null)
            {
                if (value.CalendarEvents.Count() == 0)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendar - Empty calendar events supplied. Removing all events from calendar"));
                }

                //remove events that were not supplied in the request
                var newEventIds = value.CalendarEvents.Select(x => x.CalendarEventId).ToList();
                // Example: stored ids {3, 5, 8} and request ids {5, 0}. Here 3 and 8 are deleted,
                // 5 is updated, and the 0 entry is added as a new event.
                foreach (var eventId in existingEventIds)
                {
                    if (!newEventIds.Contains(eventId))
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateCalendar - Removing Event ID {eventId} because it wasn't in the list of events"));
                        // Deletes run before the add/update loop. Ids removed here are by
                        // definition absent from the request, so the second loop never touches
                        // them.
                        mgr.DeleteCalendarEventById(eventId);
                    }
                }

                //add new events and update stored events that were supplied in the request
                foreach (var calendarEvent in value.CalendarEvents)
                {
                    // An id of 0 marks a new event. It is bound to this calendar through
                    // ToEntity(id) and passed to UpdateCalendarEvent.
                    if (calendarEvent.CalendarEventId == 0)
                    {
                        mgr.UpdateCalendarEvent(calendarEvent.ToEntity(id));
                    }

                    // Only ids that were already stored on this calendar are updated. This stops a
                    // request from editing an event that belongs to another calendar.
                    if (existingEventIds.Contains(calendarEvent.CalendarEventId))
                    {
                        // The request values are applied through ToEntity on the stored event
                        // found in the snapshot, and the result is saved.
                        var existingEvent = existingEvents.Where(x => x.CalendarEventId == calendarEvent.CalendarEventId).FirstOrDefault();
                        mgr.UpdateCalendarEvent(calendarEvent.ToEntity(existingEvent));
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"API: UpdateCalendar - Event id {calendarEvent.CalendarEventId} is not assigned to this calendar. Skipping event"));
                    }
                }
            }

            // The calendar is re-read after the event changes. That way value.ToEntity works on
            // the calendar as it now stands, not on the copy loaded before the edits.
            calendar = mgr.GetCalendarWithEvents(id);
            var calendarEntity = mgr.UpdateCalendar(value.ToEntity(calendar));
            // A further read builds the response. The caller sees the stored state after all
            // deletes, adds and updates.
            return Ok(mgr.GetCalendarWithEvents(id).ToResponse());
        }

        /// <summary>
        /// Updates the calendar with the specified external id with the data provided
        /// </summary>
        /// <param name="externalId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [HttpPut]
        [Route("updatecalendarbyexternalid/{externalid}")]
        [SwaggerOperation(OperationId = "UpdateCalendarByExternalId", Tags = new[] { "Calendar" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(CalendarResponse))]
        public IHttpActionResult UpdateCalendarByExternalId(string externalId, [FromBody] CalendarRequest value)
        {
            if (value == null)
            {
                var msg = "Input value could not be converted to a calendar request";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendar - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            // The whitespace test covers an id made only of spaces, which the route template
            // itself would still match.
            if (string.IsNullOrWhiteSpace(externalId))
            {
                var msg = "The id must be a non-zero value corresponding to the calendar id of the door being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendarByExternalId - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            // The external id in the route must equal the one in the body. The comparison is
            // ordinal and case-sensitive.
            if (externalId != value.ExternalId)
            {
                var msg = "The ExternalId should match the CalendarRequest Calendar ExternalId of the Calendar being updated";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendarByExternalId - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            var mgr = new CalendarManager();
            var calendar = mgr.GetCalendarWithEventsByExternalId(externalId);
            if(calendar == null)
            {
                var msg = "No existing calendar with supplied external id was found. Use the create service if creating a new calendar";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: UpdateCalendarByExternalId - " + msg));
                // This route answers a missing calendar with NotFound, while UpdateCalendar
                // answers the same case with BadRequest.
                return Content(HttpStatusCode.NotFound, msg);
            }
            // Copies the resolved internal id into the body so the id-match check in
            // UpdateCalendar passes. Example: external id "abc" resolves to calendar 7, so a body
            // CalendarId of 0 becomes 7 before the call.
            value.CalendarId = calendar.CalendarId;

            // Delegating means all event add, update and remove handling is the same as for the
            // id-based route.
            return UpdateCalendar(calendar.CalendarId, value);
        }
        #endregion


        #region DELETE Routes
        /// <summary>
        /// Deletes the specified calendar by id 
        /// </summary>
        /// <param name="id">Id for calendar to remove</param>
        /// <returns>Returns an ok response</returns>
        [HttpDelete]
        [Route("removecalendar/{id:int}")]
        [SwaggerOperation(OperationId = "RemoveCalendar", Tags = new[] { "Calendar" })]
        public IHttpActionResult RemoveCalendar(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveCalendar ({id})"));
            var mgr = new CalendarManager();
            // No existence check is made, so the response is 200 whether or not a calendar with
            // this id existed.
            mgr.RemoveCalendar(id);
            return Ok();
        }

        /// <summary>
        /// Deletes the specified calendar by external id 
        /// </summary>
        /// <param name="externalId">External Id for calendar to remove</param>
        /// <returns>Returns an ok response</returns>
        [HttpDelete]
        [Route("removecalendarexternalid/{externalid}")]
        [SwaggerOperation(OperationId = "RemoveCalendarExternalId", Tags = new[] { "Calendar" })]
        public IHttpActionResult RemoveCalendarExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveCalendarExternalId (" + externalId + ")"));
            var mgr = new CalendarManager();
            // The external id is resolved to a calendar first. A missing one gets a 404, unlike
            // the id-based remove above.
            var cal = mgr.GetCalendarWithEventsByExternalId(externalId);
            if (cal == null)
            {
                var msg = "A calendar with an external id of " + externalId + " was not found";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: RemoveCalendarExternalId - " + msg));
                return Content(HttpStatusCode.NotFound, msg);
            }
            // Removal goes through the internal CalendarId of the calendar found above.
            mgr.RemoveCalendar(cal.CalendarId);
            return Ok();
        }
        #endregion


        #region Custom methods
        /// <summary>
        /// Adds a new event to the specified calendar. This will create a new event row in the database
        /// </summary>
        /// <param name="calendarId"></param>
        /// <param name="value"></param>
        /// <returns>Returns an HTTP status response indicating the success of the operation</returns>
        [HttpPost]
        [Route("addcalendarevent")]
        [SwaggerOperation(OperationId = "AddCalendarEvent", Tags = new[] { "Calendar" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(CalendarResponse))]
        public IHttpActionResult AddCalendarEvent(int calendarId, [FromBody]CalendarEvent value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: AddCalendarEvent ({calendarId})"));
            if (value == null)
            {
                var msg = "Input value could not be converted to a calendar event request";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: AddCalendarEvent - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }
            // DateTime.MinValue is the default of an unset DateTime. It shows that StartDateTime
            // was absent or could not be parsed during binding.
            if(value.StartDateTime == DateTime.MinValue)
            {
                var msg = "Date Time provided for event start is invalid. Check formatting (YYYY-MM-DD HH:MM:SS) and try again"; 
                this.Log(new LogEntry(LoggingEventType.Warning, "API: AddCalendarEvent - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            var mgr = new CalendarManager();
            // The entity is built before the one-per-day check, but it is only saved if that check
            // passes.
            var entity = value.ToEntity(calendarId);

            //Only allow one event per day
            var calendar = mgr.GetCalendarWithEvents(calendarId);
            // When no calendar has this id, the one-per-day check is skipped and the event is
            // passed straight to UpdateCalendarEvent.
            if(calendar != null)
            {
                foreach(var calEvent in calendar.CalendarEvents)
                {
                    // Matching uses the calendar date only, so time of day does not matter. An
                    // existing event at 09:00 blocks a new one at 23:30 the same day. One at 23:59
                    // does not block a new one at 00:01 the next day.
                    if(QuickDateDayCompare(calEvent.StartDateTime, value.StartDateTime))
                    {
                        var msg = "An event for this calendar already exists on this date and only one event can exist per day";
                        this.Log(new LogEntry(LoggingEventType.Warning, "API: AddCalendarEvent - " + msg));
                        return Content(HttpStatusCode.BadRequest, msg);
                    }
                }
            }

            // The returned event is not used. The response instead reloads the whole calendar so
            // it shows every event, including this one.
            var newEvent = mgr.UpdateCalendarEvent(entity);
            return Ok(mgr.GetCalendarWithEvents(calendarId).ToResponse());
        }

        /// <summary>
        /// Adds a new event to the specified calendar for the external id provided.
        /// </summary>
        /// <param name="externalId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("addcalendareventbyexternalid")]
        [SwaggerOperation(OperationId = "AddCalendarEventByExternalId", Tags = new[] { "Calendar" })]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(CalendarResponse))]
        public IHttpActionResult AddCalendarEventByExternalId(string externalId, [FromBody] CalendarEvent value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "API: AddCalendarEventByExternalId (" + externalId + ")"));
            if (value == null)
            {
                var msg = "Input value could not be converted to a calendar event request";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: AddCalendarEvent - " + msg));
                return Content(HttpStatusCode.BadRequest, msg);
            }

            var mgr = new CalendarManager();
            // The external id is resolved to the internal calendar. The one-per-day and start-time
            // checks then run in AddCalendarEvent.
            var calendar = mgr.GetCalendarWithEventsByExternalId(externalId);
            if(calendar == null)
            {
                var msg = "No existing calendar with supplied external id was found.";
                this.Log(new LogEntry(LoggingEventType.Warning, "API: GetCalendarWithEventsByExternalId - " + msg));
                return Content(HttpStatusCode.NotFound, msg);
            }

            // Delegating keeps a single path for adding events. A request through this route is
            // checked exactly like one made by internal id.
            return AddCalendarEvent(calendar.CalendarId, value);
        }
        #endregion


        #region private methods
        /// <summary>
        /// Compares 2 date objects to see if they share the same day. Used to determine if event already exists because only 1 event per day is allowed
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <returns></returns>
        private bool QuickDateDayCompare(DateTime date1, DateTime date2)
        {
            // Compares year, month and day only, ignoring time and DateTime.Kind. This gives the
            // same result as comparing date1.Date with date2.Date.
            return date1.Year == date2.Year && date1.Month == date2.Month && date1.Day == date2.Day;
        }
        #endregion
    }
}
