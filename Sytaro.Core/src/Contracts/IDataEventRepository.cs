/*
 * Integer-keyed repository that offers SilentUpdate alongside the regular Update.
 */
using Sytaro.Core.Common;

namespace Sytaro.Core.Contracts
{
    public interface IDataEventRepository<T> : IDataRepository<T>, IDataRepository where T : class, IIdentifiableEntity, new()
    {
        T SilentUpdate(T entity);
    }
}
