/*
 * Same CRUD and query shape as IDataRepository<T>, but for Guid-keyed entities, so Delete and
 * single Get take a Guid. Because it extends the non-generic IDataRepository,
 * IDataRepositoryFactory can also return it.
 */
using Sytaro.Core.Common;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Core.Contracts
{
    public interface IDataRepositoryGuid<T> : IDataRepository where T : class, IIdentifiableGuidEntity, new()
    {
        T Add(T entity);
        void Delete(T entity);
        void Delete(Guid id);
        T Update(T entity);
        IEnumerable<T> Get();
        IQueryable<T> GetAsQueryable(DbContext entityContext);
        Task<IEnumerable<T>> GetAsync();
        T Get(Guid id);
    }
}
