/*
 * Generic CRUD repository for int-keyed entities that have a parameterless constructor. It adds,
 * updates and deletes by entity or id, and fetches all entities, one entity, all asynchronously,
 * or a query over a given DbContext.
 */
using Sytaro.Core.Common;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Core.Contracts
{
    public interface IDataRepository<T> : IDataRepository where T : class, IIdentifiableEntity, new()
    {
        T Add(T entity);
        void Delete(T entity);
        void Delete(int id);
        T Update(T entity);
        IEnumerable<T> Get();
        IQueryable<T> GetAsQueryable(DbContext entityContext);
        Task<IEnumerable<T>> GetAsync();
        T Get(int id);
    }
}
