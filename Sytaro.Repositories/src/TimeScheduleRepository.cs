/*
 * Manages time schedules and their time intervals in CommonModelContext, with schedules
 * soft-deleted through DeleteFlag. Listings, key-value lists and the filtered query skip flagged
 * rows, GetRemovedEntities returns only flagged rows, and lookups by id or external id return a
 * row whatever its flag. Several public methods open a context, call the overload that takes one
 * and then dispose it, so those overloads materialize their results first. Interval writes save in
 * their own context and then stamp the parent schedule's ModifiedDateTime through Get and
 * base.Update, which is a second, separate save.
 */
namespace Sytaro.Repositories {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data.Entity;
    using System.Linq;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using Sytaro.Business.Entities;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Data;
    using Sytaro.Core.Utils;
    using Sytaro.Data.Contexts;
    using Sytaro.Repositories.Interfaces;

    /// <summary>
    /// The <see cref="TimeSchedule"/> repository class.
    /// </summary>
    [Export(typeof(ITimeScheduleRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TimeScheduleRepository : RemovableDataRepositoryEventBase<TimeSchedule, CommonModelContext>, ITimeScheduleRepository
    {

        /// <inheritdoc />
        protected override TimeSchedule AddEntity(CommonModelContext entityContext, TimeSchedule entity) {
            return entityContext.TimeSchedules.Add(entity);
        }

        /// <inheritdoc />
        protected override IEnumerable<TimeSchedule> GetEntities(CommonModelContext entityContext) {
            return entityContext.TimeSchedules.Where(e => e.DeleteFlag == false);
        }

        /// <inheritdoc />
        protected override IEnumerable<TimeSchedule> GetRemovedEntities(CommonModelContext entityContext) {
            return entityContext.TimeSchedules.Where(e => e.DeleteFlag == true);
        }

        /// <inheritdoc />
        public IEnumerable<TimeSchedule> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter) {
            // All undeleted schedules are loaded first, and the organization filter is applied in
            // memory afterwards. A null filter keeps every schedule. Otherwise a schedule stays if
            // it is shared with child organizations or its OrganizationGuid is in the filter.
            // Example: with the filter {A}, an org A schedule is kept, while an org B schedule is
            // kept only if ShareWithChildrenOrgs is true. An empty array keeps only the shared
            // schedules.
            var resultSet = entityContext.TimeSchedules
                .Where(d => d.DeleteFlag == false)
                .Select(e => e);
            List<TimeSchedule> entities = resultSet.ToList();
            if(organizationGuidFilter != null) {
                entities = entities.Where(d => d.ShareWithChildrenOrgs || organizationGuidFilter.Contains(d.OrganizationGuid)).ToList();
            }
            return entities;
        }

        /// <inheritdoc />
        public IEnumerable<TimeSchedule> GetEntitiesFiltered(Guid[] organizationGuidFilter) {
            using(var context = new CommonModelContext()) {
                return this.GetEntitiesFiltered(context, organizationGuidFilter);
            }
        }

        /// <inheritdoc />
        protected override async Task<IEnumerable<TimeSchedule>> GetEntitiesAsync(CommonModelContext entityContext) {
            // Like GetEntities, soft-deleted schedules are excluded.
            return await entityContext.TimeSchedules.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        /// <inheritdoc />
        protected override TimeSchedule GetEntity(CommonModelContext entityContext, int id) {
            // Returns the schedule regardless of DeleteFlag, so soft-deleted schedules are found
            // too; null when the id is unknown.
            return entityContext.TimeSchedules.Where(e => e.TimeScheduleId == id).FirstOrDefault();
        }

        /// <inheritdoc />
        protected override TimeSchedule UpdateEntity(CommonModelContext entityContext, TimeSchedule entity) {
            var resultSet = entityContext.TimeSchedules.Where(e => e.TimeScheduleId == entity.TimeScheduleId);
            return resultSet.FirstOrDefault();
        }

        /// <inheritdoc />
        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair() {
            using(var context = new CommonModelContext()) {
                return this.GetAsKeyValuePair(context);
            }
        }

        /// <inheritdoc />
        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair(CommonModelContext entityContext) {
            var timeSchedules = entityContext.Set<TimeSchedule>();
            // Projects undeleted schedules, sorted by Name, into pairs of TimeScheduleId and Name.
            // ToList runs the query now, which the parameterless overload needs because it
            // disposes the context right after.
            var entities = timeSchedules.Where(x => x.DeleteFlag == false).OrderBy(t => t.Name).Select(t => new SimpleKeyValuePair {
                    Key = t.TimeScheduleId,
                    Value = t.Name
                });
            return entities.ToList();
        }

        /// <inheritdoc />
        public IEnumerable<TimeSchedule> GetTimeSchedulesWithIntervals() {
            using(var context = new CommonModelContext()) {
                return this.GetTimeSchedulesWithIntervals(context);
            }
        }

        /// <inheritdoc />
        public IEnumerable<TimeSchedule> GetTimeSchedulesWithIntervals(CommonModelContext entityContext) {
            // Include fills each schedule's TimeIntervals in the same query, so the intervals are
            // still present after the wrapper's context is gone.
            var resultSet = entityContext.TimeSchedules
                .Include(i => i.TimeIntervals)
                .Where(e => e.DeleteFlag == false);
            return resultSet.ToList();
        }

        /// <inheritdoc />
        public TimeSchedule GetTimeScheduleWithIntervals(int timeScheduleId) {
            using(var context = new CommonModelContext()) {
                return this.GetTimeScheduleWithIntervals(context, timeScheduleId);
            }
        }

        public TimeSchedule GetTimeScheduleWithIntervalsByExternalId(string externalId) {
            using (var context = new CommonModelContext()) {
                // Matches on ExternalId without a DeleteFlag check. When several schedules share
                // it, the one with the latest ModifiedDateTime wins, intervals included; null when
                // none match.
                var resultSet = context.TimeSchedules
                .Include(i => i.TimeIntervals)
                .Where(e => e.ExternalId == externalId).OrderByDescending(e => e.ModifiedDateTime);
                return resultSet.FirstOrDefault();
            }
        }

        /// <inheritdoc />
        public TimeSchedule GetTimeScheduleWithIntervals(CommonModelContext entityContext, int timeScheduleId) {
            // No DeleteFlag check. UpdateAssignedTimeIntervals relies on this schedule and its
            // intervals being tracked by the same entityContext it passes in.
            var resultSet = entityContext.TimeSchedules
                .Include(i => i.TimeIntervals)
                .Where(e => e.TimeScheduleId == timeScheduleId);
            return resultSet.FirstOrDefault();
        }

        /// <inheritdoc />
        public IEnumerable<TimeInterval> GetAllTimeIntervals() {
            using (var context = new CommonModelContext()) {
                // Returns the intervals of every schedule, including schedules flagged as deleted,
                // as a list built before the context closes.
                return context.TimeIntervals.ToList();
            }
        }

        /// <inheritdoc />
        public TimeInterval AddTimeInterval(TimeInterval timeInterval) {
            TimeInterval newTimeInterval=null;

            using(var context = new CommonModelContext()) {
                // The interval is saved in its own context before the schedule is touched, so it
                // stays stored even if the later timestamp update fails.
                var resultTimeInterval = context.TimeIntervals.Add(timeInterval);
                context.SaveChanges();

                newTimeInterval = resultTimeInterval;
            }

            // The parent is found by the interval's TimeScheduleId; if no such schedule exists,
            // the interval is kept and no timestamp is written.
            var ts = this.Get(timeInterval.TimeScheduleId);
            if(ts != null) {
                ts.ModifiedDateTime = DateTime.UtcNow;
                base.Update(ts);
            }

            return newTimeInterval;
        }

        /// <inheritdoc />
        public TimeInterval UpdateTimeInterval(TimeInterval timeInterval) {
            TimeInterval newTimeInterval = null;

            using(var context = new CommonModelContext()) {
                // If no stored interval has this id, ArgumentNullException is raised before
                // anything is written.
                var intervalToUpdate = context.TimeIntervals.Where(x => x.TimeIntervalId == timeInterval.TimeIntervalId).FirstOrDefault();
                if(intervalToUpdate == null) {
                    throw new ArgumentNullException();
                }
                // Copies the caller's values onto the tracked row, so SaveChanges writes them.
                SimpleMapper.PropertyMap(timeInterval, intervalToUpdate);
                context.SaveChanges();
                newTimeInterval = intervalToUpdate;
            }

            // The schedule stamped is the one named by the caller's object, and it is read only
            // after the interval's save has finished.
            var ts = this.Get(timeInterval.TimeScheduleId);
            if(ts != null) {
                ts.ModifiedDateTime = DateTime.UtcNow;
                base.Update(ts);
            }

            return newTimeInterval;
        }

        /// <inheritdoc />
        public bool DeleteTimeInterval(int timeIntervalId) {
            int write = 0;
            int timeScheduleId = 0;
            using(var context = new CommonModelContext()) {
                var timeInterval = context.TimeIntervals.Where(x => x.TimeIntervalId == timeIntervalId).FirstOrDefault();
                if(timeInterval == null) {
                    return false;
                }
                // The schedule id is captured before Remove, because it is needed after the using
                // block ends.
                timeScheduleId = timeInterval.TimeScheduleId;
                context.TimeIntervals.Remove(timeInterval);
                write = context.SaveChanges();
            }
            // The schedule is stamped only when SaveChanges reported written rows. The method
            // still returns true when none were written; it returns false only when no interval
            // had the id.
            if(write != 0) {
                var ts = this.Get(timeScheduleId);
                if(ts != null) {
                    ts.ModifiedDateTime = DateTime.UtcNow;
                    base.Update(ts);
                }
            }

            return true;
        }

        /// <inheritdoc />
        public TimeSchedule UpdateAssignedTimeIntervals(TimeSchedule entity) {
            using(var context = new CommonModelContext()) {
                // Loads the schedule with its intervals into this same context, so stale intervals
                // can be removed and kept ones updated as tracked rows. The schedule must exist,
                // because its TimeIntervals is used directly. A null TimeIntervals on entity
                // counts as empty and removes every stored interval.
                var timeSchedule = GetTimeScheduleWithIntervals(context, entity.TimeScheduleId);
                var assigned = entity.TimeIntervals ?? new List<TimeInterval>();
                // Intervals the caller no longer lists are removed, listed ones are copied onto the
                // stored rows, and ones without an id are added to the schedule.
                foreach(var timeInterval in timeSchedule.TimeIntervals.Where(x => !assigned.Any(a => a.TimeIntervalId == x.TimeIntervalId)).ToList()) {
                    // The stale set was copied with ToList before this loop, since removing rows
                    // can change the TimeIntervals collection being enumerated.
                    context.TimeIntervals.Remove(timeInterval);
                }
                foreach(var timeInterval in assigned) {
                    // Every listed interval is pointed at this schedule. Example: with stored ids
                    // 1, 2 and 3 and listed ids 2 and 0, intervals 1 and 3 are removed, the values
                    // are copied onto 2, and the new one is added.
                    timeInterval.TimeScheduleId = timeSchedule.TimeScheduleId;
                    var stored = timeSchedule.TimeIntervals.FirstOrDefault(x => x.TimeIntervalId == timeInterval.TimeIntervalId);
                    if(stored == null) {
                        context.TimeIntervals.Add(timeInterval);
                    } else {
                        SimpleMapper.PropertyMap(timeInterval, stored);
                    }
                }
                timeSchedule.ModifiedDateTime = DateTime.UtcNow;
                // One SaveChanges applies the removals, additions, copies and new ModifiedDateTime
                // together. The returned schedule belongs to a context that is disposed on return.
                context.SaveChanges();
                return timeSchedule;
            }
        }

        /// <inheritdoc />
        public TimeSchedule GetTimeScheduleByExternalId(string externalId) {
            TimeSchedule entity = null;
            using(var context = new CommonModelContext()) {
                // No ordering and no DeleteFlag check: with several matches the row returned is
                // unspecified, and intervals are not loaded.
                var resultSet = from x in context.TimeSchedules
                                where x.ExternalId == externalId
                                select x;
                entity = resultSet.FirstOrDefault();
            }
            return entity ?? null;
        }

        /// <inheritdoc />
        public TimeInterval GetTimeIntervalByExternalId(string externalId) {
            TimeInterval entity = null;
            using(var context = new CommonModelContext()) {
                var resultSet = from x in context.TimeIntervals
                                where x.ExternalId == externalId
                                select x;
                entity = resultSet.FirstOrDefault();
            }
            return entity ?? null;
        }

        /// <summary>Gets the source information.</summary>
        private string GetSourceNetworkAddressInformation() {
            try {
                // Returns the remote endpoint address of the current WCF call, or an empty string
                // outside a service operation. Any exception also yields an empty string, for
                // example when the remote endpoint property is absent and Address is read on null.
                if(System.ServiceModel.OperationContext.Current != null && System.ServiceModel.OperationContext.Current.IncomingMessageProperties != null) {
                    MessageProperties messageProperties = System.ServiceModel.OperationContext.Current.IncomingMessageProperties;
                    RemoteEndpointMessageProperty endpointProperty =
                        messageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                    return endpointProperty.Address;
                }
            }
            catch(Exception) {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <inheritdoc />
        TimeSchedule IRemovableDataRepository<TimeSchedule>.Add(TimeSchedule entity) {
            return base.Add(entity);
        }

        /// <inheritdoc />
        void IRemovableDataRepository<TimeSchedule>.Remove(TimeSchedule entity) {
            // Explicit interface members can't be called by name, so this.Remove binds to the
            // inherited Remove instead of recursing; RemoveMany below works the same way.
            this.Remove(entity);
        }

        /// <inheritdoc />
        void IRemovableDataRepository<TimeSchedule>.Remove(int id) {
            this.Remove(id);
        }

        /// <inheritdoc />
        void IRemovableDataRepository<TimeSchedule>.RemoveMany(IEnumerable<int> ids) {
            this.RemoveMany(ids);
        }

        /// <inheritdoc />
        void IRemovableDataRepository<TimeSchedule>.Delete(TimeSchedule entity) {
            base.Delete(entity);
        }

        /// <inheritdoc />
        void IRemovableDataRepository<TimeSchedule>.Delete(int id) {
            base.Delete(id);
        }

        /// <inheritdoc />
        TimeSchedule IRemovableDataRepository<TimeSchedule>.Update(TimeSchedule entity) {
            return base.Update(entity);
        }
    }
}
