/*
 * Client-side proxy for the door service contract, used wherever code expects IDoorService. Nearly
 * every method passes its arguments to the Channel supplied by OperatorUserClientBase and returns
 * the service's answer unchanged. Methods cover door lookup, filtered search, update and removal,
 * commands to online doors, import and export, and door templates. GetDoor is the only method that
 * catches and translates exceptions. In every other method, service faults and communication
 * errors reach the caller exactly as the channel raised them.
 */
#region Auto-generated References

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Exceptions;
using Sytaro.Core.ServiceModel;

#endregion

namespace Sytaro.Client.Proxies
{
    /// <summary>
    /// Declares no fields of its own, so any channel or session state lives in the base class.
    /// </summary>
    public class DoorClient : OperatorUserClientBase<IDoorService>, IDoorService
    {
        /// <summary>
        /// Passes the binding, endpoint address and security token provider to the base class as
        /// given, with no checks here.
        /// </summary>
        public DoorClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider) : base(
            binding, address, securityTokenProvider)
        {
        }

        public string Ping()
        {
            return Channel.Ping();
        }

        /// <summary>
        /// Sends the single filter to the service and returns its bool verdict. The filter is not
        /// evaluated on the client.
        /// </summary>
        public bool TestFilter(AdvancedFilter<DoorSearchableProperties, UsingRule, string> filter)
        {
            return Channel.TestFilter(filter);
        }

        /// <summary>
        /// Sends the filter list and the logical operator together in one call. How they are
        /// combined is left to the service, and the client applies no filtering of its own.
        /// </summary>
        public IEnumerable<Door> GetDoorsUsingFilters(IEnumerable<AdvancedFilter<DoorSearchableProperties, UsingRule, string>> filters, LogicalOperatorType logicalOperator)
        {
            return Channel.GetDoorsUsingFilters(filters, logicalOperator);
        }
        /// <summary>
        /// Returns the result of the service's filter-group query for filterGroup, with no extra
        /// filtering on the client.
        /// </summary>
        public IEnumerable<SimpleDoor> GetSimpleDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<SimpleDoor> allDoors = Channel.GetAllSimpleDoors();
            return Channel.GetSimpleDoorsUsingFilters(filterGroup);
        }

        public IEnumerable<Door> GetAllDoors()
        {
            return Channel.GetAllDoors();
        }

        public IEnumerable<SimpleDoor> GetAllSimpleDoors()
        {
            return Channel.GetAllSimpleDoors();
        }

        /// <summary>
        /// Fetches one door and gives the caller three distinct failure shapes: a typed not-found
        /// fault, a reworded service fault, or a plain FaultException for any other error.
        /// </summary>
        public Door GetDoor(int doorId)
        {
            try
            {
                return Channel.GetDoor(doorId);
            }
            catch (FaultException<NotFoundException> ex)
            {
                // This clause must stay ahead of the plain FaultException clause, because
                // FaultException<NotFoundException> derives from FaultException. If the order were
                // reversed, a missing door would be rewrapped and callers would lose the typed
                // detail.
                throw ex;
            }
            catch (FaultException fex)
            {
                // Other service faults keep their fault code but get a message that names the
                // door. For example, door 42 with the message "Timeout" becomes "Error retrieving
                // door 42: Timeout".
                throw new FaultException($"Error retrieving door {doorId}: {fex.Message}", fex.Code);
            }
            catch (Exception ex)
            {
                // A non-fault exception, such as a communication error that is not a
                // FaultException, comes out as an untyped FaultException that carries only the
                // message text.
                throw new FaultException($"Unexpected error retrieving door {doorId}: {ex.Message}");
            }
        }

        public Door GetDoorWithDoorGroups(int doorId)
        {
            return Channel.GetDoorWithDoorGroups(doorId);
        }

        /// <summary>
        /// The Door returned is the one sent back by the service, a separate deserialized object
        /// from the argument. Callers should use the returned object to see the server's values.
        /// </summary>
        public Door UpdateDoor(Door door)
        {
            return Channel.UpdateDoor(door);
        }

        /// <summary>
        /// resetForNewHardware is forwarded unchanged. Its meaning is decided by the service.
        /// </summary>
        public Door ResetDoor(int doorId, bool resetForNewHardware)
        {
            return Channel.ResetDoor(doorId, resetForNewHardware);
        }

        public void RollBundleKey(int doorId)
        {
            Channel.RollBundleKey(doorId);
        }

        public void RollBLEKey(int doorId)
        {
            Channel.RollBLEKey(doorId);
        }

        /// <summary>
        /// fullDelete is forwarded unchanged. RemoveDoors sends all ids in one call rather than one
        /// call per id.
        /// </summary>
        public void RemoveDoor(int doorId, bool fullDelete)
        {
            Channel.RemoveDoor(doorId, fullDelete);
        }

        public void RemoveDoors(IEnumerable<int> doorIds)
        {
            Channel.RemoveDoors(doorIds);
        }

        public IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId)
        {
            return Channel.GetAssignedDoorGroups(doorId);
        }

        public void AssignDoorGroup(int doorId, int doorGroup)
        {
            Channel.AssignDoorGroup(doorId, doorGroup);
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsAsKeyValue()
        {
            return Channel.GetDoorsAsKeyValue();
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(int doorGroupId)
        {
            return Channel.GetDoorsByDoorGroupAsKeyValue(doorGroupId);
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(DoorType doorType)
        {
            return Channel.GetDoorsByDoorTypeAsKeyValue(doorType);
        }

        #region Online Door Methods

        /// <summary>
        /// Online-door commands return the service's bool as is. A false result is not turned into
        /// an exception here.
        /// </summary>
        public bool UnlockOnlineDoor(int doorId)
        {
            return Channel.UnlockOnlineDoor(doorId);
        }

        public bool ToggleOnlineDoor(int doorId)
        {
            return Channel.ToggleOnlineDoor(doorId);
        }

        public bool LockdownOnlineDoor(int doorId)
        {
            return Channel.LockdownOnlineDoor(doorId);
        }

        public bool CancelLockdownOnlineDoor(int doorId)
        {
            return Channel.CancelLockdownOnlineDoor(doorId);
        }

        public IEnumerable<int> GetAllOnlineDoorIds()
        {
            return Channel.GetAllOnlineDoorIds();
        }

        public IEnumerable<int> GetConnectableOnlineDoorIds()
        {
            return Channel.GetConnectableOnlineDoorIds();
        }

        public DoorExtendedProperties GetDoorExtendedProperties(int doorId)
        {
            return Channel.GetDoorExtendedProperties(doorId);
        }

        public IEnumerable<ControllerBleScanInfo> GetNearbyControllersByBleAddress(string bleAddress)
        {
            return Channel.GetNearbyControllersByBleAddress(bleAddress);
        }

        public IEnumerable<OfflineDoorRssiInfo> GetOfflineDoorRssiForController(int controllerId)
        {
            return Channel.GetOfflineDoorRssiForController(controllerId);
        }

        public IEnumerable<int> GetAvailableControllersForOnlineDoor()
        {
            return Channel.GetAvailableControllersForOnlineDoor();
        }

        public DoorBundleVersionInfo GetDoorBundleVersionInfo(int doorId)
        {
            return Channel.GetDoorBundleVersionInfo(doorId);
        }

        public DoorExtendedProperties UpdateDoorExtendedProperties(DoorExtendedProperties doorExtendedProperties)
        {
            return Channel.UpdateDoorExtendedProperties(doorExtendedProperties);
        }

        public bool RequestLockInfoUpdate(int doorId)
        {
            return Channel.RequestLockInfoUpdate(doorId);
        }

        /// <summary>
        /// The Send...Message variants carry a messageUuid chosen by the caller. This class neither
        /// creates nor records these ids and passes them through unchanged.
        /// </summary>
        public bool SendUnlockDoorMessage(int doorId, Guid messageUuid)
        {
            return Channel.SendUnlockDoorMessage(doorId, messageUuid);
        }

        public bool SendToggleDoorMessage(int doorId, Guid messageUuid)
        {
            return Channel.SendToggleDoorMessage(doorId, messageUuid);
        }

        public bool SendLockdownDoorMessage(int doorId, Guid messageUuid)
        {
            return Channel.SendLockdownDoorMessage(doorId, messageUuid);
        }

        public bool SendCancelLockdownDoorMessage(int doorId, Guid messageUuid)
        {
            return Channel.SendCancelLockdownDoorMessage(doorId, messageUuid);
        }

        public bool SendRequestLockInfoUpdateMessage(int doorId, Guid messageUuid)
        {
            return Channel.SendRequestLockInfoUpdateMessage(doorId, messageUuid);
        }

        public bool SendRemotePullLogsMessage(int doorId, Guid messageUuid, bool includeClearLogs)
        {
            return Channel.SendRemotePullLogsMessage(doorId, messageUuid, includeClearLogs);
        }

        /// <summary>
        /// Unlike the other Send methods, this one takes a list of reader ids and no message id.
        /// </summary>
        public bool SendResetReaderComms(int doorId, List<int> readerIds)
        {
            return Channel.SendResetReaderComms(doorId, readerIds);
        }

        public bool SendRemoteUpdateDoorMessage(int doorId, Guid messageUuid)
        {
            return Channel.SendRemoteUpdateDoorMessage(doorId, messageUuid);
        }

        public bool SendRemoteUpdateFirmwareMessage(int doorId, Guid messageUuid, int firmwareId)
        {
            return Channel.SendRemoteUpdateFirmwareMessage(doorId, messageUuid, firmwareId);
        }

        #endregion

        #region Bulk Import/Export Methods

        /// <summary>
        /// Imports one ImportDoorDTO per call and returns the ImportResults wrapper built by the
        /// service.
        /// </summary>
        public ImportResults<ImportDoorDTO> ImportDoor(ImportDoorDTO door)
        {
            return Channel.ImportDoor(door);
        }

        public IEnumerable<ExportDoorDTO> GetDoorsForExport()
        {
            return Channel.GetDoorsForExport();
        }

        #endregion

        #region Door Template Methods

        public IEnumerable<DoorTemplate> GetAvailableDoorTemplates()
        {
            return Channel.GetAvailableDoorTemplates();
        }

        /// <summary>
        /// The template is identified by a string id, while the door is identified by an int. Both
        /// are forwarded unchanged, and the updated door comes back from the service.
        /// </summary>
        public Door ApplyTemplateToDoor(int doorId, string doorTemplateId)
        {
            return Channel.ApplyTemplateToDoor(doorId, doorTemplateId);
        }

        #endregion
    }
}
