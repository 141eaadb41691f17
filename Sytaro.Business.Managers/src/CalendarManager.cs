/*
 * Serves calendar and calendar-event operations over WCF, reading and writing through repositories
 * from injected factories and filling each calendar's organization name from the organization
 * service's name cache. Most operations run inside ExecuteFaultHandledOperation and are gated by
 * ClaimPermission attributes, and writes also check access against the organization guid of the
 * incoming and the stored calendar. UpdateCalendar both inserts and updates, choosing by a zero
 * id. Event updates and deletes call back into GetCalendar and UpdateCalendar to stamp the parent
 * calendar's modified time, so they pass through its organization resolution and access checks
 * too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Claims;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.MibeVik;
using Sytaro.Core.Contracts;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Helpers;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
	[Export(typeof(ICalendarService))]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
		ReleaseServiceInstanceOnTransactionComplete = false,
		IncludeExceptionDetailInFaults = false)]
	public class CalendarManager : ManagerBase, ICalendarService
	{
		#region Fields and Constructor(s) ....................................................

		/// <summary>
		/// Calendars are read through the removable factory and events through this one.
		/// </summary>
		[Import] private IDataRepositoryFactory _dataRepositoryFactory;
		[Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
		/// <summary>
		/// Only set by MEF import; the two-argument constructor does not assign it, and
		/// GetCalendars, GetCalendarsWithEvents and UpdateCalendar all call it.
		/// </summary>
		[Import] private IOrganizationService _organizationManager;

		public CalendarManager()
		{
		}

		/// <summary>
		/// Supplies both repository factories directly, without MEF composition.
		/// </summary>
		public CalendarManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory,
			IDataRepositoryFactory dataRepositoryFactory)
		{
			_removableDataRepositoryFactory = removableDataRepositoryFactory;
			_dataRepositoryFactory = dataRepositoryFactory;
		}

		#endregion ================================================================================

		#region Class-specific CRUD Operations .......................................................

		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "read")]
		public Calendar[] GetCalendars(bool includeRemoved)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				// The current principal's calendars-read claim carries the organizations the
				// caller may see, and its guid list becomes the repository filter.
				IEnumerable<Claim> claims = ClaimsPrincipal.Current.Claims;
				Claim orgClaim = claims.Where(x => x.Type == "http://sytaro.com/module/calendars/read").FirstOrDefault();
				List<Guid> orgGuids = ClaimHelper.GetOrganizationGuids(orgClaim);

				return GetCalendars(orgGuids);
			});
		}

		public Calendar[] GetCalendars(IEnumerable<Guid> orgGuidFilter)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
				Dictionary<Guid, string> orgNames = _organizationManager.GetOrgNameCache();
				var result = repository.GetEntitiesFiltered(orgGuidFilter);

				foreach(var calendar in result)
				{
					// A linear scan of the cache; a calendar whose organization guid is not in the
					// cache gets a null OrganizationName rather than an error.
					string orgName = orgNames.Where(x => x.Key == calendar.OrganizationGuid).Select(x => x.Value).FirstOrDefault();
					calendar.OrganizationName = orgName;
				}

				return result.ToArray();
			});
		}

		public IEnumerable<Calendar> GetCalendarsWithEvents()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
				Dictionary<Guid, string> orgNames = _organizationManager.GetOrgNameCache();
				// Organization names are filled the same way as in the filtered overload, onto the
				// same enumerable that is returned.
				IEnumerable<Calendar> calendars = repository.GetCalendarsWithEvents();

				foreach(var calendar in calendars)
				{
					string orgName = orgNames.Where(x => x.Key == calendar.OrganizationGuid).Select(x => x.Value).FirstOrDefault();
					calendar.OrganizationName = orgName;
				}

				return calendars;
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "read")]
		public IEnumerable<SimpleKeyValuePair> GetCalendarsAsKeyValuePair()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
				return repository.GetAsKeyValuePair();
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "read")]
		public Calendar GetCalendar(int calendarId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
				var calendar = repository.Get(calendarId);
				// A missing id becomes a typed NotFoundException fault, so a client can tell a
				// missing calendar apart from other failures.
				if (calendar == null)
				{
					var notFoundException = new NotFoundException(String.Format("A calendar with an ID of {0} was not found", calendarId));
					throw new FaultException<NotFoundException>(notFoundException, notFoundException.Message);
				}
				return calendar;
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "read")]
		public Calendar GetCalendarWithEvents(int calendarId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
				var calendar = repository.GetCalendarWithEvents(calendarId);
				if (calendar == null)
				{
					var notFoundException = new NotFoundException(String.Format("A calendar with an ID of {0} was not found", calendarId));
					throw new FaultException<NotFoundException>(notFoundException, notFoundException.Message);
				}
				return calendar;
			});
		}

		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "read")]
		public Calendar GetCalendarWithEventsByExternalId(string externalId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
				// Unlike the id-based lookups, no not-found fault is raised here; the repository's
				// result is returned as is.
				return repository.GetCalendarWithEventsByExternalId(externalId);
			});
		}
		
		[OperationBehavior(TransactionScopeRequired = true)]
		public Calendar UpdateCalendar(Calendar calendar)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				Organization org = null;
				var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
				Calendar result = null;

				// Both an empty guid and the all-ones guid resolve to the master organization, and
				// the calendar is rewritten to that guid so the access checks below test the
				// master organization.
				if (calendar.OrganizationGuid == Guid.Empty || calendar.OrganizationGuid == Guid.Parse("11111111-1111-1111-1111-111111111111"))
				{
					org = _organizationManager.GetMasterOrganization();
					calendar.OrganizationGuid = org.OrganizationGuid;
				}
				else
				{
					org = _organizationManager.GetOrganizationByGuid(calendar.OrganizationGuid);
				}

				// Keeps the numeric organization id in step with the resolved guid, whatever id
				// the caller sent.
				calendar.OrganizationId = org.OrganizationId;

				// A blank external id gets a fresh guid string, so the uniqueness lookup below
				// always has a key.
				if (String.IsNullOrWhiteSpace(calendar.ExternalId))
				{ calendar.ExternalId = Guid.NewGuid().ToString(); }

				var existingCalendar = repository.GetCalendarWithEventsByExternalId(calendar.ExternalId);
				// A match on the calendar's own id is not a clash; only another calendar holding
				// the same external id triggers the suffix, e.g. "team" becomes "team_" plus six
				// characters from GenerateRandomHex(6).
				if (existingCalendar != null && existingCalendar.CalendarId != calendar.CalendarId)
				{
					calendar.ExternalId = calendar.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
				}

				// A zero id means a new row, which needs create rights on the target organization.
				if (calendar.CalendarId == 0)
				{ 
					ClaimPermission.CheckAccess("calendars", "create", calendar.OrganizationGuid);
					result = repository.Add(calendar); 
				}
				else
				{ 
					// Update rights are tested on the target organization and, when the row
					// exists, on its stored organization as well, so moving a calendar between
					// organizations needs update rights on both.
					ClaimPermission.CheckAccess("calendars", "update", calendar.OrganizationGuid);
					var storedCalendar = repository.Get(calendar.CalendarId);
					if (storedCalendar != null)
					{ ClaimPermission.CheckAccess("calendars", "update", storedCalendar.OrganizationGuid); }
					result = repository.Update(calendar); 
				}

				// The name comes from the organization resolved above, not from the cache.
				result.OrganizationName = org.Name;
				return result;
			});
		}


		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "delete")]
		public void RemoveCalendar(int calendarId)
		{
			// Runs outside ExecuteFaultHandledOperation, so repository exceptions reach the caller
			// unwrapped; the organization check happens only when the calendar is found, and
			// Remove is called either way.
			var repository = _removableDataRepositoryFactory.GetRepository<ICalendarRepository>();
			var calendar = repository.Get(calendarId);
			if (calendar != null)
			{ ClaimPermission.CheckAccess("calendars", "delete", calendar.OrganizationGuid); }
			repository.Remove(calendarId);
		}

		#endregion ================================================================================

		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "read")]
		public IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId)
		{
			// Returned directly from the repository, without the fault handler the calendar reads
			// use.
			var repository = _dataRepositoryFactory.GetRepository<ICalendarEventRepository>();
			return repository.GetCalendarEvents(calendarId);
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "update")]
		public CalendarEvent UpdateCalendarEvent(CalendarEvent calendarEvent)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<ICalendarEventRepository>();
				CalendarEvent result = null;
				// Same zero-id rule as calendars: zero inserts, anything else updates.
				if (calendarEvent.CalendarEventId == 0)
				{ result = repository.Add(calendarEvent); }
				else
				{ result = repository.Update(calendarEvent); }

				if (calendarEvent.CalendarId != 0)
				{
					// GetCalendar throws a NotFound fault instead of returning null, so an event
					// pointing at a missing calendar fails the whole operation after the event
					// write.
					Calendar calendar = GetCalendar(calendarEvent.CalendarId);
					if (calendar != null)
					{
						calendar.ModifiedDateTime = DateTime.UtcNow;
						// Goes through the full UpdateCalendar path, so touching the parent also
						// needs update rights on the calendar's organization and may rewrite its
						// organization fields.
						UpdateCalendar(calendar);
					}
				}

				return result;
			});
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "update")]
		public void DeleteCalendarEvent(CalendarEvent calendarEvent)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<ICalendarEventRepository>();

				// After deleting the event entity, the parent calendar is touched the same way as
				// in UpdateCalendarEvent, using the CalendarId carried by the passed event.
				repository.Delete(calendarEvent);

				if (calendarEvent.CalendarId != 0)
				{
					Calendar calendar = GetCalendar(calendarEvent.CalendarId);
					if (calendar != null)
					{
						calendar.ModifiedDateTime = DateTime.UtcNow;
						UpdateCalendar(calendar);
					}
				}
			});
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(SecurityAction.Demand, Resource = "calendars", Operation = "update")]
		public void DeleteCalendarEventById(int calendarEventId)
		{
			// Deletes by id only, so unlike DeleteCalendarEvent the parent calendar's modified
			// time is left unchanged.
			var repository = _dataRepositoryFactory.GetRepository<ICalendarEventRepository>();
			repository.Delete(calendarEventId);
		}
	}
}
