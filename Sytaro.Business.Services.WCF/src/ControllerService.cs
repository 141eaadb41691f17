using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Security;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Core.Common;
using System.ComponentModel.Composition;

namespace Sytaro.Business.Services.WCF
{
    [Export(typeof(IControllerService))]
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.PerCall,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false,
#if DEBUG
        IncludeExceptionDetailInFaults = true
#else
        IncludeExceptionDetailInFaults = false
#endif
        )]
    [Export(typeof(ControllerService))]

    public class ControllerService : IControllerService
    {
        #region Properties

        ControllerManager _controllerManager = new ControllerManager();

        #endregion

        #region CTORS
        public ControllerService()
        {

        }
        #endregion
        #region CONTROLLERSERVICE
        public void AddOnlineDoorsToController(IEnumerable<int> doorIds, int controllerId)
        {
            _controllerManager.AddOnlineDoorsToController(doorIds, controllerId);
        }

        public void AssignDoorsToController(IEnumerable<int> doorIds, int controllerId, DoorType doorType)
        {
            _controllerManager.AssignDoorsToController(doorIds, controllerId, doorType);
        }

        public void DeleteController(int controllerId)
        {
            _controllerManager.DeleteController(controllerId);
        }

        public void DeleteControllers(IEnumerable<int> controllerIds)
        {
            _controllerManager.DeleteControllers(controllerIds);
        }

        public IEnumerable<Controller> GetAllControllers()
        {
            return _controllerManager.GetAllControllers();
        }

        public IEnumerable<Door> GetAssignedDoors(int controllerId, DoorType doorType)
        {
            return _controllerManager.GetAssignedDoors(controllerId, doorType);
        }

        public IEnumerable<Door> GetAssignedOnlineDoors(int controllerId)
        {
            return _controllerManager.GetAssignedOnlineDoors(controllerId);
        }

        public IEnumerable<Door> GetAssignedOfflineDoors(int controllerId)
        {
            return _controllerManager.GetAssignedOfflineDoors(controllerId);
        }

        public void ClearAllDoorsFromController(int controllerId)
        {
            _controllerManager.ClearAllDoorsFromController(controllerId);
        }

        public bool GenerateNewPassword(Guid controllerGuid)
        {
            return _controllerManager.GenerateNewPassword(controllerGuid);
        }

        public IEnumerable<Guid> GetConnectedControllerGuids()
        {
            return _controllerManager.GetConnectedControllerGuids();
        }

        public Controller GetController(int controllerId)
        {
            return _controllerManager.GetController(controllerId);
        }

        public Controller GetControllerByControllerGuid(Guid controllerGuid)
        {
            return _controllerManager.GetControllerByControllerGuid(controllerGuid);
        }

        public ControllerConnectionInfo GetControllerConnectionInfo(int controllerId)
        {
            return _controllerManager.GetControllerConnectionInfo(controllerId);
        }

        public string GetControllerPassword(Guid controllerGuid)
        {
            return _controllerManager.GetControllerPassword(controllerGuid);
        }

        public string GetControllerPasswordForHandshake(Guid controllerId)
        {
            return _controllerManager.GetControllerPasswordForHandshake(controllerId);
        }

        public IEnumerable<ControllerLogFile> GetLogFiles(int controllerId)
        {
            return _controllerManager.GetLogFiles(controllerId);
        }

        public IEnumerable<Controller> GetPendingControllers()
        {
            return _controllerManager.GetPendingControllers();
        }

        public bool IsControllerConnected(Guid controllerGuid)
        {
            return _controllerManager.IsControllerConnected(controllerGuid);
        }

        public bool ReassignController(Guid newControllerGuid, Guid existingControllerGuid)
        {
            return _controllerManager.ReassignController(newControllerGuid, existingControllerGuid);
        }

        public void RemoveOnlineDoorFromController(int doorId, int controllerId)
        {
            _controllerManager.RemoveOnlineDoorFromController(doorId, controllerId);
        }
        public bool TriggerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming)
        {
            return _controllerManager.TriggerAuxOutput(controllerGuid, outputNumber, actionAuxOutputTiming);
        }

        public bool RestartController(Guid controllerGuid, bool osRestart)
        {
            return _controllerManager.RestartController(controllerGuid, osRestart);
        }

        public bool RefreshBleScanList(Guid controllerGuid)
        {
            return _controllerManager.RefreshBleScanList(controllerGuid);
        }


        [OperationBehavior(TransactionScopeRequired = true)]
        public Controller UpdateController(Controller o)
        {
            return _controllerManager.UpdateController(o);
        }

        [OperationBehavior(TransactionScopeRequired = true)]
        public bool UpdateFirmware(Guid controllerGuid, int controllerFirmwareId)
        {
            return _controllerManager.UpdateFirmware(controllerGuid, controllerFirmwareId);
        }

        #endregion
    }
}
