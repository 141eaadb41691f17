/*
 * Generic data accessor for one entity type on BaseAccessor's context. It builds queries with
 * optional includes and turns each entity's own ObjectState flag into Entity Framework tracking
 * state. Insert, update and delete calls first validate the entities with data annotations. They
 * then add, attach or remove each untracked one and sweep the change tracker, copying flags into
 * entry states and resetting the flags to Unchanged. Nothing reaches the database until
 * SaveChanges, which traces and rethrows failures.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace Sytaro.Repositories.Common
{
    public class DataAccessor<T> : BaseAccessor, IDataAccessor<T>
        where T : EntityBase
    {
        #region Constructors

        public DataAccessor()
            : base() { }

        /// <summary>
        /// Shares the other accessor's context and transaction, so changes made through both are
        /// saved and committed together; disposing either accessor disposes the shared context.
        /// </summary>
        public DataAccessor(BaseAccessor existing)
        {
            DataContext = existing.DataContext;
            Transaction = existing.Transaction;
        }

        /// <summary>
        /// Uses the given context with no transaction.
        /// </summary>
        internal DataAccessor(Sytaro.Data.Contexts.CommonModelContext access)
        {
            DataContext = access;
        }

        #endregion

        #region Retrieval

        /// <summary>
        /// Because filter is a Func rather than an expression, Where runs in memory: the query with
        /// its includes loads the whole set and the filter is applied to each loaded row.
        /// </summary>
        public virtual IList<T> GetEntities(Func<T, bool> filter, params Expression<Func<T, object>>[] navigationProperties)
        {
            IQueryable<T> dbQuery = DataContext.Set<T>();

            foreach (Expression<Func<T, object>> navigationProperty in navigationProperties)
                dbQuery = dbQuery.Include(navigationProperty);

            return dbQuery
                .Where(filter)
                .ToList();
        }

        public virtual T GetEntity(Func<T, bool> filter, params Expression<Func<T, object>>[] navigationProperties)
        {
            IQueryable<T> dbQuery = DataContext.Set<T>();

            foreach (Expression<Func<T, object>> navigationProperty in navigationProperties)
                dbQuery = dbQuery.Include(navigationProperty);

            // Same in-memory filtering as GetEntities; null when no entity matches.
            return dbQuery.FirstOrDefault(filter);
        }

        #endregion

        #region Update

        /// <summary>
        /// Each failure is traced with its message and inner message, then rethrown to the caller.
        /// </summary>
        public void SaveChanges()
        {
            try
            {
                DataContext.SaveChanges();
            }
            catch (DbUpdateException ex)
            {
                HandleException(ex, true);
            }
            catch (DbEntityValidationException ex)
            {
                HandleException(ex, true);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Only one level of inner exception is written to the trace.
        /// </summary>
        private void HandleException(Exception ex, bool rethrow)
        {
            System.Diagnostics.Trace.WriteLine(ex.Message);

            if (ex.InnerException != null)
                System.Diagnostics.Trace.WriteLine(ex.InnerException.Message);

            if (rethrow)
                throw ex;
        }

        #endregion

        #region Select methods / Query builders

        public IQueryable<T> CreateQuery()
        {
            return DataContext.Set<T>().AsQueryable();
        }

        /// <summary>
        /// Examples: 500 stays 500, while 20000 or -5 becomes 1000; 0 passes the check and Take(0)
        /// returns no rows.
        /// </summary>
        public IQueryable<T> CreateQuery(int maxRows)
        {
            IQueryable<T> query = DataContext.Set<T>().AsQueryable();

            //By default if no max or an invalid max is provided we will grab
            //a maximum of 1000 rows
            if (maxRows < 0 || maxRows > 10000)
                maxRows = 1000;

            query = query.Take(maxRows);
            return query;
        }

        public virtual IQueryable<T> Select()
        {
            return DataContext.Set<T>().AsQueryable();
        }

        protected bool ExistsLocal(T entity)
        {
            return DataContext.Set<T>().Local.Any(e => e == entity);
        }

        protected bool ExistsLocal<T>(T entity)
            where T : EntityBase
        {
            return DataContext.Set<T>().Local.Any(e => e == entity);
        }

        /// <summary>
        /// An instance already in Local is removed from it before Attach puts it back under
        /// tracking.
        /// </summary>
        protected void DetachLocal<T>(T entity)
            where T : EntityBase
        {
            bool existingLocal = DataContext.Set<T>().Local.Any(e => e == entity);

            if (existingLocal)
                DataContext.Set<T>().Local.Remove(entity);

            DataContext.Set<T>().Attach(entity);
        }

        /// <summary>
        /// Reads the key values from the entity through the ObjectContext metadata for its entity
        /// set; Find then returns the tracked instance with that key or queries the database, and
        /// gives null when neither has it.
        /// </summary>
        protected T Exists(T entity)
        {
            var ctx = ((IObjectContextAdapter)DataContext).ObjectContext;
            ObjectSet<T> objectSet = ctx.CreateObjectSet<T>();
            EntityKey key = ctx.CreateEntityKey(objectSet.EntitySet.Name, entity);

            return DataContext.Set<T>().Find(key.EntityKeyValues.Select(x => x.Value).ToArray());
        }

        protected T2 Exists<T2>(T2 entity)
            where T2 : EntityBase
        {
            var ctx = ((IObjectContextAdapter)DataContext).ObjectContext;
            ObjectSet<T2> objectSet = ctx.CreateObjectSet<T2>();
            EntityKey key = ctx.CreateEntityKey(objectSet.EntitySet.Name, entity);

            return DataContext.Set<T2>().Find(key.EntityKeyValues.Select(x => x.Value).ToArray());
        }

        #endregion

        #region Insert / Update / Delete

        /// <summary>
        /// Nothing is saved here; validation and state mapping happen in ApplyStateChanges, and
        /// SaveChanges must follow.
        /// </summary>
        public virtual void InsertOrUpdate(params T[] entities)
        {
            ApplyStateChanges(entities);
        }

        public virtual void InsertOrUpdate<T>(params T[] entities)
            where T : EntityBase
        {
            ApplyStateChanges(entities);
        }

        /// <summary>
        /// Attaches the parent and each child, then sets the relationship named by collectionName
        /// between them to the given state, for example Added to link or Deleted to unlink.
        /// </summary>
        public void ModifyRelatedEntities<T2>(T parent, string collectionName, System.Data.Entity.EntityState state, params T2[] children)
            where T2 : EntityBase
        {
            DataContext.Set<T>().Attach(parent);

            var ctx = DataContext.ToObjectContext();

            foreach (var node in children)
            {
                DataContext.Set<T2>().Attach(node);
                ctx.ObjectStateManager.ChangeRelationshipState(parent, node, collectionName, state);
            }
        }

        public void ModifyRelatedEntities<T2>(T parent, Expression<Func<T, object>> collection, System.Data.Entity.EntityState state, params T2[] children)
            where T2 : EntityBase
        {
            // A NotSupportedException is written to debug output and swallowed, so children after
            // the failing one are left unchanged and the caller is not told.
            try
            {
                DataContext.Set<T>().Attach(parent);

                var ctx = DataContext.ToObjectContext();

                foreach (var node in children)
                {
                    DataContext.Set<T2>().Attach(node);
                    ctx.ObjectStateManager.ChangeRelationshipState(parent, node, collection, state);
                }
            }
            catch (NotSupportedException ex)
            {
                Debug.WriteLine(String.Format("An attempt was made to try and modify a relationship which is not supported.  Error: {0}", ex.Message));
            }
        }

        public virtual void Delete(params T[] entities)
        {
            // After this loop every passed entity carries the Deleted flag, which
            // ApplyStateChanges validates and maps to a removal.
            foreach (var entity in entities.Where(x => x.ObjectState != ObjectState.Deleted))
                entity.ObjectState = ObjectState.Deleted;

            ApplyStateChanges(entities);
        }

        public void Delete<T>(params T[] entities)
            where T : EntityBase
        {
            foreach (var entity in entities.Where(x => x.ObjectState != ObjectState.Deleted))
                entity.ObjectState = ObjectState.Deleted;

            ApplyStateChanges(entities);
        }

        /// <summary>
        /// The Func filter loads the whole set and filters in memory; each match is flagged and
        /// deleted through ApplyStateChanges.
        /// </summary>
        public void Delete(Func<T, bool> filter)
        {
            List<T> deletables = new List<T>();

            foreach (var entity in DataContext.Set<T>().Where(filter))
            {
                entity.ObjectState = ObjectState.Deleted;
                deletables.Add(entity);
            }

            ApplyStateChanges(deletables.ToArray());
        }

        private void ApplyStateChanges(params T[] items)
        {
            ApplyStateChanges<T>(items);
        }

        private void ApplyStateChanges<T>(params T[] items)
            where T : EntityBase
        {
            // Every entity is validated, all properties included, before any is touched, and the
            // errors of all entities collect in one list.
            List<ValidationResult> results = new List<ValidationResult>();
            bool isValid = true;

            foreach (var item in items)
            {
                if (Validator.TryValidateObject(item, new ValidationContext(item, null, null), results, true) == false)
                    isValid = false;
            }

            if (isValid == false)
            {
                // Messages are joined with commas: two errors A and B give "A, B" in the exception
                // text.
                string message = results.Select(result => result.ErrorMessage).Aggregate((a, b) => a + ", " + b);
                throw new ValidationException(String.Format("Can not apply current changes, validation has failed for one or more entities: {0}"
                    , message
                    ));
            }

            try
            {
                Debug.WriteLine("Started ApplyStateChanges");
                var set = DataContext.Set<T>();
                // The filter is checked lazily per item, so an item already reset to Unchanged by
                // an earlier sweep is skipped.
                foreach (var item in items.Where(x => x.ObjectState != ObjectState.Unchanged))
                {
                    Debug.WriteLine(String.Format("Item: {0}|{1}", item.ObjectState, item.GetType()));
                    ProcessEntityState(set, item);

                    // After each item, the sweep copies every tracked entity's flag into its entry
                    // state through ConvertState and resets the flag, which covers related
                    // entities brought into tracking with the item.
                    foreach (var entry in DataContext.ChangeTracker.Entries<EntityBase>().Where(c => c.Entity.ObjectState != ObjectState.Unchanged))
                    {
                        Debug.WriteLine(String.Format("Entry: {0}|{1}", entry.Entity.ObjectState, entry.Entity.GetType()));
                        var dbEntity = DataContext.Entry<EntityBase>(entry.Entity);
                        dbEntity.State = HelperFunctions.ConvertState(entry.Entity.ObjectState);
                        entry.Entity.ObjectState = ObjectState.Unchanged;
                    }
                }
                Debug.WriteLine("Finished ApplyStateChanges");
            }
            catch (Exception e)
            {
                // Validation failures are thrown before this try, so only tracking errors pass
                // through the trace.
                HandleException(e, true);
            }
        }

        /// <summary>
        /// Acts only on entities the context does not track yet; tracked ones get their state from
        /// the sweep.
        /// </summary>
        private void ProcessEntityState<T>(DbSet<T> dbSet, T item)
            where T : EntityBase
        {
            DbEntityEntry<T> entry = DataContext.Entry<T>(item);

            if (entry.State == EntityState.Detached)
            {
                if (item.ObjectState == ObjectState.Added)
                    dbSet.Add(item);
                else
                    if (item.ObjectState == ObjectState.Modified)
                    {
                        if (!ExistsLocal(item))
                            dbSet.Attach(item);
                    }
                    else
                        if (item.ObjectState == ObjectState.Deleted)
                        {
                            // Removes the instance found by key, not the one passed in, so a
                            // detached copy can delete the stored row; nothing happens when no row
                            // has the key.
                            T existing = Exists(item);

                            if (existing != null)
                                dbSet.Remove(existing);
                        }
            }
        }

        #endregion
    }
}
