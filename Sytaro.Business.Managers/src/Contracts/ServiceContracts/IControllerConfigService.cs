using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Data;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    /// <summary>
    /// Server side only: controller set-up for the mobile programming devices (pending and
    /// beaconing controllers, identify, allow response, bind, reassign).
    /// </summary>
    [ServiceContract]
    public interface IControllerConfigService
    {
        [OperationContract]
        IEnumerable<BeaconInfo> GetPendingBeaconInfos();

        [OperationContract]
        IEnumerable<Controller> GetPendingControllers();

        /// <summary>
        /// The controllers as a query over a context that lives until the result is disposed.
        /// </summary>
        DisposableQueryable<Controller> GetControllersDisposableQueryable();

        [OperationContract]
        Models.AcsMpd.ControllerState GetControllerState(Guid controllerGuid);

        [OperationContract]
        bool IdentifyController(string address);

        [OperationContract]
        bool AllowControllerResponse(string address);

        [OperationContract]
        bool BindController(Guid controllerGuid, string name);

        [OperationContract]
        bool ReassignController(Guid newControllerGuid, Guid existingControllerGuid);
    }
}
