/*
 * Generic repository base in which each public write or read opens a fresh context of type U,
 * hands entity-specific lookups and inserts to abstract hooks, saves where needed, and disposes
 * the context before returning. Returned entities are therefore no longer tracked by any open
 * context. GetAsQueryable instead uses a context the caller passes in. The single-parameter form
 * fixes U to CommonModelContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sytaro.Core.Contracts;
using System.Threading.Tasks;
using System.Data.Entity;
using Sytaro.Core.Common;
using Sytaro.Core.Utils;

namespace Sytaro.Core.Data
{
    public abstract class DataRepositoryBase<T> : DataRepositoryBase<T, Sytaro.Data.Contexts.CommonModelContext>
        where T : class, IIdentifiableEntity, IObjectWithState, new()
    {

    }

    public abstract class DataRepositoryBase<T, U> : IDataRepository<T>
	    where T : class, IIdentifiableEntity, IObjectWithState, new()
	    where U : DbContext, new()
    {
	    protected abstract T AddEntity(U entityContext, T entity);
	    protected abstract T UpdateEntity(U entityContext, T entity);
	    protected abstract IEnumerable<T> GetEntities(U entityContext);
	    protected abstract Task<IEnumerable<T>> GetEntitiesAsync(U entityContext);
	    protected abstract T GetEntity(U entityContext, int id);

        #region IDataRepository Members

        public virtual T Add(T entity)
        {
            // AddEntity registers the entity with the new context; SaveChanges writes it and may
            // fill store-generated values on the same instance that is returned.
            using(U entityContext = new U())
            {
                entity = AddEntity(entityContext, entity);
                entityContext.SaveChanges();
                return entity;
            }
        }

        public virtual void Delete(T entity)
        {
            using (U entityContext = new U())
            {
                // Entry attaches the untracked entity, and the Deleted state makes SaveChanges
                // issue the delete by key.
                var entry = entityContext.Entry(entity);
                entry.State = System.Data.Entity.EntityState.Deleted;
                entityContext.SaveChanges();
            }
        }

        public virtual void Delete(int id)
        {
            using (U entityContext = new U())
            {
                // The row is loaded first, so the caller only needs the id.
                T entity = GetEntity(entityContext, id);
                var entry = entityContext.Entry(entity);
                entry.State = System.Data.Entity.EntityState.Deleted;
                entityContext.SaveChanges();
            }
        }

        public virtual T Update(T entity)
        {
            using (U entityContext = new U())
            {
                // UpdateEntity returns the tracked stored instance; PropertyMap is applied between
                // it and the incoming entity before saving, and the tracked instance is what comes
                // back.
                T currentEntity = UpdateEntity(entityContext, entity);
                SimpleMapper.PropertyMap(entity, currentEntity);
                entityContext.SaveChanges();
                return currentEntity;
            }
        }

        public IEnumerable<T> Get()
        {
            using (U entityContext = new U())
            {
                // ToArray runs the query while the context is still open; a lazy sequence would be
                // enumerated only after using has disposed the context.
                return GetEntities(entityContext).ToArray().ToList();
            }
        }

        /// <summary>
        /// Runs on the caller's context, so the caller controls its lifetime and when the query
        /// executes.
        /// </summary>
        public IQueryable<T> GetAsQueryable(DbContext entityContext)
        {
            return entityContext.Set<T>();
        }

        public async Task<IEnumerable<T>> GetAsync()
        {
            using (U entityContext = new U())
            {
                return await GetEntitiesAsync(entityContext);
            }
        }

        public T Get(int id)
        {
            using (U entityContext = new U())
            {
                return GetEntity(entityContext, id);
            }
        }

        #endregion
    }
}
