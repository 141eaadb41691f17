using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Server.Beacon;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Server.Managers.ControllerConfig
{
    /// <summary>
    /// Controller set-up from a mobile programming device: the controllers that beacon or wait in the
    /// pending list, identifying a beaconing controller and letting the server answer its beacon,
    /// binding a pending controller (trusted, under a name) and moving a controller's record to a
    /// replacement controller.
    /// </summary>
    public class ControllerConfigService : IControllerConfigService, ILoggable
    {
        private readonly IBeaconCommunicationManager _beaconCommunicationManager;
        private readonly IDataRepositoryFactory _dataRepositoryFactory;

        public ControllerConfigService(IBeaconCommunicationManager beaconCommunicationManager, IDataRepositoryFactory dataRepositoryFactory)
        {
            _beaconCommunicationManager = beaconCommunicationManager;
            _dataRepositoryFactory = dataRepositoryFactory;
        }

        private ControllerCommandManagerBase ControllerCommandManager => ObjectBase.Container.GetExportedValue<IControllerCommandManagerProvider>().GetManager();

        public IEnumerable<BeaconInfo> GetPendingBeaconInfos()
        {
            return _beaconCommunicationManager.GetPendingBeaconInfos();
        }

        public IEnumerable<Controller> GetPendingControllers()
        {
            return ControllerCommandManager.GetPendingControllerList().ToList();
        }

        public DisposableQueryable<Controller> GetControllersDisposableQueryable()
        {
            var context = new CommonModelContext();
            return new DisposableQueryable<Controller>(context, _dataRepositoryFactory.GetRepository<IControllerRepository>().GetAsQueryable(context));
        }

        public Models.AcsMpd.ControllerState GetControllerState(Guid controllerGuid)
        {
            var manager = ControllerCommandManager;
            if (manager.IsControllerConnected(controllerGuid))
                return Models.AcsMpd.ControllerState.CsConnected;
            if (manager.GetPendingControllerList().Any(x => x.ControllerGuid == controllerGuid))
                return Models.AcsMpd.ControllerState.CsPending;
            if (_dataRepositoryFactory.GetRepository<IControllerRepository>().GetByControllerGuid(controllerGuid) != null)
                return Models.AcsMpd.ControllerState.CsDisconnected;
            return Models.AcsMpd.ControllerState.CsUnknown;
        }

        /// <summary>
        /// The beaconing controller at the address blinks its LEDs when it next beacons.
        /// </summary>
        public bool IdentifyController(string address)
        {
            if (!_beaconCommunicationManager.GetPendingBeaconInfos().Any(x => x.Address == address))
                return false;
            _beaconCommunicationManager.AllowSendIdentifyForAddress(address);
            return true;
        }

        /// <summary>
        /// The server answers the next beacon of the controller at the address, so it connects.
        /// </summary>
        public bool AllowControllerResponse(string address)
        {
            if (!_beaconCommunicationManager.GetPendingBeaconInfos().Any(x => x.Address == address))
                return false;
            _beaconCommunicationManager.AllowResponseForAddress(address);
            return true;
        }

        public bool BindController(Guid controllerGuid, string name)
        {
            var pendingController = GetPendingControllers().FirstOrDefault(x => x.ControllerGuid == controllerGuid);
            if (pendingController == null)
                return false;
            pendingController.Name = name;
            pendingController.IsTrusted = true;
            ObjectBase.Container.GetExportedValue<IControllerService>().UpdateController(pendingController);
            this.Log($"Controller {controllerGuid} bound as {name}");
            return true;
        }

        public bool ReassignController(Guid newControllerGuid, Guid existingControllerGuid)
        {
            return ObjectBase.Container.GetExportedValue<IControllerService>().ReassignController(newControllerGuid, existingControllerGuid);
        }
    }
}
