using Sytaro.Core.Contracts;

namespace Sytaro.Core.Events
{
    public interface IDataEventManagerController
    {
        IDataEventManager GetDataEventManager<T>() where T : class, IIdentifiableEntity;

        IRemovableDataEventManager GetRemovableDataEventManager<T>() where T : class, IIdentifiableEntity;
    }
}
