/*
 * Handles the offline lock status reports that a controller sends for locks reached over BLE, and
 * keeps lock status, door state events and audit logs up to date from them.
 * HandleOfflineLockStatusCommand is the entry point: it decodes the message UUID, records the comm
 * status with the lock message tracker and dispatches on the status code. Only a ResponseReceived
 * status goes on to handleOfflineLockMessageResponse, which finds or creates the tracker item and
 * walks each message union. A union either carries a status byte or an encrypted payload, and a
 * decrypted payload is routed to audit or lock-info processing by the bundle type of the tracked
 * item. AuditBundleCounter and TotalBundles are instance state shared across commands:
 * BleConnected resets them and each audit bundle advances them. Failure statuses become remote
 * door audit events, and the file also assigns reader BLE addresses to a SoHo door and exposes the
 * advertisement data context cache.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Sytaro.Communication.Common.Managers;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;

using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Core.Contracts;
using Sytaro.Communication.Server.Cache;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Common;
using Sytaro.Business.Contracts.ServiceContracts;
using Models = Sytaro.Communication.Server.Models;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Contracts;
using Sytaro.Repositories;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Communication.Server.Managers
{
    public partial class ControllerCommandManager : ControllerCommandManagerBase, ILoggable
    {
        /// <summary>
        /// Processes the payload of a ResponseReceived report: it resolves the tracker item for the
        /// returned UUID and then handles each message union in order. Processing stops at the
        /// first union that is too short and at the first decryption or parsing failure. It returns
        /// SuccessReceived unless a union reports an error, but the caller in this file discards
        /// the returned value.
        /// </summary>
        private Models.AcsController.OfflineLockStatusResponse handleOfflineLockMessageResponse(Guid returnedLockMessageUuid, Guid controllerGuid, Models.AcsController.OfflineLockStatusCommand command)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"Response returned for lock command with MessageID : {returnedLockMessageUuid} - ControllerID : {controllerGuid}"));
            // Starts as SuccessReceived and stays that way when no tracker item can be found,
            // because that branch only logs.
            Models.AcsController.OfflineLockStatusResponse response = new Models.AcsController.OfflineLockStatusResponse();
            response.Response = new Models.AcsController.LockMessageResponse() { Response = Models.AcsController.LockMessageResponse.Types.Response.SuccessReceived };

            // Constant compared with the first byte of each union to select the status-only
            // branch.
            byte MESSAGE_TYPE_BLE_LOCK_COMMAND = 0x5C;
            MpdRequestResponseSerializer mpdRequestSerializer = new MpdRequestResponseSerializer();

            // Tracker items are matched only by UUID; FirstOrDefault gives null when none match,
            // and that triggers the address-based fallback below.
            LockMessageTrackerItem itemInCache = _lockMessageTrackingManager.Items.Where(x => x.LockMessageUUID == returnedLockMessageUuid).FirstOrDefault();
                        
            if (itemInCache == null)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"Lock command not found with Message ID: {returnedLockMessageUuid}. Attempting lookup..."));
                IDoorExtendedPropertiesRepository doorExtRepository = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
                // Trailing NUL characters are trimmed so the address can match the stored value;
                // only the trailing ones are removed here, unlike the lock-info and audit paths,
                // which remove every NUL.
                string bluetoothAddress = command.CommsStatus.BluetoothAddress.TrimEnd('\0');
                var shouldBeNull = doorExtRepository.GetDoorExtendedPropertiesForBLEAddress(bluetoothAddress);
                if (shouldBeNull != null)
                {
                    // When a door is registered for this address, a fresh pending tracker item is
                    // created under the returned UUID so the response can still be processed;
                    // otherwise itemInCache stays null and the error branch at the end runs.
                    itemInCache = CreateNewPendingMessageTrackerItem(shouldBeNull.DoorId, returnedLockMessageUuid, command.LockMessage.LockMessageType);
                }
            }

            if (itemInCache != null)
            {
                this.Log(new LogEntry(LoggingEventType.Debug, $"cache mu count = { command.LockMessage.MessageUnions.Count}"));
                // Every step below runs once per union, including the tracker update and timing
                // log at the bottom of the loop.
                for (int i = 0; i < command.LockMessage.MessageUnions.Count; i++)
                {
                    // The tracked bundle item at the same index describes what this union should
                    // contain. ElementAtOrDefault yields null when the tracker holds fewer items,
                    // and a decrypted payload is then routed nowhere.
                    var messageUnion = itemInCache.BundleItems.ElementAtOrDefault(i);
                    var doorKeyManager = new DoorKeyManager(DBKey, null);
                    // The door's BLE key is fetched on every pass, before the union is checked,
                    // but only the decryption branch uses it.
                    var keyToUse = GetBLEKey(doorKeyManager, itemInCache.DoorId);

                    // At least three bytes are needed because byte 0 selects the branch and byte 2
                    // is read as a status code. A union that fails this check aborts the whole
                    // response, and later unions are left unprocessed.
                    if (command.LockMessage.MessageUnions[i] == null || command.LockMessage.MessageUnions[i].Length < 3)
                    {
                        itemInCache.SetMessageStatus(LockMessageStatus.ControllerResponseError);
                        this.Log(new LogEntry(LoggingEventType.Error, $"Offline lock response message union {i} is too short"));
                        response.Response = new Models.AcsController.LockMessageResponse() { Response = Models.AcsController.LockMessageResponse.Types.Response.ErrorReceived };
                        return response;
                    }

                    // Unions whose first byte equals the constant carry only a status in byte 2;
                    // any other first byte is treated as an encrypted payload.
                    if (command.LockMessage.MessageUnions[i][0] == MESSAGE_TYPE_BLE_LOCK_COMMAND)
                    {
                        // A zero in byte 2 means success: for example, a union 5C 00 00 yields
                        // SuccessReceived and logs every union in hex.
                        if (command.LockMessage.MessageUnions[i][2] == 0)
                        {
                            this.Log(new LogEntry(LoggingEventType.Success, $"Successful offline lock status response"));
                            response.Response = new Models.AcsController.LockMessageResponse() { Response = Models.AcsController.LockMessageResponse.Types.Response.SuccessReceived };
                            this.Log(new LogEntry(LoggingEventType.Success, $"Lock Message Type {command.LockMessage.LockMessageType}"));
                            this.Log(new LogEntry(LoggingEventType.Information, $"Lock Message MessageUnions Count {command.LockMessage.MessageUnions.Count()}"));
                            foreach (Google.Protobuf.ByteString hi in command.LockMessage.MessageUnions)
                            {
                                this.Log(new LogEntry(LoggingEventType.Debug, $"Lock Message Union: {SerializationHelper.ByteArrayToHexString(hi.ToArray())}"));
                            }                            
                        }
                        else
                        {
                            // A nonzero status reports the door state as Unknown with Unknown
                            // battery and marks the response as an error. Unlike the short-union
                            // and exception cases, the loop then continues with the next union.
                            var state = new Models.AcsController.DoorStateChangeCommand();
                            state.State = Models.AcsController.DoorStateChangeCommand.Types.LockState.Unknown;
                            var eventArgs = getDoorStateEventArgs(controllerGuid, itemInCache.DoorId, state, DoorBatteryState.Unknown);
                            OnDoorStateEvent(eventArgs);

                            this.Log(new LogEntry(LoggingEventType.Error, $"Error in offline lock status response. Response code:{command.LockMessage.MessageUnions[i][2]}"));
                            response.Response = new Models.AcsController.LockMessageResponse() { Response = Models.AcsController.LockMessageResponse.Types.Response.ErrorReceived };
                        }
                    }
                    else
                    {
                        // Need to strip out message union type and status tokens from message
                        var bleEncryptedMessage = command.LockMessage.MessageUnions[i].Skip(2).ToArray();
                        // Two trailing bytes are dropped after the two leading ones were skipped,
                        // so a 10-byte union keeps bytes 2 through 7, six bytes in all. With 3 or
                        // 4 bytes the count is zero or negative, and Take returns an empty array.
                        bleEncryptedMessage = bleEncryptedMessage.Take(bleEncryptedMessage.Length - 2).ToArray();
                                                                        
                        string bleEncryptMessageHexAsString = SerializationHelper.ByteArrayToHexString(bleEncryptedMessage);
                        this.Log(new LogEntry(LoggingEventType.Debug, $"message hex:{bleEncryptMessageHexAsString}"));

                        try
                        {
                            // Decryption uses the door's BLE key. Any exception here or in the
                            // parsing below lands in the catch, which marks the item as
                            // ControllerResponseError and ends processing with ErrorReceived.
                            var bleDecryptedMessage = Cryptography.Decrypt(bleEncryptedMessage, keyToUse);
                            var bleDecryptedMessageHexAsString = SerializationHelper.ByteArrayToHexString(bleDecryptedMessage);
                            this.Log(new LogEntry(LoggingEventType.Debug, $"bleDecryptedMessageHexAsString hex:{bleDecryptedMessageHexAsString}"));
                            var mpdRequest = mpdRequestSerializer.Deserialize(bleEncryptedMessage);
                            var returnedLockUnion = messageUnion;
                            // Routing depends on the tracked bundle item, not on the decrypted
                            // bytes: only items marked as Response are processed, and their
                            // BundleType chooses audit or lock-info handling.
                            if (returnedLockUnion != null && returnedLockUnion.MessageType == Models.OfflineLock.MessageUnion.Types.MessageType.Response)
                            {
                                if (returnedLockUnion.BundleType == Models.OfflineLock.MpdRequest.Types.BundleType.Audit)
                                {
                                    // TotalBundles and AuditBundleCounter persist across commands
                                    // and are reset to zero on BleConnected. For example, after a
                                    // connect, a first audit bundle whose counter reads 5 sets
                                    // TotalBundles to 5 and AuditBundleCounter to 1, and both are
                                    // copied to the tracker item as the expected and received
                                    // counts.
                                    TotalBundles = ProcessOfflineAuditsMessage(bleDecryptedMessage, itemInCache);
                                    AuditBundleCounter++;
                                    itemInCache.TotalExpectedReponseBundleCount = TotalBundles;
                                    itemInCache.CurrentResponseBundleCount = AuditBundleCounter;
                                    this.Log(new LogEntry(LoggingEventType.Debug, $"Receiving Audit Bundle {AuditBundleCounter} of {TotalBundles}"));
                                }
                                else if (returnedLockUnion.BundleType == Models.OfflineLock.MpdRequest.Types.BundleType.LockInformation ||
                                    returnedLockUnion.BundleType == Models.OfflineLock.MpdRequest.Types.BundleType.Unknown)
                                {
                                    // Unknown bundle types are treated as lock information too.
                                    // That method catches its own errors, so a bad lock-info
                                    // payload never reaches the catch below.
                                    ProcessOfflineLockInfoMessage(bleDecryptedMessage, controllerGuid, command);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Change the status of the task
                            itemInCache.SetMessageStatus(LockMessageStatus.ControllerResponseError);
                            // The door state is pushed as Unknown so listeners see the failure.
                            // The method then returns without recording the comm response for this
                            // union against the tracked item.
                            var state = new Models.AcsController.DoorStateChangeCommand();
                            state.State = Models.AcsController.DoorStateChangeCommand.Types.LockState.Unknown;
                            var eventArgs = getDoorStateEventArgs(controllerGuid, itemInCache.DoorId, state, DoorBatteryState.Unknown);
                            OnDoorStateEvent(eventArgs);

                            this.Log(new LogEntry(LoggingEventType.Error, $"Error parsing offline lock response", ex));
                            response.Response = new Models.AcsController.LockMessageResponse() { Response = Models.AcsController.LockMessageResponse.Types.Response.ErrorReceived };
                            return response;
                        }
                    }

                    this.Log(new LogEntry(LoggingEventType.Debug, $"Processed message union {command.CommsStatus.CurrentMessageUnionNumber} of {command.CommsStatus.TotalMessageUnionCount}"));
                    // When the controller reports the last union of the series (current number
                    // equals total) and the item is a LocalLockStatus request,
                    // SetIncrementVersionNextCache is called on the door update info cache.
                    if (command.CommsStatus.CurrentMessageUnionNumber == command.CommsStatus.TotalMessageUnionCount)
                    {
                        if (itemInCache.LockMessageType == LockMessageType.LocalLockStatus)
                        {
                            _doorUpdateInfoCacheRepository.SetIncrementVersionNextCache();
                        }
                    }

                    // Records the comm status against the tracked item's UUID once per processed
                    // union; this is in addition to the update HandleOfflineLockStatusCommand
                    // already made with the returned UUID.
                    _lockMessageTrackingManager.UpdateMessageCommResponse(itemInCache.LockMessageUUID, command.CommsStatus);

                    // The elapsed time is the item's last-updated time minus its created time,
                    // read after the update call above.
                    this.Log(new LogEntry(LoggingEventType.Success, $"Lock Message Time - {(itemInCache.LastUpdatedDateTime - itemInCache.CreatedDateTime).TotalMilliseconds} ms ( Start:{itemInCache.CreatedDateTime} UTC End:{itemInCache.LastUpdatedDateTime} UTC )"));
                }
            }
            else
            {
                // Reached only when neither the tracker nor the address lookup found a match; the
                // response is still SuccessReceived.
                this.Log(new LogEntry(LoggingEventType.Error, $"Lock command not found with Message ID: {returnedLockMessageUuid}. Something is wrong with the data returned by controller "));
            }

            return response;
        }

        /// <summary>
        /// Turns a decrypted lock-information payload into a stored lock status and a door state
        /// event. Every exception, including those from the database update or the door lookup, is
        /// caught and logged as a deserialization failure, so callers never see it.
        /// </summary>
        private void ProcessOfflineLockInfoMessage(byte[] bleDecryptedMessage, Guid controllerGuid, Models.AcsController.OfflineLockStatusCommand command)
        {
            var mpdLockInfoSerializer = new MPDLockInfoSerializer();

            try
            {
                var returnedLockInfo = mpdLockInfoSerializer.Deserialize(bleDecryptedMessage);
                this.Log(new LogEntry(LoggingEventType.Information, $"returnedLockInfo SystemId:{SerializationHelper.ByteArrayToHexString(returnedLockInfo.SystemId.ToArray())} LockState:{returnedLockInfo.LockState} DoorState:{returnedLockInfo.DoorState} BatteryLevel:{returnedLockInfo.BatteryLevel}"));

                var doorManager = new DoorManager();
                // The lock reports Unix seconds; they are converted to a DateTime and then to
                // milliseconds since the epoch for LastSynchronizedDateTime.
                var lockDateTime = DateHelper.GetDateTimeFromSeconds(returnedLockInfo.CurrentDateTimeUTC.UnixDateTime);
                var lockMilliseconds = DateHelper.GetMillisFromEpochUlong(lockDateTime);

                // Every NUL character is removed from the BLE address, and a null address becomes
                // an empty string.
                var lockStatus = new Models.AcsMpd.LockStatus
                {
                    LockId = returnedLockInfo.DoorNumber.Number,
                    BatteryPowerRemaining = returnedLockInfo.BatteryLevel,
                    FirmwareVersion = returnedLockInfo.FirmwareVersion,
                    LastSynchronizedDateTime = lockMilliseconds,
                    LockBundleVersion = returnedLockInfo.LockBundleVersion,
                    BluetoothAddress = command.LockMessage.BluetoothAddress == null ? "" : command.LockMessage.BluetoothAddress.Replace("\0", "")
                };

                // Sanity check to make sure door 1 is not getting updated
                if (lockStatus.LockBundleVersion == 0 && lockStatus.LockId == 1)
                {
                    // A bundle version of 0 together with lock ID 1 is taken as an uninitialized
                    // report, so nothing is stored and no door state event is raised.
                    this.Log(new LogEntry(LoggingEventType.Warning, $"Un-initialized lock status detected! Skip updating lock status"));
                    return;
                }

                doorManager.UpdateLockStatus(lockStatus);

                this.Log(new LogEntry(LoggingEventType.Debug, $"Lock Status \n  BluetoothAddress : {lockStatus.BluetoothAddress} \n  Battery : {lockStatus.BatteryPowerRemaining} \n  LockBundleVersion : {lockStatus.LockBundleVersion} \n "));

                var state = new Models.AcsController.DoorStateChangeCommand();
                // The lock's numeric lock state is cast straight to the controller enum, so this
                // relies on the lock's values lining up with that enum.
                state.State = (Sytaro.Communication.Server.Models.AcsController.DoorStateChangeCommand.Types.LockState)returnedLockInfo.LockState;
                // The battery state stays Normal when no door is found for the lock number.
                var batteryState = DoorBatteryState.Normal;

                var door = GetDoor((int)returnedLockInfo.DoorNumber.Number);

                if (door != null)
                {
                    // Powered variants report Mains whatever the battery level is.
                    if (door.IsPoweredVariant())
                    {
                        batteryState = DoorBatteryState.Mains;

                    }
                    else
                    {
                        if (lockStatus.BatteryPowerRemaining < door.BatteryLowPercent.ComputedValue)
                        {
                            batteryState = DoorBatteryState.Low;
                        }
                        // The critical check runs after the low check so it can override it: with
                        // low at 20 and critical at 10, a level of 15 gives Low and 8 gives
                        // Critical. Both comparisons are strict, so a level exactly at a threshold
                        // does not trip it.
                        if (lockStatus.BatteryPowerRemaining < door.BatteryCriticalPercent.ComputedValue)
                        {
                            batteryState = DoorBatteryState.Critical;
                        }
                    }
                }

                // The event uses the door number from the payload, not the tracker item's DoorId.
                var eventArgs = getDoorStateEventArgs(controllerGuid, (int)returnedLockInfo.DoorNumber.Number, state, batteryState);
                OnDoorStateEvent(eventArgs);

            }
            catch (Exception)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Could not deserialize. Must not be lock info"));
            }
        }

        /// <summary>
        /// Splits a decrypted audit payload into a two-byte bundle counter and an audit bundle,
        /// saves the bundle's audit logs for the tracked door, and returns the counter. The caller
        /// stores that counter as the expected total bundle count.
        /// </summary>
        private UInt16 ProcessOfflineAuditsMessage(byte[] bleDecryptedMessage, LockMessageTrackerItem itemInCache)
        {
            int currentPosition = 0;
            byte[] counter = new byte[2];

            // A null payload or one shorter than two bytes throws;
            // handleOfflineLockMessageResponse catches this and reports ErrorReceived.
            if (bleDecryptedMessage == null || bleDecryptedMessage.Length < counter.Length)
            {
                throw new ArgumentException("Offline audit message is too short", nameof(bleDecryptedMessage));
            }

            // The first two bytes form the counter, which BitConverter later decodes in the host's
            // byte order; on a little-endian host, bytes 05 00 give 5.
            Array.Copy(bleDecryptedMessage, counter, 2);
            currentPosition+=2;

            // The remainder is empty when the payload is exactly two bytes, and it is still passed
            // to the audit bundle serializer.
            byte[] bleDecryptedMessageTemp = new byte[bleDecryptedMessage.Length-currentPosition];

            Array.ConstrainedCopy(bleDecryptedMessage, currentPosition, bleDecryptedMessageTemp, 0, bleDecryptedMessage.Length-currentPosition);

            var auditBundleSerializer = new AuditBundleSerializer();
            var auditLogRepository = _dataRepositoryFactory.GetRepository<IAuditLogBufferRepository>();
            var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

            var auditBundle = auditBundleSerializer.Deserialize(bleDecryptedMessageTemp);
            // The door is loaded from the removable repository by the tracker's DoorId, and its
            // Name is read for the log after the save.
            var door = doorRepository.Get(itemInCache.DoorId);

            _auditLogManager.SaveLockAuditLogs(auditBundle, door);

            this.Log(new LogEntry(LoggingEventType.Debug, $"Saved audit logs for door: {door.Name}"));

            // Get counter from offline audit message
            return BitConverter.ToUInt16(counter, 0);
            
        }

        /// <summary>
        /// Entry point for offline lock status commands: it decodes the message UUID, records the
        /// comm status and dispatches on the status code. The response returned is the one built
        /// here, so it is SuccessReceived in every branch, even when payload handling fails.
        /// </summary>
        protected override Models.AcsController.OfflineLockStatusResponse HandleOfflineLockStatusCommand(Guid controllerGuid, Models.AcsController.OfflineLockStatusCommand command)
        {
            Models.AcsController.OfflineLockStatusResponse response = new Models.AcsController.OfflineLockStatusResponse() { Response = new Models.AcsController.LockMessageResponse() { Response = Models.AcsController.LockMessageResponse.Types.Response.SuccessReceived } };
            Guid returnedLockMessageUuid = System.Guid.Empty;

            // The GUID is built from at most the first 16 bytes of the UUID field, and the Guid
            // constructor throws if fewer than 16 remain.
            var bytes = command.LockMessage.Uuid.ToByteArray().Take(16).ToArray();
            returnedLockMessageUuid = new Guid(bytes);
            var guidHex = SerializationHelper.ByteArrayToHexString(bytes);
            this.Log(new LogEntry(LoggingEventType.Success, $"Offline Lock Communication Status From {command.CommsStatus.BluetoothAddress} (MessageUUID:{guidHex}) - Status:{command.CommsStatus.Response} - MessageUnion:{command.CommsStatus.CurrentMessageUnionNumber} of {command.CommsStatus.TotalMessageUnionCount} "));
            // The comm status is recorded before dispatch, for every status code.
            _lockMessageTrackingManager.UpdateMessageCommResponse(returnedLockMessageUuid, command.CommsStatus);

            // a response indicates that bluetooth connection was made, just send back sucess to remove the command from the global command manager queue
            switch (command.CommsStatus.Response)
            {
                case Models.AcsController.LockMessageCommResponse.Types.Response.ResponseReceived:
                    // Only this status carries a payload to parse, and the method's own response,
                    // including any ErrorReceived, is not used.
                    handleOfflineLockMessageResponse(returnedLockMessageUuid, controllerGuid, command);
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.BleInitiated:
                    this.Log(new LogEntry(LoggingEventType.Information, $"BLE_INIT  lock {command.LockMessage.BluetoothAddress}"));
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.BleConnected:
                    // A new BLE connection starts a fresh audit series, so the shared bundle
                    // counters are reset here; audit bundles that arrive without a prior connect
                    // keep counting from the previous values.
                    AuditBundleCounter = 0;
                    TotalBundles = 0;
                    this.Log(new LogEntry(LoggingEventType.Information, $"BLE_CONNECTED  lock {command.LockMessage.BluetoothAddress}"));
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.BleAuthenticated:
                    this.Log(new LogEntry(LoggingEventType.Information, $"BLE_AUTHENTICATED  lock {command.LockMessage.BluetoothAddress}"));
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.BleMtuNegotiated:
                    this.Log(new LogEntry(LoggingEventType.Information, $"BLE_MTU_NEGOTIATED  lock {command.LockMessage.BluetoothAddress}"));
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.BleBusy:
                    this.Log(new LogEntry(LoggingEventType.Warning, $"BLE_BUSY  lock {command.LockMessage.BluetoothAddress}"));
                    // Busy, cancel and failure statuses are also stored as remote door audit
                    // events, each with its own event code; any status not listed falls to the
                    // default and uses the generic comm-error code.
                    SaveOfflineLockStatusAsAuditLog(Core.Enums.EventCodes.REMOTE_LOCKSTATUS_BLE_BUSY, command.LockMessage.BluetoothAddress);
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.BleCanceled:
                    this.Log(new LogEntry(LoggingEventType.Warning, $"BLE_CANCELED  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(Core.Enums.EventCodes.REMOTE_LOCKSTATUS_BLE_CANCELED, command.LockMessage.BluetoothAddress);
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.FailureInvalidKeys:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_INVALID_KEYS  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(Core.Enums.EventCodes.REMOTE_LOCKSTATUS_FAILURE_INVALID_KEYS, command.LockMessage.BluetoothAddress);
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.FailureTryAgain:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_TRYAGAIN  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(Core.Enums.EventCodes.REMOTE_LOCKSTATUS_FAILURE_TRYAGAIN, command.LockMessage.BluetoothAddress);
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.FailureStop:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_STOP  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(Core.Enums.EventCodes.REMOTE_LOCKSTATUS_FAILURE_STOP, command.LockMessage.BluetoothAddress);
                    break;
                case Models.AcsController.LockMessageCommResponse.Types.Response.FailureNotInRange:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_NOT_IN_RANGE  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(Core.Enums.EventCodes.REMOTE_LOCKSTATUS_FAILURE_NOT_IN_RANGE, command.LockMessage.BluetoothAddress);
                    break;
                default:
                    this.Log(new LogEntry(LoggingEventType.Error, $"Error communicating with lock {command.LockMessage.BluetoothAddress} - Response: {command.CommsStatus.Response}"));
                    SaveOfflineLockStatusAsAuditLog(Core.Enums.EventCodes.REMOTE_LOCKSTATUS_COMM_ERROR, command.LockMessage.BluetoothAddress);
                    break;
            }
            
            return response;
        }

        /// <summary>
        /// Records a remote door event for the door whose extended properties match the BLE
        /// address. A null address is treated as empty and NUL characters are removed; nothing is
        /// logged when no extended properties match or the door no longer exists.
        /// </summary>
        private void SaveOfflineLockStatusAsAuditLog(EventCode eventCode, string bluetoothAddress)
        {
            IDoorExtendedPropertiesRepository doorExtRepository = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
            IDoorRepository doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

            bluetoothAddress = (bluetoothAddress ?? string.Empty).Replace("\0", "");
            var doorExtProp = doorExtRepository.GetDoorExtendedPropertiesForBLEAddress(bluetoothAddress);
            if (doorExtProp == null) return;
            var door = doorRepository.Get(doorExtProp.DoorId);
            if (door == null) return;

            _auditLogManager.LogRemoteDoorEvent(eventCode, door);
        }

        /// <summary>
        /// Stores the two reader BLE addresses on the first SoHo door attached to the controller.
        /// The response stays Error when the controller is unknown or has no SoHo door, and when
        /// several SoHo doors exist only the first one returned is updated.
        /// </summary>
        protected override Models.AcsController.SetReaderBLEAddressResponse HandleSetReaderBLEAddressCommand(Guid controllerGuid, Models.AcsController.SetReaderBLEAddressCommand command)
        {
            Models.AcsController.SetReaderBLEAddressResponse response = new Models.AcsController.SetReaderBLEAddressResponse() { Response = Models.AcsController.SetReaderBLEAddressResponse.Types.Response.Error };
            var controller = GetControllerByControllerGuid(controllerGuid);

            if (controller != null)
            {
                var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
                var doors = doorRepository.GetDoorsWithController(controller.ControllerId).Where(x => x.DoorType == DoorType.SoHo).ToList();
                // The FirstOrDefault check also rejects a list whose first entry is null.
                if (doors.Count > 0 && doors.FirstOrDefault() != null)
                {
                    var doorManager = new DoorManager();
                    doorManager.UpdateBluetoothAddresses(doors.First().DoorId, new List<string> { command.BluetoothAddress1, command.BluetoothAddress2 });
                    response.Response = Models.AcsController.SetReaderBLEAddressResponse.Types.Response.Success;
                }
            }
            return response;
        }

        /// <summary>
        /// Returns a new list built from the advertisement data context cache, so callers enumerate
        /// that list rather than the cache itself.
        /// </summary>
        public override IList<AdvertisementDataContext> GetAdvDataContexts()
        {
            return _advertisementDataContextCache.Cache.ToList();
        }
    }
}
