/*
 * Gives Guid-keyed Entity Framework repositories one shared set of add, update, delete and read
 * operations. Each public call creates its own context of type U, hands it to the abstract hooks
 * that a subclass implements, saves, and disposes the context before returning. No context or
 * entity state is kept between calls. Callers therefore get entities that the disposed context no
 * longer tracks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

using Sytaro.Core.Utils;
using Sytaro.Core.Contracts;
using Sytaro.Core.Common;

namespace Sytaro.Core.Data
{
    /// <summary>
    /// T must have a parameterless constructor and carry object state; U must be constructible with
    /// new so that each call can open a fresh context.
    /// </summary>
    public abstract class DataRepositoryGuidBase<T, U> : IDataRepositoryGuid<T>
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
            using (U entityContext = new U())
            {
                T result = AddEntity(entityContext, entity);
                entityContext.SaveChanges();

                return result;
            }
        }

        public void Delete(T entity)
        {
            using (U entityContext = new U())
            {
                // Entry attaches the caller's instance to the new context, and marking it Deleted
                // makes SaveChanges issue a delete by its key, with no prior load.
                entityContext.Entry(entity).State = EntityState.Deleted;
                entityContext.SaveChanges();
            }
        }

        public void Delete(Guid id)
        {
            using (U entityContext = new U())
            {
                // This overload loads the row through the subclass lookup, which costs one extra
                // query, before marking it for deletion.
                T entity = GetEntity(entityContext, id);
                entityContext.Entry(entity).State = EntityState.Deleted;
                entityContext.SaveChanges();
            }
        }

        public T Update(T entity)
        {
            using (U entityContext = new U())
            {
                T result = UpdateEntity(entityContext, entity);
                // This runs after UpdateEntity and before SaveChanges, so any change it makes to
                // result is part of the save.
                SimpleMapper.PropertyMap<T, T>(entity, result);
                entityContext.SaveChanges();

                return result;
            }
        }

        public IEnumerable<T> Get()
        {
            using (U entityContext = new U())
            {
                // ToArray runs the query while the context is still open; a deferred query
                // enumerated after the using block would hit a disposed context.
                return GetEntities(entityContext).ToArray().ToList();
            }
        }
        /// <summary>
        /// This uses the caller's context instead of making one, so the caller owns its lifetime,
        /// and the query runs only when the caller enumerates it.
        /// </summary>
        public IQueryable<T> GetAsQueryable(DbContext entityContext)
        {
            return entityContext.Set<T>();
        }
        public async Task<IEnumerable<T>> GetAsync()
        {
            using (U entityContext = new U())
            { 
                // Awaiting inside the using keeps the context alive until the query finishes;
                // returning the task directly would dispose the context too early.
                return await GetEntitiesAsync(entityContext);
            }
        }

        public T Get(Guid id)
        {
            using (U entityContext = new U())
            {
                return GetEntity(entityContext, id);
            }
        }
    }
}
