using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IDoorService : IServiceContract
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        bool TestFilter(AdvancedFilter<DoorSearchableProperties, UsingRule, string> filter);

        [OperationContract]
        IEnumerable<Door> GetDoorsUsingFilters(IEnumerable<AdvancedFilter<DoorSearchableProperties, UsingRule, string>> filters, LogicalOperatorType logicalOperator);

        [OperationContract]
        IEnumerable<SimpleDoor> GetSimpleDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<Door> GetAllDoors();

        [OperationContract]
        IEnumerable<SimpleDoor> GetAllSimpleDoors();

        [OperationContract]
        Door GetDoor(int doorId);

        [OperationContract]
        Door GetDoorWithDoorGroups(int doorId);

        [OperationContract]
        Door UpdateDoor(Door door);

        [OperationContract]
        Door ResetDoor(int doorId, bool resetForNewHardware);

        [OperationContract]
        void RollBundleKey(int doorId);

        [OperationContract]
        void RollBLEKey(int doorId);

        [OperationContract]
        void RemoveDoor(int doorId, bool fullDelete);

        [OperationContract]
        void RemoveDoors(IEnumerable<int> doorIds);

        [OperationContract]
        IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId);

        [OperationContract]
        void AssignDoorGroup(int doorId, int doorGroup);

        [OperationContract]
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsAsKeyValue();

        [OperationContract]
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(int doorGroupId);

        [OperationContract]
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(DoorType doorType);

        [OperationContract]
        bool UnlockOnlineDoor(int doorId);

        [OperationContract]
        bool ToggleOnlineDoor(int doorId);

        [OperationContract]
        bool LockdownOnlineDoor(int doorId);

        [OperationContract]
        bool CancelLockdownOnlineDoor(int doorId);

        [OperationContract]
        IEnumerable<int> GetAllOnlineDoorIds();

        [OperationContract]
        IEnumerable<int> GetConnectableOnlineDoorIds();

        [OperationContract]
        DoorExtendedProperties GetDoorExtendedProperties(int doorId);

        [OperationContract]
        IEnumerable<ControllerBleScanInfo> GetNearbyControllersByBleAddress(string bleAddress);

        [OperationContract]
        IEnumerable<OfflineDoorRssiInfo> GetOfflineDoorRssiForController(int controllerId);

        [OperationContract]
        IEnumerable<int> GetAvailableControllersForOnlineDoor();

        [OperationContract]
        DoorBundleVersionInfo GetDoorBundleVersionInfo(int doorId);

        [OperationContract]
        DoorExtendedProperties UpdateDoorExtendedProperties(DoorExtendedProperties doorExtendedProperties);

        [OperationContract]
        bool RequestLockInfoUpdate(int doorId);

        [OperationContract]
        bool SendUnlockDoorMessage(int doorId, Guid messageUuid);

        [OperationContract]
        bool SendToggleDoorMessage(int doorId, Guid messageUuid);

        [OperationContract]
        bool SendLockdownDoorMessage(int doorId, Guid messageUuid);

        [OperationContract]
        bool SendCancelLockdownDoorMessage(int doorId, Guid messageUuid);

        [OperationContract]
        bool SendRequestLockInfoUpdateMessage(int doorId, Guid messageUuid);

        [OperationContract]
        bool SendRemotePullLogsMessage(int doorId, Guid messageUuid, bool includeClearLogs);

        [OperationContract]
        bool SendResetReaderComms(int doorId, List<int> readerIds);

        [OperationContract]
        bool SendRemoteUpdateDoorMessage(int doorId, Guid messageUuid);

        [OperationContract]
        bool SendRemoteUpdateFirmwareMessage(int doorId, Guid messageUuid, int firmwareId);

        [OperationContract]
        ImportResults<ImportDoorDTO> ImportDoor(ImportDoorDTO door);

        [OperationContract]
        IEnumerable<ExportDoorDTO> GetDoorsForExport();

        [OperationContract]
        IEnumerable<DoorTemplate> GetAvailableDoorTemplates();

        [OperationContract]
        Door ApplyTemplateToDoor(int doorId, string doorTemplateId);
    }
}
