/*
 * Gives data access to the TimeIntervals set of CommonModelContext through overrides of the base
 * repository's hooks, each working in a context the caller supplies. It does no DeleteFlag
 * filtering, so listings include every interval row.
 */
namespace Sytaro.Repositories {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using Sytaro.Business.Entities;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Data;
    using Sytaro.Data.Contexts;
    using Sytaro.Repositories.Interfaces;

    /// <summary>
    /// The <see cref="TimeInterval"/> repository class.
    /// </summary>
    [Export(typeof(ITimeIntervalRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TimeIntervalRepository : DataRepositoryBase<TimeInterval, CommonModelContext>, ITimeIntervalRepository {

        /// <inheritdoc />
        protected override TimeInterval AddEntity(CommonModelContext entityContext, TimeInterval entity) {
            return entityContext.TimeIntervals.Add(entity);
        }

        /// <inheritdoc />
        protected override IEnumerable<TimeInterval> GetEntities(CommonModelContext entityContext) {
            // Deferred query: it executes only when enumerated, and that has to happen before
            // entityContext is disposed.
            return entityContext.TimeIntervals.Select(e => e);
        }

        /// <inheritdoc />
        protected override async Task<IEnumerable<TimeInterval>> GetEntitiesAsync(CommonModelContext entityContext) {
            return await entityContext.TimeIntervals.Select(e => e).ToListAsync();
        }

        /// <inheritdoc />
        protected override TimeInterval GetEntity(CommonModelContext entityContext, int id) {
            // Null when no interval has this id.
            return entityContext.TimeIntervals.Where(e => e.TimeIntervalId == id).FirstOrDefault();
        }

        /// <inheritdoc />
        protected override TimeInterval UpdateEntity(CommonModelContext entityContext, TimeInterval entity) {
            // Looks up the row stored under entity's TimeIntervalId in this context and returns
            // it, or null when there is none.
            var resultSet = entityContext.TimeIntervals.Where(e => e.TimeIntervalId == entity.TimeIntervalId);
            return resultSet.FirstOrDefault();
        }
    }
}
