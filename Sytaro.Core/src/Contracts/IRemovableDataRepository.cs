/*
 * Repository for int-keyed entities that carry a DeleteFlag. Besides add, update, get and Delete,
 * it has Remove by entity or id and RemoveMany, as a path separate from Delete.
 */
using Sytaro.Core.Common;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Core.Contracts
{
    public interface IRemovableDataRepository<T> : IRemovableDataRepository where T : class, IIdentifiableEntity, IRemovableEntity, new()
    {
        T Add(T entity);
        void Remove(T entity);
        void Remove(int id);
        /// <summary>
        /// Takes ids only; no overload accepts several entities at once.
        /// </summary>
        void RemoveMany(IEnumerable<int> ids);
        void Delete(T entity);
        void Delete(int id);
        T Update(T entity);
        IEnumerable<T> Get();
        IQueryable<T> GetAsQueryable(DbContext entityContext);
        Task<IEnumerable<T>> GetAsync();
        T Get(int id);
    }
}
