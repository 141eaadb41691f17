/*
 * Lets callers get the removable event manager that a repository notifies about its changes.
 */
namespace Sytaro.Repositories.Interfaces
{
    using Sytaro.Core.Events;

    public interface IRemovableDataEventable
    {
        IRemovableDataEventManager GetRemovableDataEventManager();
    }
}
