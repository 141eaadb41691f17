/*
 * Implemented by types that hand out an IRemovableDataEventManager.
 */
using Sytaro.Core.Events;

namespace Sytaro.Core.Data
{
    public interface IRemovableDataEventable
    {
        IRemovableDataEventManager GetRemovableDataEventManager();
    }
}
