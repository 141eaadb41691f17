/*
 * Repository for removable entities that also offers SilentUpdate, matching IDataEventRepository.
 */
using Sytaro.Core.Common;

namespace Sytaro.Core.Contracts
{
    public interface IRemovableDataEventRepository<T> : IRemovableDataRepository<T>, IRemovableDataRepository where T : class, IIdentifiableEntity, IRemovableEntity, new()
    {
        T SilentUpdate(T entity);
    }
}
