using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IControllerService
    {
        [OperationContract]
        IEnumerable<Controller> GetAllControllers();

        [OperationContract]
        IEnumerable<Controller> GetPendingControllers();

        [OperationContract]
        Controller GetController(int controllerId);

        [OperationContract]
        Controller GetControllerByControllerGuid(Guid controllerGuid);

        [OperationContract]
        Controller UpdateController(Controller controller);

        [OperationContract]
        ControllerConnectionInfo GetControllerConnectionInfo(int controllerId);

        [OperationContract]
        void DeleteController(int controllerId);

        [OperationContract]
        void DeleteControllers(IEnumerable<int> controllerIds);

        [OperationContract]
        IEnumerable<Door> GetAssignedOnlineDoors(int controllerId);

        [OperationContract]
        IEnumerable<Door> GetAssignedOfflineDoors(int controllerId);

        [OperationContract]
        IEnumerable<Door> GetAssignedDoors(int controllerId, DoorType doorType);

        [OperationContract]
        void AssignDoorsToController(IEnumerable<int> doorIds, int controllerId, DoorType doorType);

        [OperationContract]
        void AddOnlineDoorsToController(IEnumerable<int> doorIds, int controllerId);

        [OperationContract]
        void RemoveOnlineDoorFromController(int doorId, int controllerId);

        [OperationContract]
        void ClearAllDoorsFromController(int controllerId);

        [OperationContract]
        IEnumerable<Guid> GetConnectedControllerGuids();

        [OperationContract]
        bool IsControllerConnected(Guid controllerGuid);

        [OperationContract]
        bool UpdateFirmware(Guid controllerGuid, int controllerFirmwareId);

        [OperationContract]
        IEnumerable<ControllerLogFile> GetLogFiles(int controllerId);

        [OperationContract]
        string GetControllerPassword(Guid controllerGuid);

        [OperationContract]
        string GetControllerPasswordForHandshake(Guid controllerId);

        [OperationContract]
        bool GenerateNewPassword(Guid controllerGuid);

        [OperationContract]
        bool ReassignController(Guid newControllerGuid, Guid existingControllerGuid);

        [OperationContract]
        bool TriggerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming);

        [OperationContract]
        bool RestartController(Guid controllerGuid, bool osRestart);

        [OperationContract]
        bool RefreshBleScanList(Guid controllerGuid);
    }
}
