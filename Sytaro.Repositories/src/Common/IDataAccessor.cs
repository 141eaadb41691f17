/*
 * Contract for a generic data accessor over EntityBase types: filtered reads with eager-loaded
 * navigation properties, insert-or-update, changing the state of related children, deletes, and a
 * SaveChanges call that commits the work.
 */
namespace Sytaro.Repositories.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
    using Sytaro.Core.Common;

    public interface IDataAccessor<T> where T : EntityBase
    {
        IQueryable<T> Select();

        IList<T> GetEntities(Func<T, bool> filter, params Expression<Func<T, object>>[] navigationProperties);

        T GetEntity(Func<T, bool> filter, params Expression<Func<T, object>>[] navigationProperties);

        void InsertOrUpdate(params T[] entities);

        void InsertOrUpdate<T2>(params T2[] entities) where T2 : EntityBase;

        /// <summary>
        /// The two overloads pick the parent's child collection either by a lambda or by its
        /// property name, and apply the given state to each child.
        /// </summary>
        void ModifyRelatedEntities<T2>(T parent, Expression<Func<T, object>> collection, EntityState state, params T2[] children) where T2 : EntityBase;

        void ModifyRelatedEntities<T2>(T parent, string collectionName, EntityState state, params T2[] children) where T2 : EntityBase;

        void Delete(params T[] entities);

        void Delete<T2>(params T2[] entities) where T2 : EntityBase;

        void Delete(Func<T, bool> filter);

        void SaveChanges();
    }
}
