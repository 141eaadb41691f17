using Models.AcsController;
using Sytaro.Communication.Common.Server;

namespace Sytaro.Communication.Server
{
    /// <summary>
    /// Answers the controllers on the controller port (ControllerPort): each AcsControllerCommandPackage
    /// a controller sends (handshake, pings, state changes, audits ...) goes to the controller command
    /// manager, and its AcsControllerResponsePackage is the reply.
    /// </summary>
    public class ControllerSocketManager : CommandSocketManager<AcsControllerCommandPackage, AcsControllerResponsePackage>
    {
        public ControllerSocketManager(ControllerCommandManagerBase controllerCommandManager) : base(controllerCommandManager)
        {
        }
    }
}
