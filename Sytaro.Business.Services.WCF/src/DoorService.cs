using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Claims;
using System.Security.Permissions;
using System.ServiceModel;
using Models.AcsMpd;
using Sytaro.Business.Contracts;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core;
using Sytaro.Core.Context;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Security;
namespace Sytaro.Business.Services.WCF
{
    [Export(typeof(IDoorService))]
#if DEBUG
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = true)]
#else
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
#endif
    public class DoorService : WCFServiceBase, IDoorService
    {
        private DoorManager _doorManager;

        public DoorService()
        {
            _doorManager = new DoorManager();
        }

        public ISourceContext GetSourceContext()
        {
            var identity = System.Security.Claims.ClaimsPrincipal.Current?.Identity;

            int userId = 0;

            if(identity != null)
            {
                userId = identity.PreferredUserId();
            }

            string userName = identity != null ? identity.PreferredUserName() : "Unknown";

            return new SourceContext
            {
                // add new properties here to include in the transaction context

                Id = userId,
                Name = userName,
                ContextType = ContextType.SystemOperator
            };
        }

        // ADMIN
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public Door GetDoor(int doorId)
        {

            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.GetDoor(doorId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public Door GetDoorWithDoorGroups(int doorId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.GetDoorWithDoorGroups(doorId);
            });

        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<Door> GetAllDoors()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.GetAllDoors();
            });


        }

        public IEnumerable<Door> GetAllDoorsWithKeys()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.GetAllDoorsWithKeys();
            });
        }

        public Door GetDoorWithKeys(int doorId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.GetDoorWithKeys(doorId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId)
        {

            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.GetAssignedDoorGroups(doorId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "update")]
        public void AssignDoorGroup(int doorId, int doorGroupId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                _doorManager.AssignDoorGroup(doorId, doorGroupId);
            });
        }
        
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<SimpleDoor> GetAllSimpleDoors()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.GetAllSimpleDoors();
            });
        }

        [OperationBehavior(TransactionScopeRequired = true)]
        public Door UpdateDoor(Door door)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _doorManager.UpdateDoor(door);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public Door ResetDoor(int doorId, bool resetForNewHardware)
        {
            return _doorManager.ResetDoor(doorId, resetForNewHardware);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public Door ClientDoorReset(int doorId, bool resetForNewHardware)
        {
            return _doorManager.ClientDoorReset(doorId, resetForNewHardware);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public Door RemoteDoorReset(int doorId)
        {
            return _doorManager.RemoteDoorReset(doorId);
        }       

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public void RollBundleKey(int doorId)
        {
            _doorManager.RollBundleKey(doorId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public void RollBLEKey(int doorId)
        {
            _doorManager.RollBLEKey(doorId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "delete")]
        public void RemoveDoor(int doorId, bool fullDelete)
        {
            _doorManager.RemoveDoor(doorId, fullDelete);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "delete")]
        public void RemoveDoors(IEnumerable<int> doorIds)
        {
            _doorManager.RemoveDoors(doorIds);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsAsKeyValue()
        {
            return _doorManager.GetDoorsAsKeyValue();
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(int doorGroupId)
        {
            return _doorManager.GetDoorsByDoorGroupAsKeyValue(doorGroupId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(Sytaro.Core.Enums.DoorType doorType)
        {
            return _doorManager.GetDoorsByDoorTypeAsKeyValue(doorType);
        }

        public bool TestFilter(AdvancedFilter<DoorSearchableProperties, UsingRule, string> filter)
        {
            return _doorManager.TestFilter(filter);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<SimpleDoor> GetSimpleDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup)
        {
            return _doorManager.GetSimpleDoorsUsingFilters(filterGroup);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<Door> GetDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup)
        {
            return _doorManager.GetDoorsUsingFilters(filterGroup);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<Door> GetDoorsUsingFilters(IEnumerable<AdvancedFilter<DoorSearchableProperties, UsingRule, string>> filters, LogicalOperatorType logicalOperator)
        {
            return _doorManager.GetDoorsUsingFilters(filters, logicalOperator);
        }

        public DoorExtendedProperties GetDoorExtendedProperties(int doorId)
        {
            return _doorManager.GetDoorExtendedProperties(doorId);
        }

        public DoorExtendedProperties GetDoorExtendedProperties(string bleAddress)
        {
            return _doorManager.GetDoorExtendedProperties(bleAddress);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public DoorBundleVersionInfo GetDoorBundleVersionInfo(int doorId)
        {
            return _doorManager.GetDoorBundleVersionInfo(doorId);
        }


        [OperationBehavior(TransactionScopeRequired = true)]
        public DoorExtendedProperties UpdateDoorExtendedProperties(DoorExtendedProperties doorExtendedProperties)
        {
            return _doorManager.UpdateDoorExtendedProperties(doorExtendedProperties);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "unlock")]
        public bool UnlockOnlineDoor(int doorId)
        {
            return _doorManager.UnlockOnlineDoor(GetSourceContext(), doorId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "toggle")]
        public bool ToggleOnlineDoor(int doorId)
        {
            return _doorManager.ToggleOnlineDoor(GetSourceContext(), doorId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "lockdown")]
        public bool LockdownOnlineDoor(int doorId)
        {
            return _doorManager.LockdownOnlineDoor(GetSourceContext(), doorId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "cancellockdown")]
        public bool CancelLockdownOnlineDoor(int doorId)
        {
            return _doorManager.CancelLockdownOnlineDoor(GetSourceContext(), doorId);
        }
        
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<int> GetConnectedOnlineDoorIds() => GetAllOnlineDoorIds();

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<int> GetAllOnlineDoorIds()
        {
            return _doorManager.GetAllOnlineDoorIds();
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<int> GetConnectableOnlineDoorIds()
        {
            return _doorManager.GetConnectableOnlineDoorIds();
        }

        /// <summary>
        /// The controllers that have no online door yet.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<int> GetAvailableControllersForOnlineDoor()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var assignedControllerIds = _doorManager.GetControllerOnlineDoors().Select(x => x.ControllerId.Value).ToList();
                return new ControllerManager().GetAllControllers().Select(x => x.ControllerId).Except(assignedControllerIds).ToList();
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<ControllerBleScanInfo> GetNearbyControllersByBleAddress(string bleAddress)
        {
            return _doorManager.GetNearbyControllersByBleAddress(bleAddress);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<OfflineDoorRssiInfo> GetOfflineDoorRssiForController(int controllerId)
        {
            return _doorManager.GetOfflineDoorRssiForController(controllerId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public bool RequestLockInfoUpdate(int doorId)
        {
            return _doorManager.RequestLockInfoUpdate(GetSourceContext(), doorId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "unlock")]
        public bool SendUnlockDoorMessage(int doorId, Guid messageUuid)
        {
            return _doorManager.SendUnlockDoorMessage(GetSourceContext(), doorId, messageUuid);
        }

        public bool SendToggleDoorMessage(int doorId, Guid messageUuid)
        {
            return _doorManager.SendToggleDoorMessage(GetSourceContext(), doorId, messageUuid);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "lockdown")]
        public bool SendLockdownDoorMessage(int doorId, Guid messageUuid)
        {
            return _doorManager.SendLockdownDoorMessage(GetSourceContext(), doorId, messageUuid);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "cancellockdown")]
        public bool SendCancelLockdownDoorMessage(int doorId, Guid messageUuid)
        {
            return _doorManager.SendCancelLockdownDoorMessage(GetSourceContext(), doorId, messageUuid);
        }

        public bool SendRequestLockInfoUpdateMessage(int doorId, Guid messageUuid)
        {
            return _doorManager.SendRequestLockInfoUpdateMessage(GetSourceContext(), doorId, messageUuid);
        }

        public bool SendRemoteUpdateDoorMessage(int doorId, Guid messageUuid)
        {
            return _doorManager.SendRemoteUpdateDoorMessage(GetSourceContext(), doorId, messageUuid);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public bool SendRemotePullLogsMessage(int doorId, Guid messageUuid, bool includeClearLogs)
        {
            return _doorManager.SendRemotePullLogsMessage(GetSourceContext(), doorId, messageUuid, includeClearLogs);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "resetreadercomms")]
        public bool SendResetReaderComms(int doorId, List<int> readerIds)
        {
            return _doorManager.SendResetReaderComms(doorId, readerIds);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public bool SendRemoteUpdateFirmwareMessage(int doorId, Guid messageUuid, int firmwareId)
        {
            return _doorManager.SendRemoteUpdateFirmwareMessage(GetSourceContext(), doorId, messageUuid, firmwareId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<Door> GetDoorsAssignedToTimeSchedule(int timescheduleId)
        {
            return _doorManager.GetDoorsAssignedToTimeSchedule(timescheduleId);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<Door> GetDoorsAssignedToCalendar(int calendarId)
        {
            return _doorManager.GetDoorsAssignedToCalendar(calendarId);
        }

        public string Ping()
        {
            return "door service online";
        }

        public void UpdateBluetoothAddresses(int doorId, IList<string> bluetoothAddresses)
        {
            _doorManager.UpdateBluetoothAddresses(doorId, bluetoothAddresses);
        }

        public void UpdateLockStatus(LockStatus lockStatus)
        {
            _doorManager.UpdateLockStatus(lockStatus);
        }


        public ImportResults<ImportDoorDTO> ImportDoor(ImportDoorDTO door)
        {
            return _doorManager.ImportDoor(door);
            
        }

        public IEnumerable<ExportDoorDTO> GetDoorsForExport()
        {
            return _doorManager.GetDoorsForExport();
        }

        public IEnumerable<DoorTemplate> GetAvailableDoorTemplates()
        {
            return _doorManager.GetAvailableDoorTemplates();
        }

        public Door ApplyTemplateToDoor(int doorId, string doorTemplateId)
        {
            return _doorManager.ApplyTemplateToDoor(doorId, doorTemplateId);
        }
    }
}
