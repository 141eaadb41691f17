/*
 * Drains buffered audit bundles into saved audit logs, handles offline lock communication status
 * reports, stores reader BLE addresses on a door, sends firmware to a controller in chunks, and
 * queues connected controllers for a credential push. ProcessAuditLogBuffer walks the buffer under
 * a semaphore so that only one run proceeds at a time. Entries with DoorId 0 take the card audit
 * path; the rest are decrypted with their door's bundle key and saved against that door.
 * HandleOfflineLockStatusCommand records each status, then hands successes on or turns BLE
 * failures into door audit events. UpdateFirmwareAsync gives base.SendCommands two closures that
 * share a chunk index and a failure counter.
 */
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Server.Cache;
using Sytaro.Communication.Logging;
using Sytaro.Core.Context;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using static Sytaro.Business.Managers.DoorKeyManager;
using SytaroProtobufModels = Models.AcsController;
using SytaroProtobuf = Models.AcsController;

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, ILoggable, IStandardControllerCommandManager
    {
        /// <summary>
        /// Processes the audit log buffer and saves audit logs to the database.
        /// Handles both regular controller audits and card audit files.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        private Task ProcessAuditLogBuffer()
        {
            // The work runs on a thread-pool task, so the caller gets a task back at once; it
            // completes when the run finishes or is skipped.
            return Task.Run(async () =>
            {
                // WaitAsync(0) tries the semaphore without waiting, so a second call returns
                // immediately instead of queuing behind the running one. The early return sits
                // outside the try, so Release in the finally runs only after a successful acquire.
                if (!await _auditLogBufferProcessingSemaphore.WaitAsync(0))
                {
                    this.Log(new LogEntry(LoggingEventType.Information, "Audit log buffer processing already in progress, skipping duplicate call"));
                    return;
                }

                try
                {
                    // Catches failures outside per-bundle handling, such as errors getting the
                    // repository or reading the buffer, and logs them so the task itself does not
                    // fault.
                    try
                    {
                        var _auditLogBufferRepository = _dataRepositoryFactory.GetRepository<IAuditLogBufferRepository>();
                        this.Log(new LogEntry(LoggingEventType.Debug, "Processing Audit Log Buffer"));
                        // Start the stopwatch to measure processing time
                        var sw = new Stopwatch();
                        sw.Start();
                        // Logged right after Start, so this value is close to zero; later timings
                        // subtract readings from this same stopwatch.
                        this.Log(new LogEntry(LoggingEventType.Information, $"  Current Processing Time: {sw.ElapsedMilliseconds}"));
                        // These three locals persist across iterations, so consecutive regular
                        // bundles for the same door reuse one door lookup and one key lookup.
                        Door currentDoor = null;
                        int lastDoorId = 0;
                        byte[] bundleKey = null;

                        // The buffer is read once per run, and each entry is handled in the order
                        // the repository returns it.
                        var bufferBundleList = _auditLogBufferRepository.Get();
                        foreach (var auditBundleBuffer in bufferBundleList) // Iterate through each audit bundle in the buffer
                        {
                            // The per-bundle try keeps one bad entry from stopping the loop.
                            // Delete is the last step of each path, so an entry whose save throws
                            // stays in the buffer for a later run.
                            try
                            {
                                // Check if this is a card audit file (DoorId = 0)
                                if (auditBundleBuffer.DoorId == 0)
                                {
                                    this.Log(new LogEntry(LoggingEventType.Information, "Processing card audit file from buffer"));
                                    var startTime = sw.ElapsedMilliseconds;
                                    
                                    // Get the CryptoCredentialId from SourceIdentifier
                                    byte[] cryptoCredentialId = null;
                                    // The identifier is expected to be "CARD_AUDIT_" followed by
                                    // hex digits. Without that prefix, the id stays null and the
                                    // warning branch below runs.
                                    if (!string.IsNullOrEmpty(auditBundleBuffer.SourceIdentifier) && 
                                        auditBundleBuffer.SourceIdentifier.StartsWith("CARD_AUDIT_"))
                                    {
                                        try
                                        {
                                            // Each pair of hex digits becomes one byte. For
                                            // example, "CARD_AUDIT_0A1B" gives the hex part "0A1B"
                                            // and the bytes {0x0A, 0x1B}. With an odd digit count,
                                            // integer division drops the last digit: five digits
                                            // give two bytes.
                                            var hexCryptoId = auditBundleBuffer.SourceIdentifier.Substring("CARD_AUDIT_".Length);
                                            cryptoCredentialId = new byte[hexCryptoId.Length / 2];
                                            for (int i = 0; i < cryptoCredentialId.Length; i++)
                                            {
                                                cryptoCredentialId[i] = Convert.ToByte(hexCryptoId.Substring(i * 2, 2), 16);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            this.Log(new LogEntry(LoggingEventType.Error, $"Error parsing CryptoCredentialId from SourceIdentifier: {auditBundleBuffer.SourceIdentifier}", ex));
                                        }
                                    }
                                    
                                    // An empty hex part gives a zero-length array and lands in the
                                    // warning branch. That branch still deletes the entry from the
                                    // buffer.
                                    if (cryptoCredentialId != null && cryptoCredentialId.Length > 0)
                                    {
                                        IEnumerable<AuditLog> savedLogs;
                                        // The synchronous card file save is offloaded and awaited.
                                        // A failure is rethrown to the per-bundle catch, so the
                                        // Delete below is skipped.
                                        try
                                        {
                                            // Process card audit file
                                            savedLogs = await Task.Run(() => 
                                                _auditLogManager.SaveAuditLogCardFile(
                                                    auditBundleBuffer.AuditBundle, 
                                                    null,
                                                    cryptoCredentialId));
                                        }
                                        catch (Exception ex)
                                        {
                                            this.Log(new LogEntry(LoggingEventType.Error, 
                                                $"Error saving card audit file for CryptoCredentialId: {BitConverter.ToString(cryptoCredentialId)}", ex));
                                            throw; // Re-throw to ensure buffer item is not deleted
                                        }

                                        // A null result counts as zero, the same as an empty one,
                                        // so it also triggers the warning below.
                                        int auditCount = savedLogs?.Count() ?? 0;
                                        var finishedTime = sw.ElapsedMilliseconds;
                                        // Both readings come from the shared stopwatch, so the
                                        // difference is the time spent on this card file alone.
                                        var processingTime = finishedTime - startTime;

                                        this.Log(new LogEntry(LoggingEventType.Debug,
                                            $"Saved card audit file for CryptoCredentialId: {BitConverter.ToString(cryptoCredentialId)} - {auditCount} audit(s) processed. " +
                                            $"Processing Time: {processingTime}"));

                                        // Log if no audits were saved (all duplicates or empty)
                                        if (auditCount == 0)
                                        {
                                            this.Log(new LogEntry(LoggingEventType.Warning, 
                                                $"No audits were saved from card audit file for CryptoCredentialId: {BitConverter.ToString(cryptoCredentialId)}. " +
                                                $"This may indicate all audits were duplicates or the file was empty."));
                                        }
                                    }
                                    else
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Warning, 
                                            $"Could not extract CryptoCredentialId from SourceIdentifier: {auditBundleBuffer.SourceIdentifier}"));
                                    }

                                    // Remove the processed bundle from the buffer
                                    _auditLogBufferRepository.Delete(auditBundleBuffer);
                                    this.Log(new LogEntry(LoggingEventType.Information, "Removed card audit from buffer"));
                                }
                                else
                                {
                                    // Regular controller audit processing
                                    if ((lastDoorId != auditBundleBuffer.DoorId) || (currentDoor == null))
                                    {
                                        // Reached when the door differs from the previous regular
                                        // bundle's, or when the cached door is null. For buffer
                                        // order 5, 5, 7, 5, the code loads door 5, reuses it,
                                        // loads door 7, then loads door 5 again. An unknown door
                                        // leaves currentDoor null, so it is looked up again for
                                        // each of its bundles.
                                        this.Log(new LogEntry(LoggingEventType.Information,
                                            $"Processing logs for door id : {auditBundleBuffer.DoorId}"));
                                        var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
                                        // Get can yield null for a door that is not in the system;
                                        // the check further down handles that case.
                                        currentDoor = doorRepository.Get(auditBundleBuffer.DoorId); // Get the door associated with the audit bundle
                                        // The door's latest bundle-type key is the one tried for
                                        // decryption below, and it is cached along with the door.
                                        bundleKey = _doorKeyManager.GetLatestDoorKeyBytes(auditBundleBuffer.DoorId, DoorKeyType.Bundle);
                                        lastDoorId = auditBundleBuffer.DoorId;
                                    }

                                    // Decrypt the audit bundle
                                    Models.OfflineLock.AuditBundle auditBundle;
                                    byte[] auditBundleBytes;
                                    // Decryption is tried first. Any exception, whether from a
                                    // wrong key, a missing key or data that is not encrypted,
                                    // falls back to deserializing the raw stored bytes. If that
                                    // fallback also throws, the per-bundle catch logs the error
                                    // and the entry stays in the buffer.
                                    try
                                    {
                                        auditBundleBytes = Cryptography.Decrypt(auditBundleBuffer.AuditBundle, bundleKey);
                                        auditBundle = new AuditBundleSerializer().Deserialize(auditBundleBytes);
                                    }
                                    catch (Exception decryptionError)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Debug, "Couldn't decrypt audit bundle. Assuming it's not encrypted. This is expected for controller audits."));
                                        auditBundleBytes = auditBundleBuffer.AuditBundle;
                                        auditBundle = new AuditBundleSerializer().Deserialize(auditBundleBytes);
                                    }

                                    // The start time is taken after decryption, so the logged
                                    // processing time covers only the save.
                                    var startTime = sw.ElapsedMilliseconds;
                                    this.Log(new LogEntry(LoggingEventType.Information, $"Saving audit bundle  | DoorId : {auditBundleBuffer.DoorId} | Elapsed Time {startTime}ms")); 
                                    // A missing door produces only a warning. The entry is still
                                    // deleted afterwards, so its audits are not saved.
                                    if(currentDoor == null)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Warning, $"  DoorID {auditBundleBuffer.DoorId} assigned to audit doesn't exist in system"));
                                    }
                                    else
                                    {
                                        // Save the decrypted audit logs
                                        await _auditLogManager.SaveLockAuditLogsAsync(auditBundle, currentDoor); 
                                    }

                                    var finishedTime = sw.ElapsedMilliseconds; // Calculate the finished time
                                    var processingTime = finishedTime - startTime;

                                    this.Log(new LogEntry(LoggingEventType.Information,
                                        $"Saved audit bundle | DoorID : {auditBundleBuffer.DoorId} | Processing Time: {processingTime}ms"));

                                    // Remove the processed bundle from the buffer
                                    _auditLogBufferRepository.Delete(auditBundleBuffer);
                                    this.Log(new LogEntry(LoggingEventType.Information, "Removed audit bundle from buffer"));
                                }
                            }
                            catch (Exception bundleError)
                            {
                                // The error is logged and the loop continues with the next
                                // buffered entry.
                                this.Log(new LogEntry(LoggingEventType.Error, "Error processing audit bundle", bundleError));
                            }
                        }
                        // This total covers the whole pass over the buffer, both the card and the
                        // regular entries.
                        this.Log(new LogEntry(LoggingEventType.Debug, $"Audit Log Buffer Processing Time (Controller): {sw.ElapsedMilliseconds}ms"));
                        sw.Stop();
                    }
                    catch (Exception processAuditLogBufferError)
                    {
                        // Only failures outside the per-bundle catch reach this point; the
                        // remaining entries of this run are not processed.
                        this.Log(processAuditLogBufferError);
                    }
                }
                finally
                {
                    // This pairs with the successful WaitAsync(0) above, so the next call can
                    // start a new run.
                    _auditLogBufferProcessingSemaphore.Release();
                }
            });
        }

        /// <summary>
        /// The reply to the controller is Success for every input that gets through the id parsing.
        /// The reported status only drives logging, message tracking and door audit events.
        /// </summary>
        protected override SytaroProtobuf.OfflineLockStatusResponse HandleOfflineLockStatusCommand(Guid controllerGuid,
            SytaroProtobuf.OfflineLockStatusCommand command)
        {
            var response = new SytaroProtobuf.OfflineLockStatusResponse
            {
                Response = new SytaroProtobuf.LockMessageResponse { Response = SytaroProtobuf.LockMessageResponse.Types.Response.Success }
            };

            var messageId = Guid.Empty;

            // new Guid(byte[]) needs exactly 16 bytes, so a UUID shorter than 16 bytes makes the
            // constructor throw. Longer ones are cut to their first 16 bytes.
            var messageIdBytes = command.LockMessage.Uuid.ToByteArray().Take(16).ToArray();
            messageId = new Guid(messageIdBytes);

            // An all-zero id skips tracking and status handling entirely, but the controller still
            // gets a Success reply.
            if (messageId == Guid.Empty)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"Controller sent a default message id: {messageId}"));
                return response;
            }

            // The hex form is used only in the log line below.
            var messageIdString = SerializationHelper.ByteArrayToHexString(messageIdBytes);

            this.Log(new LogEntry(LoggingEventType.Verbose,
                $"Offline Lock Communication Status From {command.CommsStatus.BluetoothAddress} (MessageUUID:{messageIdString}) - Status:{command.CommsStatus.Response} - MessageUnion:{command.CommsStatus.CurrentMessageUnionNumber} of {command.CommsStatus.TotalMessageUnionCount} "));

            // Tracking is updated for every status before the switch, including the statuses that
            // are only logged.
            _lockMessageTrackingManager.UpdateMessageCommResponse(messageId, command.CommsStatus);

            // This source context is passed to the door audit events written for busy, canceled,
            // failure and unknown statuses.
            var contextSource = new SourceContext()
            {
                Name = "BLE Event",
                ContextType = Core.Context.ContextType.SystemAction
            };

            switch (command.CommsStatus.Response)
            {
                // Only Success hands the message on for further handling, keyed by the parsed
                // message id and the sending controller.
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.Success:
                    handleOfflineLockMessageResponse(messageId, controllerGuid, command);
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.BleInit:
                    this.Log(new LogEntry(LoggingEventType.Debug, "BLE_INIT  lock " + command.LockMessage.BluetoothAddress));
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.BleConnected:
                    // These counters are zeroed on every BLE connected report. They are fields of
                    // the manager itself, not kept per lock.
                    AuditBundleCounter = 0;
                    TotalBundles = 0;
                    this.Log(new LogEntry(LoggingEventType.Debug, $"BLE_CONNECTED  lock {command.LockMessage.BluetoothAddress}"));
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.BleAuthenticated:
                    this.Log(new LogEntry(LoggingEventType.Debug, $"BLE_AUTHENTICATED  lock {command.LockMessage.BluetoothAddress}"));
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.BleMtuNegotiated:
                    this.Log(new LogEntry(LoggingEventType.Debug, $"BLE_MTU_NEGOTIATED  lock {command.LockMessage.BluetoothAddress}"));
                    break;
                // Busy, canceled and failure statuses are logged and also recorded as an audit
                // event on the matching door. Init, authenticated and MTU statuses are only
                // logged.
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.BleBusy:
                    this.Log(new LogEntry(LoggingEventType.Warning, $"BLE_BUSY  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(contextSource, EventCodes.REMOTE_LOCKSTATUS_BLE_BUSY, command.LockMessage.BluetoothAddress);
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.BleCanceled:
                    this.Log(new LogEntry(LoggingEventType.Warning, $"BLE_CANCELED  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(contextSource, EventCodes.REMOTE_LOCKSTATUS_BLE_CANCELED, command.LockMessage.BluetoothAddress);
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.FailureInvalidKeys:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_INVALID_KEYS  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(contextSource, EventCodes.REMOTE_LOCKSTATUS_FAILURE_INVALID_KEYS, command.LockMessage.BluetoothAddress);
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.FailureTryagain:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_TRYAGAIN  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(contextSource, EventCodes.REMOTE_LOCKSTATUS_FAILURE_TRYAGAIN, command.LockMessage.BluetoothAddress);
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.FailureStop:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_STOP  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(contextSource, EventCodes.REMOTE_LOCKSTATUS_FAILURE_STOP, command.LockMessage.BluetoothAddress);
                    break;
                case SytaroProtobuf.LockMessageCommResponse.Types.Response.FailureNotInRange:
                    this.Log(new LogEntry(LoggingEventType.Error, $"FAILURE_NOT_IN_RANGE  lock {command.LockMessage.BluetoothAddress}"));
                    SaveOfflineLockStatusAsAuditLog(contextSource, EventCodes.REMOTE_LOCKSTATUS_FAILURE_NOT_IN_RANGE, command.LockMessage.BluetoothAddress);
                    break;
                // Any status not listed above, including enum values added later, is recorded as a
                // generic communication error event.
                default:
                    this.Log(new LogEntry(LoggingEventType.Error,
                        $"Error communicating with lock {command.LockMessage.BluetoothAddress} - Response: {command.CommsStatus.Response}"));
                    SaveOfflineLockStatusAsAuditLog(contextSource, EventCodes.REMOTE_LOCKSTATUS_COMM_ERROR, command.LockMessage.BluetoothAddress);
                    break;
            }

            return response;
        }

        /// <summary>
        /// Maps a lock's BLE address to a door through the door extended properties, then logs the
        /// event against that door. When no properties or no door match, it returns without writing
        /// anything.
        /// </summary>
        private void SaveOfflineLockStatusAsAuditLog(ISourceContext sourceContext, EventCode eventCode, string bluetoothAddress)
        {
            var doorExtendedPropertiesRepository = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
            var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

            // A null address becomes empty, and embedded NUL characters are removed before lookup.
            // For example, "AA:BB\0\0" becomes "AA:BB".
            bluetoothAddress = (bluetoothAddress ?? string.Empty).Replace("\0", "");
            var doorExtendedPropertiesIfExist = doorExtendedPropertiesRepository.GetDoorExtendedPropertiesForBLEAddress(bluetoothAddress);
            if (doorExtendedPropertiesIfExist == null)
                return;

            var doorIfExist = doorRepository.Get(doorExtendedPropertiesIfExist.DoorId);
            if (doorIfExist == null)
                return;

            // The event is logged with the door that was found, under the given source context and
            // event code.
            _auditLogManager.LogRemoteDoorEvent(sourceContext, eventCode, doorIfExist);
        }

        /// <summary>
        /// The response starts as Failure and becomes Success only when the controller is found and
        /// has at least one online door.
        /// </summary>
        protected override SytaroProtobuf.SetReaderBLEAddressResponse HandleSetReaderBLEAddressCommand(Guid controllerGuid,
            SytaroProtobuf.SetReaderBLEAddressCommand command)
        {
            var response = new SytaroProtobuf.SetReaderBLEAddressResponse()
            {
                Response = SytaroProtobuf.SetReaderBLEAddressResponse.Types.Response.Failure
            };

            Controller controller = GetControllerByControllerGuid(controllerGuid);

            if(controller != null)
            {
                var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
                // Only online doors of this controller are considered; other door types are
                // filtered out.
                var doors = doorRepository.GetDoorsWithController(controller.ControllerId)
                    .Where(x => x.DoorType == DoorType.Online).ToList();

                // Both addresses go to the first online door in repository order; any other online
                // doors of the controller are not updated.
                if (doors.Count > 0 && doors.FirstOrDefault() is Door firstDoor)
                {
                    _doorManager.UpdateBluetoothAddresses(doors.First().DoorId,
                        new List<string>() { command.BluetoothAddress1, command.BluetoothAddress2 });
                    response.Response = SytaroProtobuf.SetReaderBLEAddressResponse.Types.Response.Success;
                }
            }

            return response;
        }

        public override IList<AdvertisementDataContext> GetAdvDataContexts()
        {
            // ToList copies the cache into a new list, so callers who change the result leave the
            // cache untouched.
            return _advertisementDataContextCache.Cache.ToList();
        }

        public override async Task<bool> UpdateFirmwareAsync(Guid controllerGuid, byte[] bytes)
        {
            Controller controller = GetControllerByControllerGuid(controllerGuid);

            // With a 500,000-byte chunk size, a 1,200,000-byte image gives chunkCount = ceil(2.4)
            // = 3, with chunks of 500,000, 500,000 and 200,000 bytes.
            var chunkSize = 500000;

            var numBytes = bytes.Count();
            var chunkCount = (int)Math.Ceiling(numBytes / (double)chunkSize);
            var iteration = 0;

            // Failures are counted across the whole upload, not per chunk, so three failures on
            // any mix of chunks end the transfer.
            var maxFailedAttemptsCount = 3;
            var failedAttempts = 0;
            var stopped = false;

            var md5Hash = "";
            // The MD5 of the full image, as hex, is sent with every chunk.
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(bytes);
                md5Hash = SerializationHelper.ByteArrayToHexString(hash);
            }

            // The sender reads iteration each time it is called. Because the receiver advances
            // iteration only on success, a retry resends the same chunk.
            Func<SytaroProtobuf.ControllerCommand, SytaroProtobuf.ControllerCommand> sender = (
                    SytaroProtobuf.ControllerCommand cmd) =>
            {
                // Skip and Take walk the array from the start on every call. The last chunk holds
                // whatever remains and can be shorter than chunkSize.
                var bytesToSend = bytes.Skip(iteration * chunkSize).Take(chunkSize).ToArray();

                var setFirmwareCommand = new SytaroProtobuf.FirmwareUpgradeCommand();
                setFirmwareCommand.ChunkBytes = Google.Protobuf.ByteString.CopyFrom(bytesToSend);
                setFirmwareCommand.ChunkNum = iteration;
                setFirmwareCommand.ChunkCount = chunkCount;
                setFirmwareCommand.Md5Hash = md5Hash;

                cmd.FirmwareUpgradeCommand = setFirmwareCommand;

                return cmd;
            };

            Func<SytaroProtobuf.ControllerResponse, bool> receiver = (SytaroProtobuf.ControllerResponse resp) =>
            {
                // A response with no FirmwareUpgradeResponse counts as a failure too, because a
                // null value is not equal to Success.
                if (resp.FirmwareUpgradeResponse?.Response != SytaroProtobuf.FirmwareUpgradeResponse.Types.Response.Success) {
                    failedAttempts += 1;

                    // FailureStop ends the upload at once, whatever the count. Setting stopped
                    // lets the caller tell a failed end apart from a normal end, since both return
                    // false here.
                    if (failedAttempts >= maxFailedAttemptsCount || resp.FirmwareUpgradeResponse?.Response == SytaroProtobuf.FirmwareUpgradeResponse.Types.Response.FailureStop)
                    {
                        stopped = true;
                        return false;
                    }
                    else
                    {
                        return true; // Will retry the same request
                    }
                }

                // The index advances only after a success. With three chunks, successes on chunks
                // 0 and 1 return true, and a success on chunk 2 makes iteration 3 and returns
                // false.
                iteration += 1;

                // SendCommands sends again while this returns true: the next chunk, until all are sent.
                return iteration < chunkCount;
            };

            var sendSuccess = await base.SendCommands(controller, sender, receiver);

            // The upload counts as done only if SendCommands reports success and the receiver
            // never stopped it.
            return (sendSuccess && !stopped);
        }

        public override async Task<bool> PushCredentialInfoAsync()
        {
            // The guids come from the base class's list of currently connected controllers; the
            // count is logged below.
            var guids = base.GetConnectedControllerGuids();

            this.Log(new LogEntry(LoggingEventType.Debug, $"Found {guids.Count()} connected controllers to push credentials to"));
			
            var pushTask = Task.CompletedTask;

            // The pool is updated and the push task started under the same lock. An await is not
            // allowed inside a lock, so the task is captured here and awaited afterwards.
            lock (_credentialInfoPushPoolLock)
            {
                _credentialInfoPushPool.AddRange(guids);
                // Distinct drops controllers that are already queued. For example, a pool of [A,
                // B] plus connected [B, C] becomes [A, B, C].
                _credentialInfoPushPool = _credentialInfoPushPool.Distinct().ToList();

                pushTask = StartControllerPushTaskAsync();
            }

            // An exception from the push task surfaces here. Otherwise the method returns true.
            await pushTask;

            return true;
        }
    }
}
