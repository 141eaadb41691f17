using Sytaro.Communication.Common.Server;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    /// <summary>
    /// Supplies the controller command manager that talks to the connected controllers.
    /// </summary>
    public interface IControllerCommandManagerProvider
    {
        ControllerCommandManagerBase GetManager();
    }
}
