/*
 * Base for repositories whose entities support a soft delete through DeleteFlag as well as a real
 * delete. Each public method except GetAsQueryable opens its own context of type U. It hands the
 * entity-specific query or attach step to an abstract member, saves if needed and disposes the
 * context. The version with one type parameter fixes the context to CommonModelContext. Remove and
 * RemoveMany only set the flag and save, so the row stays in the table.
 */
namespace Sytaro.Repositories.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using System.Threading.Tasks;
    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Events;
    using Sytaro.Core.Utils;
    using Sytaro.Data.Contexts;

    public abstract class RemovableDataRepositoryBase<T> : RemovableDataRepositoryBase<T, CommonModelContext>
        where T : class, IIdentifiableEntity, IRemovableEntity, IObjectWithState, new() { }

    public abstract class RemovableDataRepositoryBase<T, U> : IRemovableDataRepository<T>, IRemovableDataRepository
        where T : class, IIdentifiableEntity, IRemovableEntity, IObjectWithState, new()
        where U : DbContext, new()
    {
        protected abstract T AddEntity(U entityContext, T entity);
        protected abstract T UpdateEntity(U entityContext, T entity);
        protected abstract IEnumerable<T> GetEntities(U entityContext);
        protected abstract IEnumerable<T> GetRemovedEntities(U entityContext);
        protected abstract Task<IEnumerable<T>> GetEntitiesAsync(U entityContext);
        protected abstract T GetEntity(U entityContext, int id);

        public virtual T Add(T entity)
        {
            using (var context = new U())
            {
                var result = AddEntity(context, entity);
                context.SaveChanges();
                return result;
            }
        }

        public virtual void Delete(T entity)
        {
            using (var context = new U())
            {
                // Entry attaches the passed entity to this new context, so a detached object can
                // be deleted.
                context.Entry(entity).State = EntityState.Deleted;
                context.SaveChanges();
            }
        }

        public virtual void Delete(int id)
        {
            using (var context = new U())
            {
                var entity = GetEntity(context, id);
                context.Entry(entity).State = EntityState.Deleted;
                context.SaveChanges();
            }
        }

        public virtual void Remove(T entity)
        {
            using (var context = new U())
            {
                // The flag is set on the caller's object, and the whole entity is marked Modified.
                // Every column is therefore written from the passed values, not only DeleteFlag.
                entity.DeleteFlag = true;
                context.Entry(entity).State = EntityState.Modified;
                context.SaveChanges();
            }

        }

        public virtual void RemoveMany(IEnumerable<int> ids)
        {
            using (var context = new U())
            {
                // All ids share one context and a single SaveChanges, so the flags are saved
                // together. An id with no row makes entity null and throws on the flag assignment
                // before anything is saved.
                foreach (var id in ids)
                {
                    T entity = GetEntity(context, id);
                    entity.DeleteFlag = true;
                }
                context.SaveChanges();
            }
        }

        public virtual void Remove(int id)
        {
            using (var context = new U())
            {
                var entity = GetEntity(context, id);
                // Only the flag changes on the entity tracked by this context, so SaveChanges
                // writes just that change, unlike Remove(T).
                entity.DeleteFlag = true;
                context.SaveChanges();
            }
        }

        public virtual T Update(T entity)
        {
            using (var context = new U())
            {
                // The tracked target from UpdateEntity is passed to PropertyMap together with the
                // caller's entity, then saved and returned.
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
                // ToArray runs the query before the context is disposed.
                return GetEntities(entityContext).ToArray().ToList();
            }
        }

        public IQueryable<T> GetAsQueryable(DbContext entityContext)
        {
            return entityContext.Set<T>().AsQueryable();
        }

        public async Task<IEnumerable<T>> GetAsync()
        {
            using (var entityContext = new U())
            {
                // The await keeps the context open until the query has finished.
                return await GetEntitiesAsync(entityContext);
            }
        }

        public T Get(int id)
        {
            using (var context = new U())
            {
                return GetEntity(context, id);
            }
        }
    }
}
