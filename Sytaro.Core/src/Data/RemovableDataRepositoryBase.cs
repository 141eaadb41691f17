/*
 * Serves as the int-keyed repository base with two ways to drop data: Delete removes rows, while
 * Remove sets DeleteFlag and saves the row. As in the Guid variant, each call opens and disposes
 * its own U, and subclasses supply the queries and the add and update hooks. Add and Update first
 * refresh the custom-field JSON of entities that implement ICustomFieldsEntity. The write methods
 * are virtual so that an event-raising subclass can wrap them.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

using Sytaro.Core.Utils;
using Sytaro.Core.Contracts;
using Sytaro.Core.Common;

namespace Sytaro.Core.Data
{
    public abstract class RemovableDataRepositoryBase<T, U> : IRemovableDataRepository<T>
        where T : class, IIdentifiableEntity, IRemovableEntity, IObjectWithState, new()
        where U : DbContext, new()
    {
        protected abstract T AddEntity(U entityContext, T entity);
        protected abstract T UpdateEntity(U entityContext, T entity);
        protected abstract IEnumerable<T> GetEntities(U entityContext);
        protected abstract IEnumerable<T> GetRemovedEntities(U entityContext);
        protected abstract Task<IEnumerable<T>> GetEntitiesAsync(U entityContext);
        protected abstract T GetEntity(U entityContext, int id);

        /// <summary>
        /// This changes the entity only when it implements ICustomFieldsEntity, and it returns the
        /// same instance; Add and Update ignore the return value.
        /// </summary>
        protected virtual T UpdateCustomFieldsJsonString(T entity)
        {
            if( entity is ICustomFieldsEntity )
            {
                (entity as ICustomFieldsEntity).UpdateCustomFieldsJsonString();
            }
            return entity;
        }
        public virtual T Add(T entity)
        {
            // This runs before the context opens, so the refreshed JSON is already on the entity
            // when AddEntity sees it.
            UpdateCustomFieldsJsonString(entity);
            using (U entityContext = new U())
            {
                var result = AddEntity(entityContext, entity);
                entityContext.SaveChanges();

                return result;
            }
        }

        public virtual void Delete(T entity)
        {
            
            using (U entityContext = new U())
            {
                entityContext.Entry(entity).State = EntityState.Deleted;
                entityContext.SaveChanges();
            }
        }

        public virtual void Delete(int id)
        {
            using (U entityContext = new U())
            {
                T entity = GetEntity(entityContext, id);
                
                entityContext.Entry(entity).State = EntityState.Deleted;
                entityContext.SaveChanges();
            }
        }

        public virtual void Remove(T entity)
        {
            using (U entityContext = new U())
            {
                // The flag is set on the caller's instance, and marking that instance Modified
                // writes all of its properties, not just DeleteFlag.
                entity.DeleteFlag = true;
                entityContext.Entry(entity).State = EntityState.Modified;
                entityContext.SaveChanges();
            }
        }

        public virtual void RemoveMany(IEnumerable<int> ids)
        {
            using (U entityContext = new U())
            {
                // Every id shares one context and one SaveChanges. No state is set here, so a flag
                // is saved only if GetEntity returns an entity that this context tracks.
                foreach( var id in ids )
                {
                    var entity = GetEntity(entityContext, id);
                    entity.DeleteFlag = true;
                }
                entityContext.SaveChanges();
            }
        }

        public virtual void Remove(int id)
        {
            using (U entityContext = new U())
            {
                T entity = GetEntity(entityContext, id);
                // As in RemoveMany, this relies on change tracking of the entity that GetEntity
                // returns; no state is set explicitly.
                entity.DeleteFlag = true;
                entityContext.SaveChanges();
            }
        }

        public virtual T Update(T entity)
        {
            UpdateCustomFieldsJsonString(entity); 
            using (U entityContext = new U())
            {
                T result = UpdateEntity(entityContext, entity);
                // A null result throws before mapping or saving, so nothing is written.
                if (result == null)
                {
                    throw new ArgumentNullException();
                }
                SimpleMapper.PropertyMap<T, T>(entity, result);
                entityContext.SaveChanges();
                return result;
            }
        }

        public IEnumerable<T> Get()
        {
            using (U entityContext = new U())
            {
                // ToArray runs the query before the context is disposed.
                return GetEntities(entityContext).ToArray().ToList();
            }
        }
        public IQueryable<T> GetAsQueryable(DbContext entityContext)
        {
            return entityContext.Set<T>();
        }
        public async Task<IEnumerable<T>> GetAsync()
        {
            using (U entityContext = new U())
            {
                // The await keeps the context open until the query completes.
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

    }
}
