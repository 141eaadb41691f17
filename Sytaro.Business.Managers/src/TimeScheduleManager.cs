/*
 * Serves time schedules and their time intervals as a per-call WCF service that MEF exports under
 * ITimeScheduleService. Read methods load schedules through the removable repository factory,
 * narrow them by organization claim, delete flag or search text, and fill OrganizationName from
 * the organization service's name cache. Write methods resolve the owning organization, keep
 * ExternalId values unique, check claims against the affected organizations, persist the change
 * and start an asynchronous change or removal event. Every write also refreshes one static
 * Unix-seconds timestamp that all instances share, and GetLastTimeScheduleUpdateTimestamp returns
 * it so callers can tell whether anything changed since they last asked.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Core.Exceptions;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Security.Permissions;
using System.ServiceModel;

namespace Sytaro.Business.Managers
{
    [Export(typeof(ITimeScheduleService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class TimeScheduleManager : ManagerBase, ITimeScheduleService
    {
        /// <summary>
        /// Shared by every instance, so it outlives the per-call service objects; 0 means not yet
        /// seeded, and writes overwrite it with the current Unix time in seconds.
        /// </summary>
        private static long _lastUpdate = 0;
        #region MEF Imports
        /// <summary>
        /// Data Repository Factory (MEF Import)
        /// </summary>
        [Import]
        private IDataRepositoryFactory _dataRepositoryFactory;

        /// <summary>
        /// Removable Data Repository Factory (MEF Import)
        /// </summary>
        [Import]
        private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;


        [Import]
        private IOrganizationService _organizationManager;
        #endregion


        /// <summary>
        /// Seeds the timestamp only while it is still 0, because a new instance is created per call
        /// and seeding each time would make every request look like a change.
        /// </summary>
        public TimeScheduleManager()
        {
            if (_lastUpdate == 0)
                _lastUpdate = DateTimeOffset.Now.ToUnixTimeSeconds();
        }


        /// <summary>
        /// Takes the repository factories directly instead of through MEF, and seeds the shared
        /// timestamp under the same only-if-zero rule.
        /// </summary>
        public TimeScheduleManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory, IDataRepositoryFactory dataRepositoryFactory)
        {
            if (_lastUpdate == 0)
                _lastUpdate = DateTimeOffset.Now.ToUnixTimeSeconds();
            _dataRepositoryFactory = dataRepositoryFactory;
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
        }

        #region ITimeScheduleService Implementation

        #region TimeSchedule
        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "read")]
        public IEnumerable<TimeSchedule> GetAvailableTimeSchedules()
        {
            return ExecuteFaultHandledOperation(() =>
                {
                    ITimeScheduleRepository repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();
                    // Picks the first claim whose type is the module's read URI; FirstOrDefault
                    // gives null when the caller has no such claim.
                    IEnumerable<Claim> claims = ClaimsPrincipal.Current.Claims;
                    Claim claim = claims.Where(x => x.Type == "http://sytaro.com/module/timeschedules/read").FirstOrDefault();

                    // The organization GUIDs carried by that claim are what limit the repository
                    // query below.
                    Guid[] orgGuids =
                        ClaimHelper
                            .GetOrganizationGuids(claim)
                            .ToArray();

                    IEnumerable<TimeSchedule> timeSchedules =
                        repo
                            .GetEntitiesFiltered(orgGuids);

                    Dictionary<Guid, string> orgNameCache = _organizationManager.GetOrgNameCache();
                    foreach (TimeSchedule timeSchedule in timeSchedules)
                    {
                        // Scans the cache for the schedule's OrganizationGuid; a schedule whose
                        // organization is not cached ends up with a null OrganizationName.
                        string orgName = orgNameCache.Where(x => x.Key == timeSchedule.OrganizationGuid).Select(x => x.Value).FirstOrDefault();
                        timeSchedule.OrganizationName = orgName;
                    }

                    return timeSchedules;
                });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "read")]
        public IEnumerable<TimeSchedule> GetTimeSchedules(bool includeRemoved)
        {
            return
                ExecuteFaultHandledOperation(() =>
                {
                    ITimeScheduleRepository repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();

                    // With includeRemoved true every schedule passes; with false, soft-deleted
                    // ones (DeleteFlag set) are left out.
                    IEnumerable<TimeSchedule> timeSchedules = repo.Get().Where(x => includeRemoved || !x.DeleteFlag);

                    Dictionary<Guid, string> orgNameCache = _organizationManager.GetOrgNameCache();
                    foreach (TimeSchedule timeSchedule in timeSchedules)
                    {
                        string orgName = orgNameCache.Where(x => x.Key == timeSchedule.OrganizationGuid).Select(x => x.Value).FirstOrDefault();
                        timeSchedule.OrganizationName = orgName;
                    }

                    return timeSchedules;
                });
        }

        /// <summary>
        /// Carries no claim demand of its own and returns the entities unchanged by passing an
        /// identity transform.
        /// </summary>
        public IList<TimeSchedule> GetAllTimeSchedulesSearch(IList<Guid> orgGuids, string anySearch, bool includeDeleted = false, int skip = 0, int take = -1)
        {
            return GetAllTimeSchedulesSearchTransform(x => x, orgGuids, anySearch, includeDeleted, skip, take);
        }

        /// <summary>
        /// Filters, orders and pages inside a context it creates and disposes itself, then maps
        /// each row through transform.
        /// </summary>
        public IList<T> GetAllTimeSchedulesSearchTransform<T>(Func<TimeSchedule, T> transform, IList<Guid> orgGuids, string anySearch = "", bool includeDeleted = false, int skip = 0, int take = -1)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();
                using (CommonModelContext context = new CommonModelContext())
                {
                    // A row passes when it is not deleted (unless includeDeleted), is shared with
                    // child organizations or belongs to one of orgGuids, and has a Name containing
                    // anySearch when that text is not empty. Ordering compares the string Name + "
                    // " + Id, so "A 10" sorts before "A 9".
                    IQueryable<TimeSchedule> query = repo.GetAsQueryable(context)
                                                .Where
                                                (x => (includeDeleted || x.DeleteFlag == false)
                                                && (x.ShareWithChildrenOrgs == true || orgGuids.Contains(x.OrganizationGuid))
                                                && (string.IsNullOrEmpty(anySearch) ? true : x.Name.Contains(anySearch)))
                                                .OrderBy(x => x.Name + " " + x.TimeScheduleId);

                    // Values of 0 or less mean no paging; for example skip 20 and take 10 return
                    // the 21st through 30th rows, and the default take of -1 returns all remaining
                    // rows.
                    if (skip > 0)
                        query = query.Skip(skip);

                    if (take > 0)
                        query = query.Take(take);


                    // Because transform is a Func, not an Expression, Select binds to
                    // Enumerable.Select: filtering, ordering and paging run in the database,
                    // transform runs in memory, and ToList must finish before the context is
                    // disposed.
                    var data = query

                                .Select(transform)
                                .ToList();

                    return data;
                }
            });
        }

        /// <summary>
        /// Retrieves the TimeSchedule and associates the list of TimeIntervals to the entire graph
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "read")]
        public IEnumerable<TimeSchedule> GetTimeSchedulesWithIntervals()
        {
            // Applies no organization or delete-flag filtering here; it returns whatever the
            // repository's interval-loading query returns, with organization names filled in.
            return
                ExecuteFaultHandledOperation(() =>
                {
                    ITimeScheduleRepository repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();

                    Dictionary<Guid, string> orgNameCache = _organizationManager.GetOrgNameCache();

                    IEnumerable<TimeSchedule> timeSchedules = repo.GetTimeSchedulesWithIntervals();

                    foreach (TimeSchedule timeSchedule in timeSchedules)
                    {
                        string orgName = orgNameCache.Where(x => x.Key == timeSchedule.OrganizationGuid).Select(x => x.Value).FirstOrDefault();
                        timeSchedule.OrganizationName = orgName;
                    }

                    return timeSchedules;
                });
        }

        /// <summary>
        /// Returns a fixed string without touching claims, repositories or the organization
        /// service.
        /// </summary>
        public string Ping()
        {
            return "Pong";
        }

        /// <summary>
        /// Retrieves the TimeSchedule
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "read")]
        public TimeSchedule GetTimeSchedule(int timeScheduleId)
        {
            return
                 ExecuteFaultHandledOperation(() =>
                 {
                     var repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();
                     var ts = repo.GetTimeScheduleWithIntervals(timeScheduleId);

                     // A missing schedule becomes a typed FaultException carrying a
                     // NotFoundException, so WCF clients receive a typed fault instead of null.
                     if (ts == null)
                     {
                         var ex = new NotFoundException(string.Format("A time schedule with an ID of {0} was not found", timeScheduleId));
                         throw new FaultException<NotFoundException>(ex, ex.Message);
                     }

                     return ts;
                 });
        }

        /// <summary>
        /// Retrieves the TimeSchedule
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "read")]
        public TimeSchedule GetTimeScheduleByExternalId(string externalId)
        {
            // Unlike GetTimeSchedule, it raises no not-found fault and passes on whatever the
            // repository returns.
            return
                 ExecuteFaultHandledOperation(() =>
                 {
                     var repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();
                     return repo.GetTimeScheduleWithIntervalsByExternalId(externalId);
                 });
        }

        /// <summary>
        /// Persists a time schedule
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        public TimeSchedule UpdateTimeSchedule(TimeSchedule timeSchedule)
        {
            // Runs in a transaction and has no method-level claim demand; create or update rights
            // are checked inside, per organization.
            return
                ExecuteFaultHandledOperation(() =>
                {
                    var repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();
                    TimeSchedule savedTimeSchedule = null;

                    Organization org = null;

                    // An empty OrganizationGuid assigns the schedule to the master organization;
                    // otherwise the given organization is looked up.
                    if (timeSchedule.OrganizationGuid == Guid.Empty)
                    {
                        org = _organizationManager.GetMasterOrganization();
                        timeSchedule.OrganizationGuid = org.OrganizationGuid;
                    }
                    else
                    {
                        org = _organizationManager.GetOrganizationByGuid(timeSchedule.OrganizationGuid);
                    }
                    // Copies the resolved organization's id so OrganizationId and OrganizationGuid
                    // point to the same organization.
                    timeSchedule.OrganizationId = org.OrganizationId;

                    if (string.IsNullOrWhiteSpace(timeSchedule.ExternalId))
                    {
                        timeSchedule.ExternalId = System.Guid.NewGuid().ToString();
                    }
                    TimeSchedule existing = repo.GetTimeScheduleByExternalId(timeSchedule.ExternalId);
                    // When another schedule already holds this ExternalId, a random hex suffix
                    // from GenerateRandomHex(6) is appended after "_"; the suffixed value is not
                    // checked again.
                    if (existing != null && existing.TimeScheduleId != timeSchedule.TimeScheduleId)// protection from a duplicate ExternalId
                    {
                        timeSchedule.ExternalId = timeSchedule.ExternalId + "_" + Core.Helpers.HexGenerator.GenerateRandomHex(6);
                    }
                    // An id of 0 means a new schedule, which needs create rights on the target
                    // organization.
                    if (timeSchedule.TimeScheduleId == 0) // Add
                    {
                        ClaimPermission.CheckAccess("timeschedules", "create", timeSchedule.OrganizationGuid);
                        savedTimeSchedule = repo.Add(timeSchedule);
                    }
                    else //Update
                    {
                        // An update needs update rights on the stored schedule's organization and
                        // on the new one, so moving a schedule between organizations needs both;
                        // if nothing is stored, only the new organization is checked.
                        TimeSchedule stored = repo.Get(timeSchedule.TimeScheduleId);
                        if (stored != null)
                            ClaimPermission.CheckAccess("timeschedules", "update", stored.OrganizationGuid);
                        ClaimPermission.CheckAccess("timeschedules", "update", timeSchedule.OrganizationGuid);
                        savedTimeSchedule = repo.Update(timeSchedule);
                    }

                    // Set before the event starts, so anyone polling the timestamp sees the change
                    // no later than the event's work begins.
                    _lastUpdate = DateTimeOffset.Now.ToUnixTimeSeconds();

                    savedTimeSchedule.OrganizationName = org.Name;
                    // The returned task is kept but not awaited, so the saved schedule is returned
                    // without waiting for the event to finish.
                    var eventManager = (TimeScheduleEventManager)DataEventManagerController.GetDataEventManager<TimeSchedule>();
                    var asyncOperation = eventManager.TimeScheduleChangedAsync(savedTimeSchedule.TimeScheduleId);
                    return savedTimeSchedule;

                });
        }

        /// <summary>
        /// Removes a time schedule based on the ID passed in
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "delete")]
        public void RemoveTimeSchedule(int timeScheduleId)
        {
            // Runs outside ExecuteFaultHandledOperation, so repository errors and the exception
            // below reach the caller unwrapped.
            ITimeScheduleRepository repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();

            TimeSchedule timeSchedule = repo.Get(timeScheduleId);

            // A missing id and a default schedule both lead to the same CannotModifyException;
            // only other schedules are removed.
            if (timeSchedule != null && !timeSchedule.IsDefault)
            {
                repo.Remove(timeScheduleId);
                _lastUpdate = DateTimeOffset.Now.ToUnixTimeSeconds();
            }
            else
            {
                throw getCannotModifyException(timeScheduleId);

            }

            // Reached only after a successful removal, because the other branch throws; the event
            // task is not awaited.
            var eventManager = (TimeScheduleEventManager)DataEventManagerController.GetDataEventManager<TimeSchedule>();
            var asyncOperation = eventManager.TimeScheduleRemovedAsync(timeScheduleId);

        }

        #endregion

        #region TimeInterval

        /// <summary>
        /// Has no claim demand and no fault handling, and returns the repository's intervals as
        /// they are.
        /// </summary>
        public IEnumerable<TimeInterval> GetAllTimeIntervals()
        {
            ITimeScheduleRepository repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();
            return repo.GetAllTimeIntervals();
        }

        /// <summary>
        /// Adds or updates a TimeInterval
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "update")]
        public TimeInterval UpdateTimeInterval(TimeInterval timeInterval)
        {
            // The timestamp is bumped before the save, so it changes even if the repository call
            // then fails.
            _lastUpdate = DateTimeOffset.Now.ToUnixTimeSeconds();
            var repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();

            // Any id of 0 or less counts as new and is reset to 0 (for example -1 becomes 0); this
            // path skips the ExternalId defaulting and duplicate check.
            if (timeInterval.TimeIntervalId <= 0)
            {
                timeInterval.TimeIntervalId = 0;
                return repo.AddTimeInterval(timeInterval);
            }
            else
            {
                // Only updates get a GUID for a blank ExternalId and the same duplicate-suffix
                // rule used for schedules.
                if (string.IsNullOrWhiteSpace(timeInterval.ExternalId))
                {
                    timeInterval.ExternalId = System.Guid.NewGuid().ToString();
                }
                TimeInterval existing = repo.GetTimeIntervalByExternalId(timeInterval.ExternalId);
                if (existing != null && existing.TimeIntervalId != timeInterval.TimeIntervalId)// protection from a duplicate ExternalId
                {
                    timeInterval.ExternalId = timeInterval.ExternalId + "_" + Core.Helpers.HexGenerator.GenerateRandomHex(6);
                }

                return repo.UpdateTimeInterval(timeInterval);
            }
        }
        /// <summary>
        /// Requires the delete claim, bumps the timestamp first, and returns the repository's
        /// success flag unchanged.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "timeschedules", Operation = "delete")]
        public bool DeleteTimeInterval(int timeIntervalId)
        {
            _lastUpdate = DateTimeOffset.Now.ToUnixTimeSeconds();
            ITimeScheduleRepository repo = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>();
            return repo.DeleteTimeInterval(timeIntervalId);
        }

        #endregion

        /// <summary>
        /// Returns the shared value in Unix seconds; a caller that stores it can compare later
        /// values to see whether schedules or intervals changed.
        /// </summary>
        public long GetLastTimeScheduleUpdateTimestamp() => _lastUpdate;

        #endregion

        #region private methods

        /// <summary>
        /// Builds the exception RemoveTimeSchedule throws when a schedule is missing or marked as
        /// default.
        /// </summary>
        private CannotModifyException getCannotModifyException(int id) =>
            new CannotModifyException(
                $"The Time Schedule ({id}) was previously saved as default and cannot be modified or deleted");


        #endregion
    }
}
