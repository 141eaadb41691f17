using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IDoorService
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        Door GetDoor(int doorId);

        [OperationContract]
        Door GetDoorWithDoorGroups(int doorId);

        [OperationContract]
        Door GetDoorWithKeys(int doorId);

        [OperationContract]
        IEnumerable<Door> GetAllDoors();

        [OperationContract]
        IEnumerable<Door> GetAllDoorsWithKeys();

        [OperationContract]
        IEnumerable<SimpleDoor> GetAllSimpleDoors();

        [OperationContract]
        IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId);

        [OperationContract]
        void AssignDoorGroup(int doorId, int doorGroup);

        [OperationContract]
        Door UpdateDoor(Door door);

        [OperationContract]
        Door ResetDoor(int doorId, bool resetForNewHardware);

        [OperationContract]
        Door ClientDoorReset(int doorId, bool resetForNewHardware);

        [OperationContract]
        Door RemoteDoorReset(int doorId);

        [OperationContract]
        void RollBundleKey(int doorId);

        [OperationContract]
        void RollBLEKey(int doorId);

        [OperationContract]
        void RemoveDoor(int doorId, bool fullDelete);

        [OperationContract]
        void RemoveDoors(IEnumerable<int> doorIds);

        [OperationContract]
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsAsKeyValue();

        [OperationContract]
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(int doorGroupId);

        [OperationContract]
        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(DoorType doorType);

        [OperationContract]
        bool TestFilter(AdvancedFilter<DoorSearchableProperties, UsingRule, string> filter);

        [OperationContract]
        IEnumerable<SimpleDoor> GetSimpleDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<Door> GetDoorsUsingFilters(IEnumerable<AdvancedFilter<DoorSearchableProperties, UsingRule, string>> filters, LogicalOperatorType logicalOperator);

        [OperationContract(Name = "GetDoorsUsingFilterGroup")]
        IEnumerable<Door> GetDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        DoorExtendedProperties GetDoorExtendedProperties(int doorId);

        [OperationContract(Name = "GetDoorExtendedPropertiesByBleAddress")]
        DoorExtendedProperties GetDoorExtendedProperties(string bleAddress);

        [OperationContract]
        DoorBundleVersionInfo GetDoorBundleVersionInfo(int doorId);

        [OperationContract]
        DoorExtendedProperties UpdateDoorExtendedProperties(DoorExtendedProperties doorExtendedProperties);

        [OperationContract]
        bool UnlockOnlineDoor(int doorId);

        [OperationContract]
        bool ToggleOnlineDoor(int doorId);

        [OperationContract]
        bool LockdownOnlineDoor(int doorId);

        [OperationContract]
        bool CancelLockdownOnlineDoor(int doorId);

        [OperationContract]
        IEnumerable<int> GetConnectedOnlineDoorIds();

        [OperationContract]
        IEnumerable<int> GetAllOnlineDoorIds();

        [OperationContract]
        IEnumerable<int> GetConnectableOnlineDoorIds();

        [OperationContract]
        IEnumerable<int> GetAvailableControllersForOnlineDoor();

        [OperationContract]
        IEnumerable<ControllerBleScanInfo> GetNearbyControllersByBleAddress(string bleAddress);

        [OperationContract]
        IEnumerable<OfflineDoorRssiInfo> GetOfflineDoorRssiForController(int controllerId);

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
        bool SendRemoteUpdateDoorMessage(int doorId, Guid messageUuid);

        [OperationContract]
        bool SendRemotePullLogsMessage(int doorId, Guid messageUuid, bool includeClearLogs);

        [OperationContract]
        bool SendResetReaderComms(int doorId, List<int> readerIds);

        [OperationContract]
        bool SendRemoteUpdateFirmwareMessage(int doorId, Guid messageUuid, int firmwareId);

        [OperationContract]
        IEnumerable<Door> GetDoorsAssignedToTimeSchedule(int timescheduleId);

        [OperationContract]
        IEnumerable<Door> GetDoorsAssignedToCalendar(int calendarId);

        [OperationContract]
        void UpdateBluetoothAddresses(int doorId, IList<string> bluetoothAddresses);

        [OperationContract]
        void UpdateLockStatus(Models.AcsMpd.LockStatus lockStatus);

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
