/*
 * Pushes credential, door and connector data to access controllers, and sends door stimuli and
 * offline lock requests. Controller GUIDs queued in the online-door and connector pools are
 * drained one at a time under their locks. Each push pairs a sender delegate, which fills in a
 * ControllerCommand, with a receiver delegate, which reads the ControllerResponse and decides
 * whether SendCommands goes on. Credential pushes first run PrepareCache and then send the cached
 * items in batches of 500. Offline lock requests register a LockMessageTrackerItem with the
 * tracking manager before the lock message is built and sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Core.Context;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using ControllerCommand = Models.AcsController.ControllerCommand;
using ControllerResponse = Models.AcsController.ControllerResponse;
using CredentialInfo = Models.AcsController.CredentialInfo;
using LockMessage = Models.AcsController.LockMessage;
using ReaderConfigOption = Models.AcsController.ConnectorConfig.Types.ReaderConfig.Types.ReaderConfigOption;

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, IStandardControllerCommandManager {

        #region Cache Build

        /// <summary>
        /// Drains _onlineDoorInfoPushPool from the front, one controller GUID at a time, until the
        /// pool is found empty. The lock is held only while taking an item and while checking the
        /// count, because C# does not allow an await inside a lock statement. GUIDs added by other
        /// threads during a push are therefore picked up by the same loop.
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
                        // FirstOrDefault reads index 0 and RemoveAt(0) then drops that same entry,
                        // so the pool is processed in first-in, first-out order.
                        guid = _onlineDoorInfoPushPool.FirstOrDefault();
                        _onlineDoorInfoPushPool.RemoveAt(0);
                    }
                }

                // A Guid.Empty entry is removed from the pool but never pushed. The same check
                // also covers the case where the pool was emptied between the two locked sections.
                if (guid != Guid.Empty)
                {
                    await this.PushOnlineDoorInfoToControllerAsync(guid);
                }

                // The pool is checked again after the push because new GUIDs may have been queued
                // while the await was running.
                lock (_onlineDoorInfoPushPoolLock)
                {
                    if(_onlineDoorInfoPushPool.Count > 0)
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
        /// Works like PushOnlineDoorInfosAsync, but over _configureConnectorsPool and its own lock.
        /// Each dequeued GUID other than Guid.Empty leads to one connector-configuration push.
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
                    await this.PushConfigureConnectorsToControllerAsync(guid);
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
        /// Checks the credential cache against the card service before credentials are read from
        /// it. The method does nothing when a build is already running. An empty cache is fully
        /// initialized. A non-empty cache whose size differs from the active credential count
        /// raises a discrepancy event instead of being rebuilt here.
        /// </summary>
        internal virtual async Task PrepareCache()
        {
            
            if(_cardService.IsCacheBuilding == true)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"PrepareCache called while credential cache is already building. Skipping... "));
            }
            else
            {
                this.Log(new LogEntry(LoggingEventType.Debug, $"PrepareCache called and not currently building. Checking if credential cache needs built... "));
                // The expected count is read once, before either branch runs. For example, with
                // 1,200 active credentials and 1,180 cache entries, the discrepancy branch is
                // taken.
                int expectedCredentialCount = _cardService.GetActiveCredentialCount();

                // An empty cache goes to InitializeAsync even when the expected count is also
                // zero.
                if (_userCredentialInfoCacheManager.CardUpdateCache.Count == 0)
                {
                    // cache is new, start initializer if not already building
                    this.Log(new LogEntry(LoggingEventType.Debug, $"PrepareCache found an empty credential cache. Start init to create full build "));
                    await _userCredentialInfoCacheManager.InitializeAsync();
                }
                else if(_userCredentialInfoCacheManager.CardUpdateCache.Count != expectedCredentialCount)
                {
                    // The detailed message reads Items.Count as well. If building that message
                    // throws, the shorter fallback message is logged, so the discrepancy event is
                    // still raised.
                    try
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"Credential cache size does not match expected credential count. CardUpdateCache: { _userCredentialInfoCacheManager.CardUpdateCache.Count}, Expected: {expectedCredentialCount}, Valid Items: { _userCredentialInfoCacheManager.Items.Count}"));
                    }
                    catch 
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"Credential cache size does not match"));

                    }
                    _userCredentialInfoCacheManager.RaiseCardUpdateCacheDiscrepancyEvent();
                }
                
                this.Log(new LogEntry(LoggingEventType.Debug, $"PrepareCache Completed"));
            }
        }

        /// <summary>
        /// Returns the credential infos held in the cache manager as a new array, built with LINQ
        /// ToArray.
        /// </summary>
        internal virtual Models.AcsController.CredentialInfo[] GetCredentialInfosForController(Guid controllerGuid)
        {
            return _userCredentialInfoCacheManager.Items.ToArray();
        }

        /// <summary>
        /// Runs on every credential batch as it is built. If the batch asks for an upsert but the
        /// controller's firmware does not support upserts, the method logs the version and clears
        /// IsUpsert, so the batch is sent as a plain push.
        /// </summary>
        internal virtual Models.AcsController.PushCredentialInfoCommand ModifyPushCredentialInfoCommand(Models.AcsController.PushCredentialInfoCommand command, Guid controllerGuid)
        {
            Controller controller = GetControllerByControllerGuid(controllerGuid);

            if (command.IsUpsert && !controller.SupportsUpserts())
            {
                this.Log(new LogEntry((LoggingEventType.Warning), $"******************************************Controller {controller.Name} has firmware version " + $"{controller.FirmwareMajorVersion}.{controller.FirmwareMinorVersion}.{controller.FirmwareBuildVersion}." 
                    + $"It does not support upserts. Must be version { ControllerExtensions.MIN_CONTROLLER_VERSION_TO_UPSERT_STRING} or greater.******************************************"));
                command.IsUpsert = false;
            }

            return command;
        }

        /// <summary>
        /// Sends the given infos to one controller in batches of 500. Three closure variables,
        /// start, iteration and failedAttempts, are shared by sender and receiver. The receiver
        /// moves them forward, and the sender reads them on its next call, so each command carries
        /// the batch that matches the latest response.
        /// </summary>
        internal virtual async Task<bool> DoPushCredentialInfoToControllerAsync(Guid controllerGuid, CredentialInfo[] infos)
        {

            Controller controller = GetControllerByControllerGuid(controllerGuid);

            // A missing controller is swapped for a placeholder named "Unknown" with the requested
            // GUID. Logging and SendCommands then still get a Controller object.
            if (controller == null)
            {
                controller = new Controller() { Name = "Unknown", ControllerGuid = controllerGuid };
                this.Log(new LogEntry((LoggingEventType.Warning), $"Controller with id {controllerGuid} was not found"));
            }


            int start = 0;
            int count = 500;


            // Number of 500-item batches needed; for example, 1,234 infos gives Ceiling(1234 /
            // 500) = 3. start moves on by one batch each time the controller takes one.
            int pushTotal = (int)Math.Ceiling((double)infos.Count() / (double)count);
            int iteration = 0;
            // failedAttempts is counted across the whole push, not per batch. Three non-success
            // responses in total end the push, even if batches succeeded in between.
            int maxFailedAttemptsCount = 3;
            int failedAttempts = 0;
            bool sendSuccess = false;
            bool stopped = false;

            try
            {
                this.Log($"Ready to send a total of {infos.Count()} UserCredentials to controller {controller.Name} ({controller.ControllerGuid})");

                //-- Build command --//
                Func<ControllerCommand, ControllerCommand> sender = cc =>
                {
                    // PushNum counts from 1 and PushCount is the batch total. With 1,234 infos the
                    // batches go out as 1/3, 2/3 and 3/3. An empty infos array gives PushCount 0
                    // and a single command with no credentials.
                    Models.AcsController.PushCredentialInfoCommand pushCredCommand = new Models.AcsController.PushCredentialInfoCommand { PushNum = iteration + 1, PushCount = pushTotal };
                    pushCredCommand.UserCredentialInfos.AddRange(infos.Skip(start).Take(count));
                    pushCredCommand = ModifyPushCredentialInfoCommand(pushCredCommand, controllerGuid);
                    cc.PushCredentialInfoCommand = pushCredCommand;
                    return cc;
                };

                // True asks SendCommands for another exchange: the next batch after a success, the
                // same batch after a failure, until every batch is taken or the push stops.
                Func<ControllerResponse, bool> receiver = rsp =>
                {
                    // When the response has no PushCredentialInfoResponse, the null-conditional
                    // gives null, which is handled as a failure.
                    var response = rsp.PushCredentialInfoResponse?.Response;
                    if (response == Models.AcsController.PushCredentialInfoResponse.Types.Response.Success)
                    {
                        // Example with 1,234 infos: the three successes move start to 500, 1000
                        // and 1500, and the final check 1500 < 1234 is false. On a non-stopping
                        // failure start stays the same, so the sender rebuilds the same batch with
                        // the same PushNum.
                        iteration++;
                        start += count;
                    }
                    else if (++failedAttempts >= maxFailedAttemptsCount || response == Models.AcsController.PushCredentialInfoResponse.Types.Response.FailureStop)
                    {
                        stopped = true;
                        return false;
                    }
                    return start < infos.Count();
                };
                this.Log(new LogEntry(LoggingEventType.Trace, $"PushUserCredentialInfoToController sending (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);


                this.Log(new LogEntry(LoggingEventType.Trace, $"PushUserCredentialInfoToController completed (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                // An exception anywhere in the exchange makes the method return false. No batch
                // index is kept for resuming later.
                this.Log(new LogEntry(LoggingEventType.Error, "Exception when trying to push credential info - " + e.Message, e));
                sendSuccess = false;
            }



            // Success requires both a successful send and a push that was not stopped.
            return (sendSuccess && !stopped);
        }


        /// <summary>
        /// PrepareCache is awaited before GetCredentialInfosForController runs, so a cache that is
        /// found empty is initialized before its items are read.
        /// </summary>
        private async Task<bool> PushCredentialInfoToControllerAsync(Guid controllerGuid)
        {
            this.Log(new LogEntry(LoggingEventType.Trace, $"PushUserCredentialInfoToController start (ControllerGuid: {controllerGuid})"));
            await this.PrepareCache();


            return await DoPushCredentialInfoToControllerAsync(controllerGuid, GetCredentialInfosForController(controllerGuid));
        }


        /// <summary>
        /// Returns the cache entry of an online door assigned to the controller, or null if there
        /// is none. The query has no ordering, so when a controller has several online doors, which
        /// entry comes back is not fixed by this code. The context is disposed before the caller
        /// uses the result.
        /// </summary>
        internal DoorUpdateInfoCache GetDoorUpdateInfoCacheForController(Controller controller)
        {
            using (CommonModelContext context = new CommonModelContext())
            {
                // This could be null, but the requirement is that it's not null at the time of request
                DoorUpdateInfoCache duic = _doorUpdateInfoCacheRepository.GetAsQueryable(context).Where(d => d != null
                     && d.Door != null
                    && d.Door.DoorType == DoorType.Online
                    && d.Door.ControllerId == controller.ControllerId).FirstOrDefault();

                return duic;
            }
        }

        /// <summary>
        /// Returns every offline door's cache entry for the controller. ToList runs inside the
        /// using block, so the query is materialized before the context is disposed.
        /// </summary>
        internal List<DoorUpdateInfoCache> GetOfflineDoorUpdateInfoCachesForController(Controller controller)
        {
            using (CommonModelContext context = new CommonModelContext())
            {
                // This could be null, but the requirement is that it's not null at the time of request
                List<DoorUpdateInfoCache> duics = _doorUpdateInfoCacheRepository.GetAsQueryable(context).Where(d => d.Door.DoorType == DoorType.Offline
                    && d.Door.ControllerId == controller.ControllerId).ToList();

                return duics;
            }
        }
        


        /// <summary>
        /// Pushes the controller's online door lock data, then on success also pushes IO config and
        /// a scan request. A missing controller returns false before anything is sent.
        /// </summary>
        private async Task<bool> PushOnlineDoorInfoToControllerAsync(Guid controllerGuid)
        {
            this.Log(new LogEntry(LoggingEventType.Trace, $"PushOnlineDoorInfoToController start (ControllerGuid: {controllerGuid})"));


            bool sendSuccess = false;
            bool stopped = false;
            try
            {
                Controller controller = GetControllerByControllerGuid(controllerGuid);

                if(controller == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, $"Controller {controllerGuid} not found for pushing door info)"));
                    return false;
                }

                bool isDoor = false;

                RepeatedField<Models.AcsMpd.MessageUnionPackage> mups = new RepeatedField<Models.AcsMpd.MessageUnionPackage>();
                // Stays an empty key and an empty package list when there is no lock update info.
                // In that case a default PushDoorInfoCommand is sent.
                byte[] key = new byte[] { };

                DoorUpdateInfoCache duic = GetDoorUpdateInfoCacheForController(controller);
                
                // The stored LockUpdateInfo bytes are protobuf-parsed to get the message union
                // packages. The key is taken from the latest Bundle-type door key for the same
                // cache entry.
                if (duic != null && duic.LockUpdateInfo != null)
                {
                    isDoor = true;

                    Models.AcsMpd.LockUpdateInfo lui =
                        Models.AcsMpd.LockUpdateInfo.Parser.ParseFrom(duic.LockUpdateInfo);
                    mups = lui.MessageUnionPackages;

                    DoorKey dk =
                        _doorKeyManager.GetLatestDoorKey(duic.DoorUpdateInfoCacheId, DoorKeyType.Bundle);

                    key = _doorKeyManager.GetKeyFromDoorKey(dk);
                }
                
                    //-- Build command --//
                    int maxFailedAttemptsCount = 3;
                    int failedAttempts = 0;

                    Func<ControllerCommand, ControllerCommand> sender = cc =>
                    {

                        // Without door data, a default PushDoorInfoCommand with IsDoor left false
                        // is sent. Otherwise a new command carries IsDoor, a copy of the key and
                        // one MessageUnion from each package.
                        Models.AcsController.PushDoorInfoCommand command = new Models.AcsController.PushDoorInfoCommand();
                        if (isDoor == true)
                        {                        
                            command = new Models.AcsController.PushDoorInfoCommand { IsDoor = true, Key = ByteString.CopyFrom(key) };
                            command.MessageUnions.AddRange(mups.Select(mup => mup.MessageUnion));
                        }
                        cc.PushDoorInfoCommand = command;
                       
                        return cc;
                    };

                    // A try-again answer sends the door info again, up to maxFailedAttemptsCount times.
                    Func<ControllerResponse, bool> receiver = rsp =>
                    {
                        // The counter goes up only on FailureTryagain, because && stops evaluating
                        // on any other response. Trace: the first try-again gives 1 < 3, true; the
                        // second gives 2 < 3, true; the third gives 3 < 3, false. So the command
                        // is sent at most three times.
                        return rsp.PushDoorInfoResponse?.Response == Models.AcsController.PushDoorInfoResponse.Types.Response.FailureTryagain && ++failedAttempts < maxFailedAttemptsCount;
                    };
                this.Log(new LogEntry(LoggingEventType.Trace, $"PushOnlineDoorInfoToController sending (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);


                this.Log(new LogEntry(LoggingEventType.Trace, $"PushOnlineDoorInfoToController completed (ControllerGuid: {controllerGuid})- Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                // Exceptions here, including protobuf parse or door key failures, are logged and
                // turn into a false result. The follow-on pushes are then skipped.
                this.Log(new LogEntry(LoggingEventType.Error, "Exception when trying to push credential info - " + e.Message, e));
                sendSuccess = false;
            }


            // Attempt to send IOConfigs as well
            if(sendSuccess && !stopped)
            {
                // The IO config and scan-request results are discarded. The returned value
                // reflects only the door info exchange.
                await TryPushIOConfigToControllerAsync(controllerGuid); // Don't care about result
                await TryPushScanRequestToControllerAsync(controllerGuid);
            }
            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Sends one ConfigureConnectorsCommand holding the connector configuration to the
        /// controller, and returns whether SendCommands reported success.
        /// </summary>
        private async Task<bool> PushConfigureConnectorsToControllerAsync(Guid controllerGuid)
        {
            this.Log(new LogEntry(LoggingEventType.Trace, $"PushConfigureConnectorsToControllers start (ControllerGuid: {controllerGuid})"));


            bool sendSuccess = false;
            bool stopped = false;
            try
            {
                Controller controller = GetControllerByControllerGuid(controllerGuid);

                
                    bool isDoor = false;

                    RepeatedField<Models.AcsMpd.MessageUnionPackage> mups = new RepeatedField<Models.AcsMpd.MessageUnionPackage>();
                    byte[] key = new byte[] { };


                    using (CommonModelContext context = new CommonModelContext())
                    {
                    }

                    //-- Build command --//
                    int maxFailedAttemptsCount = 3;
                    int failedAttempts = 0;

                    Func<ControllerCommand, ControllerCommand> sender = cc =>
                    {
                        // The configuration is built again each time the sender runs, so every
                        // command gets its own ConnectorConfig instance.
                        Models.AcsController.ConnectorConfig config = GetConnectorConfig();
                        cc.ConfigureConnectorsCommand = new Models.AcsController.ConfigureConnectorsCommand { ConnectorConfig = config };

                        return cc;
                    };

                    Func<ControllerResponse, bool> receiver = rsp =>
                    {
                        // The receiver returns false for every response, so this push never asks
                        // for a repeat exchange, whatever the controller answers.
                        return false;
                    };
                    this.Log(new LogEntry(LoggingEventType.Trace, $"PushConfigureConnectorsToControllers sending (ControllerGuid: {controllerGuid})"));
                    sendSuccess = await SendCommands(controller, sender, receiver);

                this.Log(new LogEntry(LoggingEventType.Trace, $"PushConfigureConnectorsToControllers completed (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                // Failures are logged through the plain-string Log overload rather than a LogEntry
                // with the exception, and the method returns false.
                this.Log($"Exception when trying to send ConnectorConfig info - {e.Message}");
                sendSuccess = false;
            }



            return sendSuccess && !stopped;
        }


        private Models.AcsController.ConnectorConfig GetConnectorConfig()
        {
            return GetDefaultConnectorConfig();
        }

        /// <summary>
        /// Builds a configuration in which every entry is assigned to door index 0: one enabled
        /// reader, one input used as a door-open sensor, two enabled 12V outputs and one enabled
        /// relay output.
        /// </summary>
        private Models.AcsController.ConnectorConfig GetDefaultConnectorConfig()
        {
            Models.AcsController.ConnectorConfig config = new Models.AcsController.ConnectorConfig();

            int assignedDoorIndex = 0;

            Models.AcsController.ConnectorConfig.Types.ReaderConfig defaultReaderConfig = new Models.AcsController.ConnectorConfig.Types.ReaderConfig();
            defaultReaderConfig.AssignedDoorIndex = assignedDoorIndex;
            defaultReaderConfig.ReaderConfigOption = ReaderConfigOption.ReaderEnabled;
            config.ReaderConfigs.Add(defaultReaderConfig);

            Models.AcsController.ConnectorConfig.Types.InputType defaultInputType = new Models.AcsController.ConnectorConfig.Types.InputType();
            defaultInputType.AssignedDoorIndex = assignedDoorIndex;
            defaultInputType.InputTypeOption = Models.AcsController.ConnectorConfig.Types.InputType.Types.InputTypeOption.InputDoorOpenSensor;
            config.InputTypes.Add(defaultInputType);

            Models.AcsController.ConnectorConfig.Types.OutputConfig defaultOutputConfig = new Models.AcsController.ConnectorConfig.Types.OutputConfig();
            defaultOutputConfig.AssignedDoorIndex = assignedDoorIndex;
            defaultOutputConfig.OutputConfigOption = Models.AcsController.ConnectorConfig.Types.OutputConfig.Types.OutputConfigOption.OutputEnabled;
            // One OutputConfig instance backs both Output12V entries and the OutputRelays entry.
            // Changing that object after it is added changes all three.
            config.Output12V.Add(defaultOutputConfig);
            config.Output12V.Add(defaultOutputConfig);
            config.OutputRelays.Add(defaultOutputConfig);

            return config;
        }

        #endregion

        #region Send Stimuli

        /// <summary>
        /// These overrides map each door action to a stimulus for SendStimuliAsync: unlock to
        /// DscVcpPassThrough, toggle to DscVcpToggle2, lockdown to DscVcpLdEnable, and cancel
        /// lockdown to DscVcpLdCancel.
        /// </summary>
        public override async Task<Boolean> UnlockDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(sourceContext, doorId, messageUuid, Models.AcsController.Stimuli.DscVcpPassThrough);
        }

        public override async Task<Boolean> ToggleDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(sourceContext, doorId, messageUuid, Models.AcsController.Stimuli.DscVcpToggle2);
        }

        public override async Task<Boolean> LockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(sourceContext, doorId, messageUuid, Models.AcsController.Stimuli.DscVcpLdEnable);
        }

        public override async Task<Boolean> CancelLockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid)
        {
            return await SendStimuliAsync(sourceContext, doorId, messageUuid, Models.AcsController.Stimuli.DscVcpLdCancel);
        }

        public override async Task<Boolean> RequestLockInfoUpdateAsync(ISourceContext sourceContext, int doorId, Guid messageUuid)
        {
            return await this.SendRequestLockInfoUpdateAsync(doorId, messageUuid);
        }

        

        public async Task<Boolean> SendRequestLockInfoUpdateAsync(int doorId, Guid messageUuid)
        {

            // The tracker item is registered before the message is built, so an item for
            // messageUuid exists even if building or sending throws afterwards.
            LockMessageTrackerItem lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.LM_REQUEST_LOCK_INFO);

                LockMessage lockMessage = buildPullLockInfoMessage(doorId, messageUuid);

                // The lock info request is tracked as LM_REQUEST_LOCK_INFO and sent with the
                // MpdLockInfo bundle type.
                return await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, Models.OfflineLock.MpdRequest.Types.BundleType.MpdLockInfo);
        }

        /// <summary>
        /// Finds the tracked message by its UUID, resolves the controller from the message's door,
        /// and asks that controller to cancel the offline lock message.
        /// </summary>
        public async Task<Boolean> SendCancelLockMessageAsync(Guid lockMessageUUID)
        {
            LockMessageTrackerItem lockMessage = _lockMessageTrackingManager.GetLockMessageTrackerItems().Where(x => x.LockMessageUUID == lockMessageUUID).FirstOrDefault();
            Controller controller = GetAssignedDoorController(lockMessage.DoorId);

            Func<ControllerCommand, ControllerCommand> sender = cc =>
            {
                cc.CancelOfflineLockMessageCommand = new Models.AcsController.CancelOfflineLockMessageCommand();
                // The UUID is sent in Guid.ToByteArray layout. In that layout the first three
                // fields are little-endian, so the byte order differs from the order in the GUID's
                // string form.
                cc.CancelOfflineLockMessageCommand.Uuid = ByteString.CopyFrom(lockMessageUUID.ToByteArray());
                return cc;

            };

            // A null receiver is passed because this command reads nothing from the controller's
            // response.
            return await SendCommands(controller, sender, null);
        }

        /// <summary>
        /// These overrides, up to CancelLockMessageAsync, only forward their arguments to the
        /// matching Send or Reset method and return its result.
        /// </summary>
        public override async Task<Boolean> RequestRemoteUpdateFirmwareAsync(int doorId, Guid messageUuid, int firmwareId)
        {

            return await SendRequestRemoteUpdateFirmwareAsync(doorId, messageUuid, firmwareId);
        }

        public override async Task<Boolean> RequestRemotePullLogsAsync(int doorId, Guid messageUuid, bool includeClearLogs)
        {

            return await this.SendRequestRemotePullLogsAsync(doorId, messageUuid, includeClearLogs);
        }

        public override async Task<Boolean> ResetReaderComms(int doorId, List<int> readerIds)
        {

            return await this.ResetReaderCommsAsync(doorId, readerIds);
        }

        public override async Task<Boolean> RequestRemoteUpdateDoorAsync(int doorId, Guid messageUuid)
        {

            return await this.SendRequestRemoteUpdateDoorAsync(doorId, messageUuid);
        }

        public override async Task<Boolean> CancelLockMessageAsync(Guid lockMessageUUID)
        {

            return await this.SendCancelLockMessageAsync(lockMessageUUID);
        }

        public async Task<Boolean> SendRequestRemoteUpdateFirmwareAsync(int doorId, Guid messageUuid, int firmwareId)
        {

            // Firmware requests are tracked as LM_FIRMWARE but sent with the LockConfig bundle
            // type, the same bundle type used for door config updates.
            LockMessageTrackerItem lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.LM_FIRMWARE);

            LockMessage lockMessage = buildLockFirmwareMessage(doorId, messageUuid, firmwareId);

            return await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, Models.OfflineLock.MpdRequest.Types.BundleType.LockConfig);
        }

        public async Task<Boolean> SendRequestRemotePullLogsAsync(int doorId, Guid messageUuid, bool includeClearLogs)
        {

            // Audit pulls are tracked as LM_REQUEST_AUDITS and sent with the Audits bundle type.
            // includeClearLogs goes only to the message builder.
            LockMessageTrackerItem lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.LM_REQUEST_AUDITS);

            
            LockMessage lockMessage = buildPullLockAuditsMessage(doorId, messageUuid, includeClearLogs);


            return await this.SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, Models.OfflineLock.MpdRequest.Types.BundleType.Audits);
        }

        /// <summary>
        /// Sends a reset-reader command only for an online door that has a controller assigned and
        /// whose controller is found. Offline doors, doors without a controller and missing
        /// controllers all return false without sending anything.
        /// </summary>
        public async Task<Boolean> ResetReaderCommsAsync(int doorId, List<int> readerIds)
        {
            IDoorRepository dRepository = this._removableRepositoryFactory.GetRepository<IDoorRepository>();
            Door door = dRepository.Get(doorId);
            if (door.ControllerId != null)
            {
                DoorZoneUnionSerializer converter = new DoorZoneUnionSerializer();
                Models.OfflineLock.DoorZoneUnion destinationIdentifier = new Models.OfflineLock.DoorZoneUnion();
                destinationIdentifier.Type = Models.OfflineLock.DoorZoneUnion.Types.DZType.Door;
                destinationIdentifier.Number = (uint)doorId;
                byte[] doorZoneUnionSerialized = converter.Serialize(destinationIdentifier);

                Controller controller;
                using (CommonModelContext context = new CommonModelContext())
                {
                    controller = getControllerById((int)door.ControllerId);
                }
                if (controller != null)
                {   
                    if (door.DoorType == Sytaro.Core.Enums.DoorType.Online)
                    {
                        //Send online door reset reader command
                        this.Log(new LogEntry(LoggingEventType.Information, $"Reset readers sent to online door {door.EntityName}"));
                        Func<ControllerCommand, ControllerCommand> sender = cc =>
                        {
                            cc.ResetReaderCommsCommand = new Models.AcsController.ResetReaderCommsCommand();

                            // Reader ids are cast from int to uint. In an unchecked context a
                            // negative id wraps around, for example -1 becomes 4294967295.
                            cc.ResetReaderCommsCommand.ResetReaderIds.AddRange(readerIds.Select(x => (uint)x));
                            return cc;
                        };
                        return await SendCommands(controller, sender, null);
                    }
                }
            }
            return false;
        }

        public async Task<Boolean> SendRequestRemoteUpdateDoorAsync(int doorId, Guid messageUuid)
        {

            LockMessageTrackerItem lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.LM_LOCK_CONFIG);

            LockMessage lockMessage = buildLockConfigMessage(doorId, messageUuid);

            // The request is sent with the LockConfig bundle type and tracked as LM_LOCK_CONFIG.
            return await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, Models.OfflineLock.MpdRequest.Types.BundleType.LockConfig);
        }

        /// <summary>
        /// Creates the tracker item for a door request, registers it with the tracking manager
        /// through AddOrUpdateItem, and returns the same instance. The caller then passes it to
        /// SendRemoteMessageRequestAsync.
        /// </summary>
        private LockMessageTrackerItem CreateNewPendingMessageTrackerItem(int doorId, Guid messageUuid, LockMessageType lockMessageType)
        {


            LockMessageTrackerItem lockMessageTrackerItem = new LockMessageTrackerItem(doorId, messageUuid, lockMessageType);



            _lockMessageTrackingManager.AddOrUpdateItem(lockMessageTrackerItem);
            return lockMessageTrackerItem;
        }

        /// <summary>
        /// Sets the new status on the item, then passes the item to AddOrUpdateItem again so the
        /// tracking manager is handed the updated item. Returns the same instance it was given.
        /// </summary>
        private LockMessageTrackerItem UpdateTrackerItemStatus(LockMessageTrackerItem lockMessageTrackerItem, LockMessageStatus lockMessageStatus)
        {
            lockMessageTrackerItem.SetMessageStatus(lockMessageStatus);
            _lockMessageTrackingManager.AddOrUpdateItem(lockMessageTrackerItem);
            return lockMessageTrackerItem;
        }

        #endregion
    }
}
