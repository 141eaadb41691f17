/*
 * Sends work to connected access controllers over a command/response exchange: firmware images,
 * credential batches, online door info, connector configuration and Bluetooth scan requests. Each
 * send builds a sender delegate that fills a ControllerCommand and a receiver delegate that reads
 * the ControllerResponse, then hands both to SendCommands. The two delegates share captured locals
 * such as chunk or batch counters, so each response decides what the next command carries.
 * Credential, online door and connector pushes are queued per controller guid in three locked
 * pools, and one background task drains all three. The door command overrides at the end only
 * delegate to the matching Send methods.
 */
using Models.AcsController;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Server.Cache;
using Sytaro.Communication.Server.Extensions;
using Sytaro.Communication.Server.Utilities;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Managers;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Business.Contracts;
using Sytaro.Business.Contracts.ServiceContracts;
using Google.Protobuf.WellKnownTypes;
using Enum = System.Enum;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Server;
using Sytaro.Data.Contexts;
using System.Reactive;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Communication.Server.Handlers;
using Sytaro.Firmware.Common;
using Sytaro.Communication.Network;
namespace Sytaro.Communication.Server.Managers
{
    public partial class ControllerCommandManager : ControllerCommandManagerBase, ILoggable
    {
        #region Public

        /// <summary>
        /// Sends firmware to the controller in chunks.
        /// </summary>
        /// <param name="controllerGuid">Controller that is connecting to the server.</param>
        /// <param name="bytes">Firmware to be sent to the controller.</param>
        /// <returns>Whether the SendCommand statement worked.</returns>
        public override async Task<bool> UpdateFirmwareAsync(Guid controllerGuid, byte[] bytes)
        {
            // Splits the image into fixed-size chunks and sends one chunk per command; the
            // receiver advances iteration after each FirmwareSendComplete, so the next call to the
            // sender copies the next slice.
            Controller controller = GetControllerByControllerGuid(controllerGuid);

            int chunkSize = 500000;           //Chunks bytearray in chunks of this many bytes.
            int numBytes = bytes.Count();     //Total number of bytes in the file.
            // Rounds up so a partial last chunk still counts: 1,200,000 bytes / 500,000 = 2.4,
            // giving 3 chunks; an empty array gives 0 chunks.
            int chunkCount = (int)Math.Ceiling((double)numBytes / (double)chunkSize);  //Calculates the number of chunks.
            int iteration = 0;
            int maxFailedAttemptsCount = 3;
            int failedAttempts = 0;
            bool stopped = false;   //Handles the stopped variable locally for this method call

            // The hash is computed once over the whole image, so every chunk command carries the
            // same value along with the same count, size and total.
            String md5Hash = "";
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                md5Hash = md5.ComputeHash(bytes).ByteArrayToHexString();

            //Creates a function for what to send
            Func<ControllerCommand, ControllerCommand> sender = (cc) =>
            {
                #region set ControllerCommand - UpdateFirmwareCommand implementation

                //SENDS FIRMWARE TO THE CONTROLLER IN CHUNKS

                cc.UpdateFirmwareCommand = new UpdateFirmwareCommand();
                cc.UpdateFirmwareCommand.ChunkCount = (UInt32)chunkCount;  //Total number of chunks in the file.
                cc.UpdateFirmwareCommand.ChunkSize = (UInt32)chunkSize;    //Chunk size in bytes. Can be zero if it is a total firmware send.
                cc.UpdateFirmwareCommand.TotalSize = (UInt32)numBytes;     //The total number of bytes in the file being sent.
                cc.UpdateFirmwareCommand.MD5Hash = md5Hash;   //A 128 character hexadecimal hash of the file content.
                // The offset is iteration * chunkSize and the length is capped by the bytes left:
                // for 1,200,000 bytes the third chunk (iteration 2) starts at 1,000,000 and takes
                // Math.Min(500000, 200000) = 200,000 bytes.
                cc.UpdateFirmwareCommand.Data = Google.Protobuf.ByteString.CopyFrom(bytes, iteration * chunkSize, Math.Min(chunkSize, numBytes  - (iteration * chunkSize)));

                #endregion set for UpdateFirmwareCommand Implementation 

                return cc;
            };

            //Creates a function on what to do with the response
            Func<ControllerResponse, bool> receiver = (cr) =>
            {
                #region receive ControllerRespone - UpdateFirmwareResponse implementation 

                if (cr.UpdateFirmwareResponse != null)  //Confirm that cr.UpdateFirmwareResponse isn't empty
                {
                    // Only FirmwareSendComplete moves the transfer forward; every other state
                    // reaches the default branch and returns false.
                    switch (cr.UpdateFirmwareResponse.State)
                    {
                        #region State.FirmwareSendComplete

                        case (UpdateFirmwareResponse.Types.UpdateFirmwareResponseChunkState.FirmwareSendComplete):  //If it gets a success
                            {
                                if (iteration == 0)  //0 here is the muu id indicating the firmwareId and firmware Version
                                {
                                    //Getting the controller recently updated but the UpdateFirmwareResponse didn't receive the correct version because they were
                                    //already written to the dll yet. Thus get the new firmware version once the controller successfully updates the firmware.
                                    using (var accessLayer = new CommonModelContext())
                                    {
                                        var repository = new ControllerRepository();
                                        // The controller is read again by guid through a new
                                        // context, so the versions are written to a fresh database
                                        // row and not to the controller object looked up at the
                                        // start of this method.
                                        Controller latestControllerUpdate = repository.GetAsQueryable(accessLayer).SingleOrDefault(c => (c.ControllerGuid == controllerGuid));

                                        //Update the controller's firmware version.
                                        if (latestControllerUpdate != null)
                                        {
                                            // The version numbers come from the response itself
                                            // and are stored as soon as the first chunk is
                                            // acknowledged.
                                            latestControllerUpdate.FirmwareMajorVersion = cr.UpdateFirmwareResponse.MajorVersion;
                                            latestControllerUpdate.FirmwareMinorVersion = cr.UpdateFirmwareResponse.MinorVersion;
                                            latestControllerUpdate.FirmwareBuildVersion = cr.UpdateFirmwareResponse.BuildVersion;

                                            repository.Update(latestControllerUpdate);
                                            accessLayer.SaveChanges();
                                        }

                                        // Push new firmware version to the GCM if the controller is part of a site. Otherwise, the updated firmware version will be passed
                                        // back to the GCM when the sites config it pushed to the server and does an insert or update.
                                        if (latestControllerUpdate.SiteId != null && Globals.IsOnline)
                                        {
                                            // A failure to reach the sync service is only logged
                                            // at Debug level; it does not change what the receiver
                                            // returns, so the chunk transfer goes on.
                                            try
                                            {
                                              ApiSyncServiceProxy.GetInstance().SendControllerFirmwareVerion(latestControllerUpdate.ControllerGuid, (int)latestControllerUpdate.FirmwareMajorVersion, (int)latestControllerUpdate.FirmwareMinorVersion, (int)latestControllerUpdate.FirmwareBuildVersion);
                                            }
                                            catch (Exception ex)
                                            {
                                                this.Log(LoggingEventType.Debug, "Error sending updated controller firmware version to console using ApiSyncService. Ex: " + ex.Message);
                                            }
                                        }
                                    }
                                }

                                // With 3 chunks the receiver returns true after the first and
                                // second acknowledgements (1 < 3, 2 < 3) and false after the third
                                // (3 < 3).
                                iteration++;    //Move to the next chunk once this one completes.
                                return iteration < chunkCount;   //True makes SendCommands send again, now with the next chunk.
                            }
                        #endregion

                        #region default

                        // Any state other than FirmwareSendComplete returns false without
                        // advancing iteration.
                        default:
                            return false;

                            #endregion
                    }
                }
                else
                {
                    return false;
                }

                #endregion receive for UpdateFirmwareResponse Implemenation
            };

            // The result is whatever SendCommands reports, combined with the local stopped flag.
            bool sendSuccess = await SendCommands(controller, sender, receiver);

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Queues every connected controller for a credential push and waits for the shared push
        /// task, which also drains the door info and connector pools; it returns true whatever the
        /// individual pushes report.
        /// </summary>
        public override async Task<bool> PushCredentialInfoAsync()
        {
            var guids = GetConnectedControllerGuids();
            this.Log(new LogEntry(LoggingEventType.Information, $"Found {guids.Count()} connected controllers to push credentials to"));

            // Fills the credential cache before queueing when it is empty, so the background push
            // does not start from an empty cache.
            if (_userCredentialInfoCacheManager.Items.Count == 0)
                await _userCredentialInfoCacheManager.InitializeAsync();

            Task task;
            // Adding, removing duplicates and starting the task happen under the pool lock, so two
            // callers cannot interleave their additions to this pool.
            lock (_credentialInfoPushPoolLock)
            {
                _credentialInfoPushPool.AddRange(guids);
                _credentialInfoPushPool = _credentialInfoPushPool.Distinct().ToList();

                task = StartControllerPushTaskAsync();
            }

            // If a push run was already in progress, this awaits that same task;
            // StartControllerPushTaskAsync sets runAgain, so the running loop makes another pass
            // and picks up the guids just added.
            await task;

            return true;
        }

        /// <summary>
        /// Same queue-and-await pattern as PushCredentialInfoAsync, applied to the online door info
        /// pool.
        /// </summary>
        public override async Task<bool> PushOnlineDoorInfoAsync()
        {
            var guids = GetConnectedControllerGuids();

            Task task;
            lock (_onlineDoorInfoPushPoolLock)
            {
                _onlineDoorInfoPushPool.AddRange(guids);
                _onlineDoorInfoPushPool = _onlineDoorInfoPushPool.Distinct().ToList();

                task = StartControllerPushTaskAsync();
            }

            await task;

            return true;
        }

        /// <summary>
        /// Same queue-and-await pattern, applied to the connector configuration pool.
        /// </summary>
        public override async Task<bool> ConfigureConnectorsAsync()
        {
            var guids = GetConnectedControllerGuids();

            Task task;
            lock (_configureConnectorsPoolLock)
            {
                _configureConnectorsPool.AddRange(guids);
                _configureConnectorsPool = _configureConnectorsPool.Distinct().ToList();

                task = StartControllerPushTaskAsync();
            }

            await task;

            return true;
        }

        /// <summary>
        /// Queues one controller; the task returned by StartControllerPushTaskAsync is not awaited,
        /// so the call returns at once while the push runs in the background.
        /// </summary>
        private void AddControllerGuidToCredentialInfoPushPool(Guid controllerGuid)
        {
            lock (_credentialInfoPushPoolLock)
            {
                _credentialInfoPushPool.Add(controllerGuid);
                _credentialInfoPushPool = _credentialInfoPushPool.Distinct().ToList();

                StartControllerPushTaskAsync();
            }
        }

        /// <summary>
        /// Single-controller counterpart for the online door info pool, also returning without
        /// waiting for the push.
        /// </summary>
        private void AddControllerGuidToOnlineDoorInfoPushPool(Guid controllerGuid)
        {
            lock (_onlineDoorInfoPushPoolLock)
            {
                _onlineDoorInfoPushPool.Add(controllerGuid);
                _onlineDoorInfoPushPool = _onlineDoorInfoPushPool.Distinct().ToList();

                StartControllerPushTaskAsync();
            }
        }

        /// <summary>
        /// Single-controller counterpart for the connector configuration pool, also returning
        /// without waiting for the push.
        /// </summary>
        private void AddControllerGuidToConfigureConnectorsPool(Guid controllerGuid)
        {
            lock (_configureConnectorsPoolLock)
            {
                _configureConnectorsPool.Add(controllerGuid);
                _configureConnectorsPool = _configureConnectorsPool.Distinct().ToList();

                StartControllerPushTaskAsync();
            }
        }

        #endregion

        #region IO Config pushes
        /// <summary>
        /// The base implementation sends nothing and reports false; it is virtual, so a derived
        /// class can supply a real IO configuration push.
        /// </summary>
        internal virtual async Task<bool> TryPushIOConfigToControllerAsync(Guid controllerGuid)
        {
            return await Task.FromResult(false);
        }
        #endregion

        #region Scan Request pushes

        /// <summary>
        /// Asks a controller to run a Bluetooth scan, first checking that its firmware version
        /// supports scanning; any exception is caught and reported as false.
        /// </summary>
        internal async Task<bool> TryPushScanRequestToControllerAsync(Guid controllerGuid)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"BLE scan start (ControllerGuid: {controllerGuid})"));
            bool sendSuccess = false;
            bool stopped = false;
            try
            {
                var controller = GetControllerByControllerGuid(controllerGuid);
                // For controllers below the minimum scanning version, a warning with the current
                // version is logged and false is returned before anything is sent.
                if (!controller.SupportsScanning())
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, "******************************************Controller " + controller.Name + " has firmware version " +
                               $"{controller.FirmwareMajorVersion}.{controller.FirmwareMinorVersion}.{controller.FirmwareBuildVersion}. " +
                               "It does not support scanning. Must be version " + ControllerExtensions.MIN_CONTROLLER_VERSION_TO_SCAN_STRING + " or greater.******************************************"));
                    return false;
                }

                // Clears the cached advertisement data tied to this controller before the scan
                // command goes out.
                _advertisementDataContextCache.RemoveAllConnectedToController(controller.ControllerId);

                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    // The command asks for a 15 second scan that may restart on its own, with
                    // results purged after 60 seconds.
                    cc.BleScanCommand = new BLE_ScanCommand();
                    cc.BleScanCommand.AllowAutoRestart = true;
                    cc.BleScanCommand.ScanSeconds = 15;
                    cc.BleScanCommand.PurgeAfterSeconds = 60;

                    return cc;
                };

                //Creates a function on what to do with the response
                Func<ControllerResponse, bool> receiver = (cr) =>
                {

                    // A response without a BleScanResponse returns false; a Success result returns
                    // true and any other result logs its status name and returns false.
                    if (cr.BleScanResponse != null)
                    {
                        switch (cr.BleScanResponse.OperationResult)
                        {
                            case (BleScanOperationResult.Success):
                                {
                                    this.Log(new LogEntry(LoggingEventType.Debug, $"Successfully updated firmware to {cr.BleScanResponse.BleScanOperation}.{cr.BleScanResponse.BleScanStatusType}.")); //Logs the success

                                    stopped = true;

                                    return true;
                                }
                            default:
                                {
                                    this.Log(new LogEntry(LoggingEventType.Warning, $"Send for controller {controllerGuid} failed with status {Enum.GetName(typeof(BleScanOperationResult), cr.BleScanResponse.OperationResult)}"));

                                    stopped = true;

                                    return false;
                                }
                        }
                    }
                    else
                    {
                        return false;
                    }
                };

                this.Log(new LogEntry(LoggingEventType.Debug, $"BLE scan sending (ControllerGuid: {controllerGuid})"));
                // The sender and receiver built above are passed to SendCommands together, and the
                // result is logged before it is returned.
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Debug, $"BLE scan completed (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                // The exception message is logged and the method reports failure rather than
                // throwing.
                this.Log($"Exception when trying to send ConnectorConfig info - " + e.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }
        #endregion

        #region Private

        /// <summary>
        /// Runs at most one push loop at a time: while ControllerPushTask is still running, a new
        /// request only sets runAgain and gets back the same task.
        /// </summary>
        private Task StartControllerPushTaskAsync()
        {
            if (ControllerPushTask != null && !ControllerPushTask.IsCompleted)
            {
                // Setting runAgain makes the running loop make at least one more full pass, so
                // guids added after its drains have started are not left in the pools.
                runAgain = true;
                return ControllerPushTask;
            }

            var task = Task.Run(async () =>
            {
                // runAgain is set before the loop and cleared at the top of each pass; any request
                // that arrives during a pass sets it again and causes another pass.
                runAgain = true;
                while (runAgain)
                {
                    runAgain = false;
                    try
                    {
                        await Task.Delay(1000);   //Pushing Credentials immediately could interfere with console publishes. Add a delay before actually pushing

                        // The three pools are drained one after another in a fixed order:
                        // credentials, then online door info, then connector configuration.
                        await PushCredentialInfosAsync();

                        await PushOnlineDoorInfosAsync();

                        await PushConfigureConnectorsAsync();
                    }
                    catch (Exception e)
                    {
                        // An exception skips the rest of the current pass, for example the door
                        // info and connector drains after a credential failure, and is only
                        // logged; the loop still repeats if runAgain was set.
                        this.Log(e);
                    }

                    // Cleared at the end of each pass, so a request that comes in afterwards
                    // starts a new task instead of joining this one.
                    ControllerPushTask = null;
                }

                return Unit.Default;
            });

            // The task is stored only after Task.Run returns, and the running task clears the same
            // field at the end of each pass.
            ControllerPushTask = task;

            return task;
        }

        /// <summary>
        /// Takes guids from the front of the credential pool one at a time until the pool is empty,
        /// pushing each to its controller.
        /// </summary>
        private async Task PushCredentialInfosAsync()
        {
            bool getAnother = true;
            while (getAnother)
            {
                Guid guid = Guid.Empty;
                // The lock is held only to take one guid, not during the await, so other callers
                // can add guids while a push is in progress.
                lock (_credentialInfoPushPoolLock)
                {
                    if (_credentialInfoPushPool.Count > 0)
                    {
                        guid = _credentialInfoPushPool.FirstOrDefault();
                        _credentialInfoPushPool.RemoveAt(0);
                    }
                }

                // Guid.Empty means the pool was empty when checked, and no push is made.
                if (guid != Guid.Empty)
                {
                    await PushCredentialInfoToControllerAsync(guid);
                }

                // The count is read again under the lock after each push, so guids added during
                // the await are handled in this same drain.
                lock (_credentialInfoPushPoolLock)
                {
                    if (_credentialInfoPushPool.Count > 0)
                    {
                        getAnother = true;
                    }
                    else
                    {
                        getAnother = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same drain loop as PushCredentialInfosAsync, applied to the online door info pool and
        /// its lock.
        /// </summary>
        private async Task PushOnlineDoorInfosAsync()
        {
            bool getAnother = true;
            while (getAnother)
            {
                Guid guid = Guid.Empty;
                lock (_onlineDoorInfoPushPoolLock)
                {
                    if (_onlineDoorInfoPushPool.Count > 0)
                    {
                        guid = _onlineDoorInfoPushPool.FirstOrDefault();
                        _onlineDoorInfoPushPool.RemoveAt(0);
                    }
                }

                if (guid != Guid.Empty)
                {
                    await PushOnlineDoorInfoToControllerAsync(guid);
                }

                lock (_onlineDoorInfoPushPoolLock)
                {
                    if (_onlineDoorInfoPushPool.Count > 0)
                    {
                        getAnother = true;
                    }
                    else
                    {
                        getAnother = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same drain loop, applied to the connector configuration pool and its lock.
        /// </summary>
        private async Task PushConfigureConnectorsAsync()
        {
            bool getAnother = true;
            while (getAnother)
            {
                Guid guid = Guid.Empty;
                lock (_configureConnectorsPoolLock)
                {
                    if (_configureConnectorsPool.Count > 0)
                    {
                        guid = _configureConnectorsPool.FirstOrDefault();
                        _configureConnectorsPool.RemoveAt(0);
                    }
                }

                if (guid != Guid.Empty)
                {
                    await PushConfigureConnectorsToControllerAsync(guid);
                }

                lock (_configureConnectorsPoolLock)
                {
                    if (_configureConnectorsPool.Count > 0)
                    {
                        getAnother = true;
                    }
                    else
                    {
                        getAnother = false;
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the credential cache is usable before a push: an empty CardUpdateCache is
        /// initialised, and a size that differs from the active credential count is logged and
        /// raises the discrepancy event.
        /// </summary>
        internal virtual async Task PrepareCache()
        {
            // The expected count is requested on every call, even when the cache turns out to be
            // empty and is initialised instead of compared.
            var expectedCredentialCount = _cardService.GetActiveCredentialCount();
            if (_userCredentialInfoCacheManager.CardUpdateCache.Count == 0)
            {
                await _userCredentialInfoCacheManager.InitializeAsync();
            }
            else if (_userCredentialInfoCacheManager.CardUpdateCache.Count != expectedCredentialCount)
            {
                // The cache is left as it is; raising the discrepancy event is the only reaction
                // here.
                this.Log(new LogEntry(LoggingEventType.Warning, $"Credential cache size does not match expected credential count.  Cache {_userCredentialInfoCacheManager.Items.Count} Expected {expectedCredentialCount}. "));
                _userCredentialInfoCacheManager.RaiseCardUpdateCacheDiscrepancyEvent();
            }
        }

        /// <summary>
        /// Returns every cached credential whatever the guid; it is virtual, so a derived class can
        /// narrow the list per controller.
        /// </summary>
        internal virtual CredentialInfo[] GetCredentialInfosForController(Guid controllerGuid)
        {
            return _userCredentialInfoCacheManager.Items.ToArray();
        }
        /// <summary>
        /// The base version only logs a warning when an upsert command targets a controller below
        /// the minimum upsert version, and returns the command unchanged.
        /// </summary>
        internal virtual PushCredentialInfoCommand ModifyPushCredentialInfoCommand(PushCredentialInfoCommand command, Guid controllerGuid)
        {
            var controller = GetControllerByControllerGuid(controllerGuid);

            if (command.IsUpsert && !controller.SupportsUpserts())
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "******************************************Controller " + controller.Name + " has firmware version " +
                               $"{controller.FirmwareMajorVersion}.{controller.FirmwareMinorVersion}.{controller.FirmwareBuildVersion}." +
                               "It does not support upserts. Must be version " + ControllerExtensions.MIN_CONTROLLER_VERSION_TO_UPSERT_STRING + " or greater.******************************************"));
            }

            return command;
        }
        /// <summary>
        /// Sends the credentials in batches of up to 500 records per command; the captured start
        /// and iteration only move forward when the controller answers Success.
        /// </summary>
        internal virtual async Task<bool> DoPushCredentialInfoToControllerAsync(Guid controllerGuid, CredentialInfo[] infos)
        {
            var controller = GetControllerByControllerGuid(controllerGuid);

            int start = 0;
            int count = 500; //chunks array in chunks of this many records.
            // For 1,234 credentials this gives ceiling(1234 / 500) = 3 batches; for none it gives
            // 0.
            var pushTotal = (int)Math.Ceiling((double)infos.Count() / count);
            int iteration = 0;
            int maxFailedAttemptsCount = 3;
            int failedAttempts = 0;

            bool sendSuccess = false;
            bool stopped = false;
            try
            {
                this.Log($"Ready to send a total of {infos.Count()} UserCredentials to controller {controller.Name} ");

                //Creates a function for what to send
                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    #region set ControllerCommand - PushCredentialInfoCommand implementation

                    //CREATE CARD RECORDS, PIN RECORDS ON THE CONTROLLER

                    //Number of records to send. Pushes records in chunks
                    int numRecordsToSend = ((count > infos.Count() - start) ? infos.Count() - start : count); //Don't send more than or less than what's declared in `count` unless there are less records to send.

                    // Batch sizes come from the remaining count: with 1,234 records and start at
                    // 1,000, min(500, 234) = 234 records go out, indices 1,000 to 1,233.
                    cc.PushCredentialInfoCommand = new PushCredentialInfoCommand();
                    cc.PushCredentialInfoCommand.CredentialInfoCount = (uint)numRecordsToSend;

                    for (int i = start; i < start + numRecordsToSend; i++)
                    {
                        cc.PushCredentialInfoCommand.CredentialInfos.Add(infos[i]);
                    }

                    // Called for its warning; the sender returns cc, so any command a derived
                    // override returned is not what gets sent.
                    var modifiedCommand = ModifyPushCredentialInfoCommand(cc.PushCredentialInfoCommand, controllerGuid);
                    return cc;

                    #endregion set ControllerCommand - PushCredentialInfoCommand implementation
                };

                //Creates a function on what to do with the response
                Func<ControllerResponse, bool> receiver = (cr) =>
                {
                    #region handle ControllerResponse - PushCredentialInfoResponse implementation

                    // start and iteration change only on Success, so if the sender is called again
                    // after a failure or a missing response, it rebuilds the same batch.
                    if (cr.PushCredentialInfoResponse != null)
                    {
                        switch (cr.PushCredentialInfoResponse.OperationResult)
                        {
                            case (BulkInfoOperationResult.Success) :
                                {
                                    // With no credentials one empty command is sent, and its
                                    // Success ends the push straight away.
                                    if (infos.Count() == 0)
                                    {
                                        this.Log($"Doing nothing as there are no credentials to send.");
                                        return true;
                                    }

                                    // Both counters advance together: after the first Success of a
                                    // 3-batch push, iteration is 1 and start is 500.
                                    iteration++; //Update the loop iteration count each time a batch completes successfully.

                                    start = start + count; //Move next position to send.

                                    // Returns true once every batch is acknowledged (iteration 3
                                    // of 3) and false after each earlier batch.
                                    if (iteration >= pushTotal)     //Checks to see if it has sent all the batches. If so return true.
                                    {
                                        this.Log($"Successfully sent {Enum.GetName(typeof(CommandType), cr.PushCredentialInfoResponse.CommandType)} command to {controllerGuid}.");

                                        return true; //Break out of the send if there is nothing more to send.
                                    }

                                    return false;
                                }
                            default:
                                {
                                    this.Log($"Send for controller {controllerGuid} failed with status {Enum.GetName(typeof(BulkInfoOperationResult), cr.PushCredentialInfoResponse.OperationResult)}");

                                    return false;
                                }
                        }
                    }
                    else
                    {
                        return false; //Need to keep sending to get a successful response.
                    }

                    #endregion handle ControllerResponse - PushCredentialInfoResponse implementation
                };

                this.Log(new LogEntry(LoggingEventType.Debug, $"PushUserCredentialInfoToController sending (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Debug, $"PushUserCredentialInfoToController completed (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Exception when trying to push credential info - {e.Message}", e));
                sendSuccess = false;
            }

            // stopped is not touched by the delegates in this method, so the result follows
            // sendSuccess.
            return sendSuccess && !stopped;
        }

        /// <summary>
        /// The cache is prepared first, then the list is taken from it, then the batches are sent,
        /// in that order.
        /// </summary>
        private async Task<bool> PushCredentialInfoToControllerAsync(Guid controllerGuid)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"PushUserCredentialInfoToController start (ControllerGuid: {controllerGuid})"));

            await PrepareCache();

            var infos = GetCredentialInfosForController(controllerGuid);

            return await DoPushCredentialInfoToControllerAsync(controllerGuid, infos);
        }
        /// <summary>
        /// Returns the first cache entry for an online door on this controller, or null if there is
        /// none; the context is disposed once the query has run.
        /// </summary>
        internal DoorUpdateInfoCache GetDoorUpdateInfoCacheForController(Controller controller)
        {
            using (var accessLayer = new CommonModelContext())
            {
                return _doorUpdateInfoCacheRepository.GetAsQueryable(accessLayer).Where(d => d.Door.DoorType == Sytaro.Core.Enums.DoorType.Online && d.Door.ControllerId == controller.ControllerId).FirstOrDefault();
            }
        }
        /// <summary>
        /// Returns every cache entry for offline doors on this controller, as a list that can be
        /// empty.
        /// </summary>
        internal List<DoorUpdateInfoCache> GetOfflineDoorUpdateInfoCachesForController(Controller controller)
        {
            using (var accessLayer = new CommonModelContext())
            {
                return _doorUpdateInfoCacheRepository.GetAsQueryable(accessLayer).Where(d => d.Door.DoorType == Sytaro.Core.Enums.DoorType.Offline && d.Door.ControllerId == controller.ControllerId).ToList();
            }
        }
        /// <summary>
        /// Sends the online door's message packages and unlock key to a controller, and on success
        /// goes on to the IO configuration and scan request pushes.
        /// </summary>
        private async Task<bool> PushOnlineDoorInfoToControllerAsync(Guid controllerGuid)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"PushOnlineDoorInfoToController start (ControllerGuid: {controllerGuid})"));

            bool sendSuccess = false;
            bool stopped = false;
            try
            {
                var controller = GetControllerByControllerGuid(controllerGuid);

                bool isDoor = false;
                RepeatedField<Models.AcsMpd.MessageUnionPackage> mups = new RepeatedField<Models.AcsMpd.MessageUnionPackage>();
                byte[] key = new byte[0];

                // When the controller has no online door or no stored LockUpdateInfo, isDoor stays
                // false and an empty OnlineDoorInfoUpdateCommand is sent.
                var duic = GetDoorUpdateInfoCacheForController(controller);
                if (duic != null && duic.LockUpdateInfo != null)
                {
                    isDoor = true;
                    // The stored bytes are parsed as a protobuf LockUpdateInfo, and its message
                    // packages are what the sender forwards.
                    Models.AcsMpd.LockUpdateInfo lui = Models.AcsMpd.LockUpdateInfo.Parser.ParseFrom(duic.LockUpdateInfo);

                    mups = lui.MessageUnionPackages;

                    // The key comes from the latest Unlock door key recorded for this cache entry.
                    var dk = _doorKeyManager.GetLatestDoorKey(duic.DoorUpdateInfoCacheId, Core.Enums.DoorKeyType.Unlock);

                    key = _doorKeyManager.GetKeyFromDoorKey(dk);
                }
                #region Loop to send 

                int maxFailedAttemptsCount = 3;
                int failedAttempts = 0;

                //Creates a function for what to send
                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    // A new command object is created on each call, so a repeated send does not
                    // add the packages a second time.
                    cc.OnlineDoorInfoUpdateCommand = new OnlineDoorInfoUpdateCommand();

                    if (isDoor)
                    {
                        List<Models.AcsController.MessageUnionPackage> mupList = new List<Models.AcsController.MessageUnionPackage>();
                        foreach (var mup in mups)
                        {
                            // Each package is serialized to bytes and wrapped in the controller
                            // protocol's own MessageUnionPackage type.
                            MessageUnionPackage newMup = new MessageUnionPackage
                            {
                                Mup = mup.ToByteString()
                            };

                            mupList.Add(newMup);
                        }

                        cc.OnlineDoorInfoUpdateCommand.MessageUnionPackages.AddRange(mupList);
                        cc.OnlineDoorInfoUpdateCommand.Key = Google.Protobuf.ByteString.CopyFrom(key);
                    };

                    return cc;
                };

                //Creates a function on what to do with the response
                Func<ControllerResponse, bool> receiver = (cr) =>
                {
                    if (cr.OnlineDoorInfoUpdateResponse != null)
                    {
                        switch (cr.OnlineDoorInfoUpdateResponse.OperationResult)
                        {
                            case (BulkInfoOperationResult.Success) :
                                {
                                    // An empty package list still ends the push with true, and
                                    // only a debug note is logged.
                                    if (mups.Count == 0)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Debug, $"Doing nothing as there are no mup to send."));
                                        return true;
                                    }

                                    this.Log(new LogEntry(LoggingEventType.Debug, $"Successfully sent {Enum.GetName(typeof(CommandType), cr.OnlineDoorInfoUpdateResponse.CommandType)} command to {controllerGuid}."));

                                    return true;
                                }
                            default:
                                {
                                    this.Log(new LogEntry(LoggingEventType.Warning, $"Send for controller {controllerGuid} failed with status {Enum.GetName(typeof(BulkInfoOperationResult), cr.OnlineDoorInfoUpdateResponse.OperationResult)}"));

                                    return false;
                                }
                        }
                    }
                    else
                    {
                        return false; //Need to keep sending to get a successful response.
                    }
                };

                #endregion Loop to send

                this.Log(new LogEntry(LoggingEventType.Debug, $"PushOnlineDoorInfoToController sending (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Debug, $"PushOnlineDoorInfoToController completed (ControllerGuid: {controllerGuid})- Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Exception when trying to push credential info - {e.Message}", e));
                sendSuccess = false;
            }

            if (sendSuccess && !stopped) //If the online door info push succeeds then push the IO Configuration and Scan request.
            {
                // The results of these two follow-up pushes are not used; the return value
                // reflects only the door info send.
                await TryPushIOConfigToControllerAsync(controllerGuid);

                await TryPushScanRequestToControllerAsync(controllerGuid);

            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Sends a ConnectorConfigCommand through SendCommands and reports true when the controller
        /// answers Success.
        /// </summary>
        private async Task<bool> PushConfigureConnectorsToControllerAsync(Guid controllerGuid)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"PushConfigureConnectorsToControllers start (ControllerGuid: {controllerGuid})"));

            bool sendSuccess = false;
            bool stopped = false;
            try
            {
                var controller = GetControllerByControllerGuid(controllerGuid);

                bool isDoor = false;
                RepeatedField<Models.AcsMpd.MessageUnionPackage> mups = new RepeatedField<Models.AcsMpd.MessageUnionPackage>();
                byte[] key = new byte[0];

                using (var accessLayer = new CommonModelContext())
                {
                }


                #region Loop to send 

                int maxFailedAttemptsCount = 3;
                int failedAttempts = 0;

                //Creates a function for what to send
                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    // A new ConnectorConfigCommand is created on each call; it is filled in only
                    // when isDoor is true.
                    cc.ConnectorConfigCommand = new ConnectorConfigCommand();

                    if (isDoor)
                    {
                        cc.ConnectorConfigCommand.ConnectorConfig = GetConnectorConfig();
                    };

                    return cc;
                };

                //Creates a function on what to do with the response
                Func<ControllerResponse, bool> receiver = (cr) =>
                {
                    if (cr.ConnectorConfigResponse != null)
                    {
                        switch (cr.ConnectorConfigResponse.OperationResult)
                        {
                            // A Success answer logs the command type and returns true; any other
                            // result logs its status name and returns false.
                            case (BulkInfoOperationResult.Success) :
                                {
                                    this.Log(new LogEntry(LoggingEventType.Debug, $"Successfully sent {Enum.GetName(typeof(CommandType), cr.ConnectorConfigResponse.CommandType)} command to {controllerGuid}."));

                                    return true;
                                }
                            default:
                                {
                                    this.Log(new LogEntry(LoggingEventType.Warning, $"Send for controller {controllerGuid} failed with status {Enum.GetName(typeof(BulkInfoOperationResult), cr.ConnectorConfigResponse.OperationResult)}"));

                                    return false;
                                }
                        }
                    }
                    else
                    {
                        return false; //Need to keep sending to get a successful response.
                    }
                };

                #endregion Loop to send

                this.Log(new LogEntry(LoggingEventType.Debug, $"PushConfigureConnectorsToControllers sending (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Debug, $"PushConfigureConnectorsToControllers completed (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                this.Log("Exception when trying to send ConnectorConfig info - " + e.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Currently returns the same default layout that GetDefaultConnectorConfig builds.
        /// </summary>
        private ConnectorConfig GetConnectorConfig()
        {
            return GetDefaultConnectorConfig();
        }

        private ConnectorConfig GetDefaultConnectorConfig()
        {
            // Builds one reader, one input and one output setting, each assigned to door index 0.
            ConnectorConfig cc = new ConnectorConfig();

            int aid = 0;


            //Set ReaderConfigOption           
            ConnectorConfig.Types.ReaderConfig rc = new ConnectorConfig.Types.ReaderConfig();
            rc.AssignedDoorIndex = aid;
            rc.ReaderConfigOption = ConnectorConfig.Types.ReaderConfig.Types.ReaderConfigOption.Enabled;
            cc.ReaderConfigs.Add(rc);

            //Set InputType          
            ConnectorConfig.Types.InputType it = new ConnectorConfig.Types.InputType();
            it.AssignedDoorIndex = aid;
            // The single input is given the SupervisedAndonEol option.
            it.InputTypeOption = ConnectorConfig.Types.InputType.Types.InputTypeOption.SupervisedAndonEol;
            cc.InputTypes.Add(it);


            //Set OutputType
            ConnectorConfig.Types.OutputConfig oc = new ConnectorConfig.Types.OutputConfig();
            oc.AssignedDoorIndex = aid;
            oc.OutputConfigOption = ConnectorConfig.Types.OutputConfig.Types.OutputConfigOption.Enabled;

            //And finally setting them in the controller builder
            cc.Output12V.Add(oc);
            // The same OutputConfig instance is added to Output12V twice and to OutputRelays once,
            // so all three entries carry identical settings.
            cc.Output12V.Add(oc);
            cc.OutputRelays.Add(oc);

            return cc;
        }



        #endregion

        #region mpd commands overrides

        /// <summary>
        /// Unlock, toggle, lockdown and cancel-lockdown all go through SendStimuliAsync, differing
        /// only in the Stimuli value passed.
        /// </summary>
        public override async Task<bool> UnlockDoorAsync(int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(doorId, messageUuid, Stimuli.Unlock);
        }

        public override async Task<bool> ToggleDoorAsync(int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(doorId, messageUuid, Stimuli.ToggleLock);
        }

        public override async Task<bool> LockdownDoorAsync(int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(doorId, messageUuid, Stimuli.LockDown);
        }

        public override async Task<bool> CancelLockdownDoorAsync(int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(doorId, messageUuid, Stimuli.CancelLockDown);
        }

        public override async Task<bool> RequestLockInfoUpdateAsync(int doorId, Guid messageUuid)
        {
            // Forwards to SendRequestLockInfoUpdateAsync with the same door and message id.
            return await SendRequestLockInfoUpdateAsync(doorId, messageUuid);
        }

        //Firmware update feature related
        public override async Task<bool> RequestRemoteUpdateFirmwareAsync(int doorId, Guid messageUuid, int firmwareId)
        {
            // Passes the firmware id through unchanged to the remote update request.
            return await SendRequestRemoteUpdateFirmwareAsync(doorId, messageUuid, firmwareId);
        }

        //Log sending feature related
        public override async Task<bool> RequestRemotePullLogsAsync(int doorId, Guid messageUuid, bool includeClearLogs)
        {
            // includeClearLogs is passed through unchanged to the log pull request.
            return await SendRequestRemotePullLogsAsync(doorId, messageUuid, includeClearLogs);
        }

        //Stimuli to reset BLE Comms for controller
        public override async Task<bool> ResetReaderComms(int doorId, List<int> readerIds)
        {
            // The reader id list is passed through unchanged for the given door.
            return await ResetReaderCommsAsync(doorId, readerIds);
        }

        //Just a simple call to tell the lock to re-pull all its firmware and lock update info from the cloud
        public override async Task<bool> RequestRemoteUpdateDoorAsync(int doorId, Guid messageUuid)
        {
            return await SendRequestRemoteUpdateDoorAsync(doorId, messageUuid);
        }

        //Cancel lock message related
        public override async Task<bool> CancelLockMessageAsync(Guid lockMessageUUID)
        {
            return await SendCancelLockMessageAsync(lockMessageUUID);
        }

        /// <summary>
        /// Registers a pending tracker item for this message id before building and sending the
        /// pull-lock-info message as an MpdPush bundle.
        /// </summary>
        public async Task<bool> SendRequestLockInfoUpdateAsync(int doorId, Guid messageUuid)
        {
            // The tracker item is created before the send, and both it and the message use the
            // same doorId and messageUuid.
            var lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.RequestLockInfoUpdate);
            var lockMessage = buildPullLockInfoMessage(doorId, messageUuid);

            return await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, Models.OfflineLock.MpdRequest.Types.BundleType.MpdPush);
        }
        #endregion
    }
}
