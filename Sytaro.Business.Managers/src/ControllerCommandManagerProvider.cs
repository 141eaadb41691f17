/*
 * Hands out the controller command manager. The constructor fills the imports from the shared
 * container when one exists. GetManager casts the imported standard manager to
 * ControllerCommandManagerBase, initializes it and returns it.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Managers.Test;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using System.ComponentModel.Composition;

namespace Sytaro.Business.Managers
{
    [Export(typeof(IControllerCommandManagerProvider))]
    public class ControllerCommandManagerProvider : IControllerCommandManagerProvider, Communication.Logging.ILoggable
    {
        [Import] ITestControllerConfiguration TestControllerConfiguration;
        [Import] IControllerCommandQueueManager _controllerCommandQueueManager;
        [Import] IStandardControllerCommandManager _standardControllerCommandManager;

        private ControllerCommandManagerBase SelectedManager = null;

        public ControllerCommandManagerProvider()
        {
            if (ObjectBase.Container != null)
                ObjectBase.Container.SatisfyImportsOnce(this);
        }

        public ControllerCommandManagerBase GetManager()
        {
            // The cast throws InvalidCastException if the imported implementation does not derive
            // from ControllerCommandManagerBase. Initialize runs again on every GetManager call.
            SelectedManager = (ControllerCommandManagerBase)_standardControllerCommandManager;
            SelectedManager.Initialize();

            return SelectedManager;
        }

    }
}
