/*
 * Implemented by types that hand out an IDataEventManager.
 */
using Sytaro.Core.Contracts;
using Sytaro.Core.Events;

namespace Sytaro.Core.Data
{
    public interface IDataEventable
    {
        IDataEventManager GetDataEventManager();
    }
}
