/*
 * Generic base for Entity Framework repositories whose entities are keyed by Guid. Each public
 * method except GetAsQueryable opens a new context of type U. It hands the entity-specific query,
 * add or attach step to an abstract member that the subclass supplies, saves if needed and
 * disposes the context before returning. No state is kept between calls, so every call works on
 * its own context and returned entities are no longer tracked.
 */
namespace Sytaro.Repositories.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Utils;
    using System.Data.Entity;
    public abstract class DataRepositoryGuidBase<T, U> : IDataRepositoryGuid<T>, IDataRepository
           where T : class, IIdentifiableGuidEntity, IObjectWithState, new()
        where U : DbContext, new()
    {
        protected abstract T AddEntity(U entityContext, T entity);
        protected abstract T UpdateEntity(U entityContext, T entity);
        protected abstract IEnumerable<T> GetEntities(U entityContext);
        protected abstract Task<IEnumerable<T>> GetEntitiesAsync(U entityContext);
        protected abstract T GetEntity(U entityContext, Guid id);

        public T Add(T entity)
        {
            using (var context = new U())
            {
                T result = AddEntity(context, entity);
                context.SaveChanges();
                return result;
            }
        }

        public void Delete(T entity)
        {
            using (var context = new U())
            {
                // Entry attaches the caller's entity to this new context, and setting it to
                // Deleted makes SaveChanges issue the delete.
                context.Entry(entity).State = EntityState.Deleted;
                context.SaveChanges();
            }
        }

        public void Delete(Guid id)
        {
            using (var context = new U())
            {
                var entity = GetEntity(context, id);
                context.Entry(entity).State = EntityState.Deleted;
                context.SaveChanges();
            }
        }

        public T Update(T entity)
        {
            using (var context = new U())
            {
                // The target that UpdateEntity returns goes to PropertyMap together with the
                // caller's entity, then is saved and returned; the caller gets the target back,
                // not its own object.
                var target = UpdateEntity(context, entity);

                SimpleMapper.PropertyMap(entity, target);
                context.SaveChanges();

                return target;
            }
        }

        public IEnumerable<T> Get()
        {
            using (var entityContext = new U())
            {
                // ToArray runs the query while the context is still open; a lazy sequence would
                // otherwise be enumerated after disposal.
                return GetEntities(entityContext).ToArray().ToList();
            }
        }

        /// <summary>
        /// Unlike the other methods, this one works on a context that the caller supplies and owns;
        /// the query stays lazy and is only usable while that context is alive.
        /// </summary>
        public IQueryable<T> GetAsQueryable(DbContext entityContext)
        {
            return entityContext.Set<T>().AsQueryable();
        }

        public async Task<IEnumerable<T>> GetAsync()
        {
            using (var entityContext = new U())
            {
                // The await keeps the using block, and so the context, open until the query has
                // finished.
                return await GetEntitiesAsync(entityContext);
            }
        }

        public T Get(Guid id)
        {
            using (var context = new U())
            {
                return GetEntity(context, id);
            }
        }
    }
}
