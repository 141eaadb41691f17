/*
 * Processes controller traffic for this partial class. It acknowledges aux-input audit pushes by
 * forwarding only the newest audit to the notification service on a background task, and it
 * reports the executing assembly's version. Most of the code handles offline lock status
 * responses. It matches the returned message UUID to a tracker item, or builds a new item from the
 * door found by Bluetooth address, then walks each message union: a union with a fixed first byte
 * carries a plain result code, and every other union is stripped, decrypted with the door's BLE
 * key and routed by the tracker's bundle item to lock-info or audit-bundle processing. Audit
 * bundles and card audit files both go into the audit log buffer, and the shared
 * AuditBundleCounter and TotalBundles fields drive the tracker's SYNCHRONIZING/DONE status.
 */
#region

using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Models.AcsController;
using Models.AcsMpd;
using Models.OfflineLock;
using Sytaro.Business.Contracts;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using Sytaro.Communication.Common.ModelConverters;
using Google.Protobuf;

#endregion

namespace Sytaro.Communication.Server.Managers {
  public partial class StandardControllerCommandManager : ControllerCommandManagerBase, ILoggable, IStandardControllerCommandManager {

    #region AcsController.proto messages
    // handles requests from a controller
    // for audit events
    protected override PushInputEventAuditsResponse HandlePushInputEventAuditsCommand(Guid controllerGuid, PushInputEventAuditsCommand command) {
      // Because of the null-conditional, a null command, a null list and an empty list all take
      // this path: the response is Saved=false and no notification is sent.
      if (command?.EventAudits == null || command.EventAudits.Count == 0) {
        this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Controller {0} sent null or empty Aux Input Audits list.", controllerGuid)));
        return new PushInputEventAuditsResponse { Saved = false };
      }
      // Several audits are only logged here; the notification below uses just the last one. With
      // audits A, B and C, all three are logged and only C is forwarded.
      if (command.EventAudits.Count > 1) {
        this.Log(new LogEntry(LoggingEventType.Warning, $"Controller {controllerGuid} is sending multiple Aux Input Audits - Count {command.EventAudits.Count}"));
        foreach (var inputEventAudit in command.EventAudits) {
          this.Log(new LogEntry(LoggingEventType.Warning, $"    Aux Input Audit List - InputId:{inputEventAudit.InputId} | UnixMillis:{inputEventAudit.UnixMillis} | InputClosed:{inputEventAudit.InputClosed}"));
        }
      }
      // don't want to send multiple notifications, just get the latest one
      var lastEventAudit = command.EventAudits.LastOrDefault();
      // The list is known to be non-empty here, so this is null only when the last element itself
      // is null.
      if (lastEventAudit != null) {
        this.Log(new LogEntry(LoggingEventType.Warning, $" Sending last Aux Input Audit in list - InputId:{lastEventAudit.InputId} | UnixMillis:{lastEventAudit.UnixMillis} | InputClosed:{lastEventAudit.InputClosed}"));
        // The notification runs on a pool thread and is not awaited, so the response returns at
        // once and an exception thrown by the handler is not seen by this method.
        Task.Run(() => _notificationService.HandleControllerAuxInputEvent(controllerGuid, lastEventAudit));
      }
      // Saved=true means a notification was queued; this method stores none of the audits itself.
      return new PushInputEventAuditsResponse { Saved = true };
    }

    protected override GetACSVersionResponse GetACSVersion() {
      var version = Assembly.GetExecutingAssembly().GetName().Version;
      var response = new GetACSVersionResponse {
        AcsVersionMajor = (uint)version.Major,
        AcsVersionMinor = (uint)version.Minor,
        AcsVersionPatch = (uint)version.Build
      };
      this.Log($"Sending ACS Version: {response.AcsVersionMajor}.{response.AcsVersionMinor}.{response.AcsVersionPatch}");
      return response;
    }
    #endregion


    #region ControllerMessageParser messages
    // handles responses from the controller


    private OfflineLockStatusResponse handleOfflineLockMessageResponse(Guid returnedLockMessageUuid, Guid controllerGuid, OfflineLockStatusCommand command) {   
      this.Log(new LogEntry(LoggingEventType.Trace, $"Response returned for lock command with MessageID : {returnedLockMessageUuid} - ControllerID : {controllerGuid}"));
      OfflineLockStatusResponse offlineLockStatusResponse;

      // An empty UUID cannot match a tracker item, so the method answers Failure at once and does
      // no lookups.
      if (returnedLockMessageUuid == Guid.Empty) {
        this.Log(new LogEntry(LoggingEventType.Error, $"Lock command not found with Message ID: {returnedLockMessageUuid}"));
        offlineLockStatusResponse = new OfflineLockStatusResponse {
          Response = new LockMessageResponse {
            Response = LockMessageResponse.Types.Response.Failure
          }
        };
      } else {
        // The response starts as Success, and the loop below may overwrite it. An earlier Failure
        // from a result-code union becomes Success again if a later result-code union reports
        // 0x00.
        offlineLockStatusResponse = new OfflineLockStatusResponse {
          Response = new LockMessageResponse {
            Response = LockMessageResponse.Types.Response.Success
          }
        };

        // Each union's first byte is compared with this value to choose between the result-code
        // path and the decrypt path.
        var message_BleKeyUnion = 92;
        var mpdRequestResponseSerializer = new MpdRequestResponseSerializer();
        var mPDLockInfoSerializer = new MPDLockInfoSerializer();

        // look up tracker item that has uuid assigned by (in most cases the mobile) client
        // see if its in the cache
        var item = _lockMessageTrackingManager.GetLockMessageTrackerItems().Where(x => x.LockMessageUUID == returnedLockMessageUuid).FirstOrDefault();
        // The UUID was not in the tracker cache, so the door is found by the Bluetooth address the
        // controller reported and a fresh tracker item is built for it.
        if (item == null) {
          this.Log(new LogEntry(LoggingEventType.Warning, $"Lock command not found with Message ID: {returnedLockMessageUuid}. Attempting lookup..."));

          //lookup door by the device BD_ADDR
          var doorExtendedPropertiesRepository = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>(); 
          // Strips trailing NUL padding so the address can match the stored form. Only NULs at the
          // end are removed; NULs in the middle stay.
          var bluetoothAddressWithoutNullCharacter = command.CommsStatus.BluetoothAddress.TrimEnd(new char[] { '\0' });
          var DoorExtendedProperties = doorExtendedPropertiesRepository.GetDoorExtendedPropertiesForBLEAddress(bluetoothAddressWithoutNullCharacter);
          // An address with no stored door leaves item null, and the not-found error is logged below.
          if (DoorExtendedProperties != null) {
            // The new item takes the returned UUID and the command's lock message type, cast to
            // LockMessageType.
            item = CreateNewPendingMessageTrackerItem(DoorExtendedProperties.DoorId, returnedLockMessageUuid, (LockMessageType)command.LockMessage.LockMessageType);
          }
        }

        if (item != null) {
          this.Log(new LogEntry(LoggingEventType.Trace, $"cache mu count = {command.LockMessage.MessageUnions.Count}"));

          // Index j also selects the tracker's bundle item at the same position. If the tracker
          // has fewer bundle items than the command has unions, that bundle item is null.
          for (int j = 0; j < command.LockMessage.MessageUnions.Count; j++) {

            var matchingbundleItem = item.BundleItems.ElementAtOrDefault(j);

            // The key depends only on item.DoorId, and only the decrypt branch below uses it.
            var doorKeyManager = new Business.Managers.DoorKeyManager(DBKey,null);
            var bleKey = GetBLEKey(doorKeyManager, item.DoorId);

            // Byte 0 chooses the branch and byte 2 holds the result code, so this path reads at
            // least three bytes of the union.
            if (command.LockMessage.MessageUnions[j][0] == message_BleKeyUnion) { 
              // first check if its a failure
              if (command.LockMessage.MessageUnions[j][2] != 0x00) {
                // failed to lock door - door may be open 
                // change door state to Open
                var doorState = new DoorStateChangeCommand() {
                  Dps = true
                };
                // A non-zero result code is treated as the door possibly being open. A door state
                // event with Dps=true and Normal battery is raised before the Failure is recorded.
                var eventArgsDoorStateOpen = getDoorStateEventArgs(controllerGuid, item.DoorId, doorState, DoorBatteryState.Normal);
                OnDoorStateEvent(eventArgsDoorStateOpen);

                this.Log(new LogEntry(LoggingEventType.Error, $"Error in offline lock status response. Response code:{command.LockMessage.MessageUnions[j][2]}"));
                offlineLockStatusResponse.Response = new LockMessageResponse {
                  Response = LockMessageResponse.Types.Response.Failure
                };

              } else {
                #region channel success update
                // A zero result code only sets Success and logs; the tracker item's status is left
                // as it was.
                this.Log(new LogEntry(LoggingEventType.Information, $"Successful offline lock status response"));
                offlineLockStatusResponse.Response = new LockMessageResponse {
                  Response = LockMessageResponse.Types.Response.Success
                };
                #endregion

                this.Log(new LogEntry(LoggingEventType.Information, $"Lock Message Type {command.LockMessage.LockMessageType}"));
                this.Log(new LogEntry(LoggingEventType.Debug, "Lock Message MessageUnions Count " + command.LockMessage.MessageUnions.Count()));
                // Logs every union in the command, not just union j, so each successful
                // result-code union repeats the full dump.
                foreach (ByteString messageUnionByteString in command.LockMessage.MessageUnions) {
                  this.Log(new LogEntry(LoggingEventType.Trace, $"Lock Message Union: {SerializationHelper.ByteArrayToHexString(messageUnionByteString.ToArray())}"));
                }
              }
            #region opcode success
            } else {
              // Drops two bytes from each end of the union. A 20-byte union gives 16 bytes, and a
              // union of four bytes or fewer gives an empty array because Take with zero or a
              // negative count returns nothing.
              byte[] mu = command.LockMessage.MessageUnions[j].Skip(2).ToArray();
              
              mu = mu.Take(mu.Length - 2).ToArray(); // strip the leading and trailing two bytes

              string muHex = SerializationHelper.ByteArrayToHexString(mu);
              this.Log(new LogEntry(LoggingEventType.Trace, $"message hex:{muHex}"));
              try {
                // Any exception from decryption, deserialization or the processing below lands in
                // the catch. The catch marks the tracker ERROR and returns at once, so the
                // remaining unions are not processed.
                var bleDecryptedMessage = Sytaro.Communication.Common.Cryptography.Decrypt(mu, bleKey);
                string bleDecryptedMessageHexAsString = SerializationHelper.ByteArrayToHexString(bleDecryptedMessage);
                this.Log(new LogEntry(LoggingEventType.Trace, $"bleDecryptedMessageHexAsString hex:{bleDecryptedMessageHexAsString}"));

                // This reads the stripped bytes mu, not the decrypted ones; a throw here also goes
                // to the catch.
                var requestResponse = mpdRequestResponseSerializer.Deserialize(mu);
                var matching_union = matchingbundleItem;
                // The route is chosen from the tracker's bundle item at index j, not from the
                // payload. A null bundle item matches neither pattern, so its decrypted payload is
                // only logged.
                if (matching_union is {
                  MessageType: Models.OfflineLock.MessageUnion.Types.MessageType.RequestBundle,
                  BundleType: MpdRequest.Types.BundleType.MpdLockInfo or MpdRequest.Types.BundleType.LockConfig
                }) {
                  ProcessOfflineLockInfoMessage(bleDecryptedMessage, controllerGuid, command);
                }else if (matching_union is {
                  MessageType: Models.OfflineLock.MessageUnion.Types.MessageType.RequestBundle,
                  BundleType: MpdRequest.Types.BundleType.Audits
                }) {

                  // AuditBundleCounter and TotalBundles are fields of the class, shared across
                  // calls and across tracker items; no method in this file resets the counter.
                  AuditBundleCounter++;
                  TotalBundles = ProcessOfflineAuditsMessageUpdated(bleDecryptedMessage, item, controllerGuid,AuditBundleCounter)
;

                  // Copies the progress onto the tracker item so that progress is stored with it.
                  item.TotalExpectedReponseBundleCount = TotalBundles;
                  item.CurrentResponseBundleCount = AuditBundleCounter;


                  // Worked status example with TotalBundles=3: counters 1 and 2 set SYNCHRONIZING,
                  // and counter 3 sets DONE. With TotalBundles=0 the status is kept, but
                  // SetMessageStatus still runs to refresh the item's timestamp.
                  var currentStatus = item.LockMessageStatus;
                  var oldStatus = currentStatus;


                  // Check if this is the last bundle and update status accordingly
                  if (TotalBundles > 0 && AuditBundleCounter < TotalBundles) {
                    // We have more bundles to receive
                    if (currentStatus == LockMessageStatus.DONE){
                      this.Log(new LogEntry(LoggingEventType.Trace, $"Status was DONE but bundles pending ({AuditBundleCounter} of {TotalBundles}), changing to SYNCHRONIZING"));
                    }
                    currentStatus = LockMessageStatus.SYNCHRONIZING;
                    item.SetMessageStatus(currentStatus);
                  } else if (TotalBundles > 0 && AuditBundleCounter >= TotalBundles) {
                    // This is the last required bundle, set status to DONE
                    currentStatus = LockMessageStatus.DONE;
                    item.SetMessageStatus(currentStatus);
                    this.Log(new LogEntry(LoggingEventType.Trace, $"All bundles received ({AuditBundleCounter} of {TotalBundles}), setting status to DONE"));
                  } else {
                    // Update timestamp even if no change, to show liveness
                    item.SetMessageStatus(currentStatus);
                  }
                  // Writes the item back so that later lookups by UUID see the new status and
                  // counts.
                  _lockMessageTrackingManager.AddOrUpdateItem(item);       
                  this.Log(new LogEntry(LoggingEventType.Trace, $"Updated tracker item - Bundle {AuditBundleCounter} of {TotalBundles}, Status: {oldStatus} -> {currentStatus}, LastUpdated: {item.LastUpdatedDateTime}, UUID: {item.LockMessageUUID}"));

                  this.Log(new LogEntry(LoggingEventType.Trace, $"Receiving Audit Bundle {AuditBundleCounter} of {TotalBundles}"));

                }
              } catch (Exception ex)  {
                // The tracker is marked ERROR before the door-open event is raised, and the method
                // returns Failure without processing the remaining unions.
                UpdateTrackerItemStatus(item, LockMessageStatus.ERROR);
                // failed to lock door - door may be open 
                // change door state to Open
                var doorState = new DoorStateChangeCommand() {
                  Dps = true
                };
                var eventArgsDoorStateOpen = getDoorStateEventArgs(controllerGuid, item.DoorId, doorState, DoorBatteryState.Normal);
                OnDoorStateEvent(eventArgsDoorStateOpen);

                this.Log(new LogEntry(LoggingEventType.Error, $"Error parsing offline lock response", ex));
                offlineLockStatusResponse.Response = new LockMessageResponse {
                  Response = LockMessageResponse.Types.Response.Failure
                };
                return offlineLockStatusResponse;
              }
            }
            #endregion
            this.Log(new LogEntry(LoggingEventType.Trace, $"Processed message union {command.CommsStatus.CurrentMessageUnionNumber} of {command.CommsStatus.TotalMessageUnionCount}"));

            // CurrentMessageUnionNumber and TotalMessageUnionCount belong to the whole command, so
            // this check gives the same answer for every j. For a lock-config message with several
            // unions, the door is flagged once per union.
            if (command.CommsStatus.CurrentMessageUnionNumber == command.CommsStatus.TotalMessageUnionCount) {
              if (item.LockMessageType == LockMessageType.LM_LOCK_CONFIG) {
                _doorUpdateInfoCacheRepository.SetIncrementVersionNextCacheForDoors(new[] { item.DoorId });
                this.Log(new LogEntry(LoggingEventType.Debug, $"Lock config processed for door {item.DoorId}, incrementing version for next cache update"));
              }
            }

            // LastUpdatedDateTime is refreshed by SetMessageStatus, so the elapsed time counts up
            // to the last status change rather than up to the time this line runs.
            this.Log(new LogEntry(LoggingEventType.Information, $"Lock Message Time - {(item.LastUpdatedDateTime - item.CreatedDateTime).TotalMilliseconds} ms ( Start:{item.CreatedDateTime} UTC End:{item.LastUpdatedDateTime} UTC )"));
          }
        } else {
          // The response returned here still carries the Success set above.
          this.Log(new LogEntry(LoggingEventType.Error, $"Lock command not found with Message ID: {returnedLockMessageUuid}. Something is wrong with the data returned by controller "));
          return offlineLockStatusResponse;
        }

      }
      return offlineLockStatusResponse;
    }

    /// <summary>
    /// Turns a decrypted lock-info payload into a stored lock status and a door state event. Every
    /// failure in the method, including the update and the event, is caught and logged as a
    /// deserialization failure.
    /// </summary>
    private void ProcessOfflineLockInfoMessage(byte[] bleDecryptedMessage, Guid controllerGuid, OfflineLockStatusCommand command) {
      var mPDLockInfoSerializer = new MPDLockInfoSerializer();

      try {
        var returnedLockInfo = mPDLockInfoSerializer.Deserialize(bleDecryptedMessage);

        this.Log(new LogEntry(LoggingEventType.Debug, $"returnedLockInfo SystemId:{SerializationHelper.ByteArrayToHexString(returnedLockInfo.SystemId.ToArray())} LockState:{returnedLockInfo.LockState} DoorState:{returnedLockInfo.DoorState} BatteryLevel:{returnedLockInfo.BatteryLevel}"));

        //Process Update Lock Status
        DateTime utcTime = DateHelper.GetDateTimeFromSeconds(returnedLockInfo.CurrentDateTimeUTC.UnixDateTime);
        // Payload seconds become a DateTime and then epoch milliseconds; a value of 1 second gives
        // 1000.
        ulong utcMillis = DateHelper.GetMillisFromEpochUlong(utcTime);
        // Unlike the TrimEnd above, Replace removes every NUL character, and a null address is
        // stored as an empty string.
        var lockStatus = new LockStatus {
          LockId = returnedLockInfo.DoorNumber.Number,
          BatteryPowerRemaining = returnedLockInfo.BatteryLevel,
          FirmwareVersion = returnedLockInfo.FirmwareVersion,
          LastSynchronizedDateTime = utcMillis,
          LockBundleVersion = returnedLockInfo.LockBundleVersion,
          BluetoothAddress = command.LockMessage.BluetoothAddress == null ? "" : command.LockMessage.BluetoothAddress.Replace("\0", ""),
          ExteriorFirmwareVersion = returnedLockInfo.ExteriorFirmwareVersion
        };

        // Check if this is an uninitialized lock status with control lock and 0 bundle version
        if (lockStatus.LockBundleVersion == (uint)0 && lockStatus.LockId == (uint)1) {
          // A bundle version of 0 together with lock ID 1 returns before both the status update
          // and the door state event.
          this.Log(new LogEntry(LoggingEventType.Warning, $"Un-initialized lock status detected! Skip updating lock status"));
          return;
        }
        _doorManager.UpdateLockStatus(lockStatus);
        this.Log(new LogEntry(LoggingEventType.Trace, $"Lock Status \n  BluetoothAddress : {lockStatus.BluetoothAddress} \n  Battery : {lockStatus.BatteryPowerRemaining} \n  LockBundleVersion : {lockStatus.LockBundleVersion} \n "));

        var batteryLevelIn = returnedLockInfo.BatteryLevel;

        DoorBatteryState doorBatteryStateEnum = DoorBatteryState.Unknown;
        // The door is looked up by the door number in the payload, not by the tracker item's
        // DoorId.
        var currentDoor = GetDoor((int)returnedLockInfo.DoorNumber.Number);
        if (currentDoor != null) {
          // Powered doors always report Normal. For battery doors the critical check runs
          // after the low check, so it overrides it; e.g. with low=30 and critical=10, a level of
          // 5 gives Critical and 20 gives Low. An unknown door stays Unknown.
          if (currentDoor.IsPoweredVariant()) {
            doorBatteryStateEnum = DoorBatteryState.Normal;
          } else {
            if (batteryLevelIn < currentDoor.BatteryLowPercent.ComputedValue) {
              doorBatteryStateEnum = DoorBatteryState.Low;
            }
            if (batteryLevelIn < currentDoor.BatteryCriticalPercent.ComputedValue) {
              doorBatteryStateEnum = DoorBatteryState.Critical;
            }
          }
        }

        // The lock state is cast by number into the proto enum; a value with no named member stays
        // as that raw number.
        var doorStateChangeCommand = new DoorStateChangeCommand() {
          State = (DoorStateChangeCommand.Types.LockState)returnedLockInfo.LockState
        };

        var eventArgsDoorStateChange = getDoorStateEventArgs(controllerGuid, (int)returnedLockInfo.DoorNumber.Number, doorStateChangeCommand, doorBatteryStateEnum);
        OnDoorStateEvent(eventArgsDoorStateChange);


      } catch (Exception) {
        this.Log(new LogEntry(LoggingEventType.Error, $"Could not deserialize. Must not be lock info"));
      }
    }

    /// <summary>
    /// Layout: the first two bytes are the bundle count, read by BitConverter in machine byte
    /// order, and the rest is the audit bundle. This variant saves the logs straight through the
    /// audit log manager. Input shorter than two bytes makes Array.Copy throw.
    /// </summary>
    private ushort ProcessOfflineAuditsMessage(byte[] bleDecryptedMessage, LockMessageTrackerItem itemInCache) {
      int index = 0;

      var bundleCount = new byte[2];
      Array.Copy(bleDecryptedMessage, bundleCount, 2);
      index += 2;

      //removed bundlecount
      var bleDecryptedMessageWithoutBundleCount = new byte[bleDecryptedMessage.Length - index];
      Array.ConstrainedCopy(bleDecryptedMessage, index, bleDecryptedMessageWithoutBundleCount, 0, bleDecryptedMessage.Length - index);

      var auditBundleSerializer = new AuditBundleSerializer();

      var auditLogBufferRepository = _dataRepositoryFactory.GetRepository<IAuditLogBufferRepository>();
      var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

      AuditBundle bundle = auditBundleSerializer.Deserialize(bleDecryptedMessageWithoutBundleCount);

      var door = doorRepository.Get(itemInCache.DoorId);
      // Save bundle to DB
      _auditLogManager.SaveLockAuditLogs(bundle, door);
      this.Log(new LogEntry(LoggingEventType.Trace, $"Saved audit logs for door: {door.Name}"));

      // On a little-endian machine the prefix bytes 03 00 give a bundle count of 3.
      return BitConverter.ToUInt16(bundleCount, 0);
    }

    /// <summary>
    /// Uses the same two-byte count prefix as above, but stores the raw bundle bytes in the audit
    /// log buffer tagged with bundle number, count, controller and door, and then starts buffer
    /// processing.
    /// </summary>
    [Obsolete]
    private ushort ProcessOfflineAuditsMessageUpdated(byte[] bleDecryptedMessage, LockMessageTrackerItem itemInCache, Guid controllerGuid, Int32 bundleNumber) {
      int index = 0;

      var bundleCount = new byte[2];
      Array.Copy(bleDecryptedMessage, bundleCount, 2);
      index += 2;

      //removed bundlecount
      var bleDecryptedMessageWithoutBundleCount = new byte[bleDecryptedMessage.Length - index];
      Array.ConstrainedCopy(bleDecryptedMessage, index, bleDecryptedMessageWithoutBundleCount, 0, bleDecryptedMessage.Length - index);

      var auditBundleSerializer = new AuditBundleSerializer();
      var auditLogBufferRepository = _dataRepositoryFactory.GetRepository<IAuditLogBufferRepository>();

      // Deserializing first means a malformed bundle throws before anything is buffered; in the
      // caller, that exception sets the tracker to ERROR.
      AuditBundle bundle = auditBundleSerializer.Deserialize(bleDecryptedMessageWithoutBundleCount);
      ushort bundleCountValue = BitConverter.ToUInt16(bundleCount, 0);
      // Save bundle to Audit Log Buffer for background processing
      var auditLogBufferItem = new AuditLogBuffer {
        AuditBundle = bleDecryptedMessageWithoutBundleCount,
        BundleCount = (int)bundleCountValue,
        BundleNumber = bundleNumber,
        SourceIdentifier = $"CONTROLLER_{controllerGuid}",
        DoorId = itemInCache.DoorId,
        AuditBundleHashCode = ByteString.CopyFrom(bleDecryptedMessageWithoutBundleCount).GetHashCode()
      };
      // AuditBundleHashCode comes from the bundle bytes, and the buffer row keeps the bytes
      // without the count prefix.
      auditLogBufferRepository.Add(auditLogBufferItem);
      this.Log(new LogEntry(LoggingEventType.Trace, $"Saved audit bundle {bundleNumber} of {bundleCountValue} to buffer for door: {itemInCache.DoorId}"));
      // Buffer processing is started after every single add, not once per batch of bundles.
      ProcessAuditLogBuffer();
      
      return bundleCountValue;
    }

    /// <summary>
    /// Card audit files are buffered as bundle 1 of 1 with door 0. The source tag is built from the
    /// credential's hex bytes with dashes removed, so bytes 0A 1B give CARD_AUDIT_0A1B.
    /// </summary>
    private bool SaveCardAuditFileToBuffer(byte[] auditFileBytes, byte[] cryptoCredentialId, Guid controllerGuid) {
      if (auditFileBytes == null || auditFileBytes.Length == 0) {
        // Null or empty input reports success without touching the repository.
        return true; // No data to save, but not an error
      }

      try {
        var auditLogBufferRepository = _dataRepositoryFactory.GetRepository<IAuditLogBufferRepository>();
        
        var auditLogBufferItem = new AuditLogBuffer {
          AuditBundle = auditFileBytes,
          BundleCount = 1,
          BundleNumber = 1,
          SourceIdentifier = $"CARD_AUDIT_{BitConverter.ToString(cryptoCredentialId).Replace("-", "")}",
          DoorId = 0, // Card audits don't have a specific door
          AuditBundleHashCode = ByteString.CopyFrom(auditFileBytes).GetHashCode()
        };
        
        auditLogBufferRepository.Add(auditLogBufferItem);
        this.Log(new LogEntry(LoggingEventType.Trace, $"Saved card audit file to buffer for CryptoCredentialId: {BitConverter.ToString(cryptoCredentialId)}"));
        ProcessAuditLogBuffer();
        
        return true;
      } catch (Exception ex) {
        // Errors during storage or buffer processing are logged and reported as false instead of
        // being thrown to the caller.
        this.Log(new LogEntry(LoggingEventType.Error, $"Failed to save card audit file to buffer for CryptoCredentialId: {BitConverter.ToString(cryptoCredentialId)}", ex));
        return false;
      }
    }

    #endregion
  }
}
