/*
 * Routes credential changes to connected controllers and sends single commands for I/O
 * configuration, output control, BLE scanning and restarts. Three pools hold controller Guids
 * waiting for a push: credential info, online door info and connector configuration. Each pool has
 * its own lock and is deduplicated after every addition. StartControllerPushTaskAsync keeps one
 * background loop that runs PushOnlineDoorInfosAsync, then PushConfigureConnectorsAsync, waits
 * while the card cache builds, then drains the credential pool. The loop makes another pass when
 * new work is flagged during a pass. Small credential change sets skip the pool for controllers
 * that accept upserts and go to them directly as batched upsert commands. Every command method
 * hands SendCommands a sender that fills a ControllerCommand and a receiver that reads the
 * ControllerResponse; the receiver returns false to end the exchange or true to ask for another
 * command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using DynamicData;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Server.Cache;
using Sytaro.Communication.Logging;

using Models.AcsController;
using Google.Protobuf;
using OneOf;
using System.ServiceModel;
using Sytaro.Communication.Common.Shared;
using System.Threading.Tasks;
using Sytaro.Security;

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, IStandardControllerCommandManager, ILoggable
    {
        /// <summary>
        /// Smart push method that decides between full push and optimized push based on change volume
        /// </summary>
        private async Task<bool> PushCredentialInfoOptimizedAsync(IChangeSet<CredentialInfo, ByteString> changes)
        {
            // Snapshot of connected controllers that every branch below uses, both for queuing
            // full pushes and for sorting controllers by upsert support.
            var connectedControllers = GetConnectedControllerGuids();
            this.Log(new LogEntry(LoggingEventType.Debug, $"Found {connectedControllers.Count()} connected controllers to push credentials to"));

            // Initial startup detection: push all credentials to all controllers for seeding
            if (_isInitialStartupPush && !_hasCompletedInitialStartup && !_cardService.IsCacheBuilding)
            {
                // This branch runs only while the startup flag is set, the startup-completed flag
                // is clear and the card service is not building its cache; otherwise the change
                // goes through the volume check below.
                this.Log(new LogEntry(LoggingEventType.Information, "Initial startup detected - pushing all credentials to all controllers for seeding"));
                // Seeding queues every connected controller for a full push. The Distinct pass
                // keeps a controller that is already queued from being pushed twice.
                lock (_credentialInfoPushPoolLock)
                {
                    _credentialInfoPushPool.AddRange(connectedControllers);
                    _credentialInfoPushPool = _credentialInfoPushPool.Distinct().ToList();
                }

                await StartControllerPushTaskAsync();
                // Clearing the startup flag and setting the completed flag after the awaited push
                // sends later change sets through the volume check instead of this branch.
                _isInitialStartupPush = false;
                _hasCompletedInitialStartup = true;
                return true;
            }

            var changedCredentialsCount = changes.Count;
            var totalCredentialsCount = _userCredentialInfoCacheManager.Items.Count;
            // Example: 120 changes against 1,000 cached credentials gives 0.12. An empty cache
            // gives 0 instead of dividing by zero, so then only the count threshold can select a
            // full push.
            var changePercentage = totalCredentialsCount > 0 ? (double)changedCredentialsCount / totalCredentialsCount : 0;

            // Decide whether to use full push or optimized push
            bool useFullPush = changePercentage > LARGE_CHANGE_PERCENTAGE_THRESHOLD ||
                              changedCredentialsCount > LARGE_CHANGE_COUNT_THRESHOLD;

            // A full push queues every connected controller, whatever its upsert support, and
            // skips the per-controller sorting below.
            if (useFullPush)
            {
                // Check if this is a revalidation process (mostly updates, not many add/deletes)
                var isRevalidationProcess = changedCredentialsCount > LARGE_CHANGE_COUNT_THRESHOLD &&
                                           changes.All(c => c.Reason == ChangeReason.Update);

                // Only the log message depends on this check. Both branches queue the same full
                // push.
                if (isRevalidationProcess)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, $"Revalidation process detected ({changedCredentialsCount} of {totalCredentialsCount} credentials, {changePercentage:P1}) - using full push to all controllers"));
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Information, $"Large credential change detected ({changedCredentialsCount} of {totalCredentialsCount} credentials, {changePercentage:P1}) - using full push to all controllers"));
                }
                // Same queue-and-deduplicate step as the seeding branch, done under the credential
                // pool lock because the background loop removes Guids from this list.
                lock (_credentialInfoPushPoolLock)
                {
                    _credentialInfoPushPool.AddRange(connectedControllers);
                    _credentialInfoPushPool = _credentialInfoPushPool.Distinct().ToList();
                }

                // StartControllerPushTaskAsync returns the loop that is already running, if any,
                // so this await can also cover work that other callers queued.
                await StartControllerPushTaskAsync();
                return true;
            }

            // Check which controllers support upserts
            var controllersWithUpsertSupport = new List<Guid>();
            // Controllers that cannot take upserts, and all controllers when the change set holds
            // a removal, are collected here for a full push.
            var controllersWithoutUpsertSupport = new List<Guid>();

            // Controllers that cannot be found are left out of both lists, so they get neither
            // upserts nor a full push for this change set. An upsert cannot delete, so a change set
            // with a removal sends every controller a full push.
            var hasRemoval = changes.Any(c => c.Reason == ChangeReason.Remove);
            foreach (var controllerGuid in connectedControllers)
            {
                var controller = GetControllerByControllerGuid(controllerGuid);
                if (controller != null)
                {
                    // Upsert support is a per-controller capability. A removal anywhere in the
                    // change set overrides it for every controller.
                    if (controller.SupportsUpserts() && !hasRemoval)
                    {
                        controllersWithUpsertSupport.Add(controllerGuid);
                    }
                    else
                    {
                        controllersWithoutUpsertSupport.Add(controllerGuid);
                    }
                }
            }

            this.Log(new LogEntry(LoggingEventType.Debug, $"Small credential change ({changedCredentialsCount} credentials) - using optimized push: {controllersWithUpsertSupport.Count} controllers support upserts, {controllersWithoutUpsertSupport.Count} require full push"));

            // Push upserts to controllers that support them
            if (controllersWithUpsertSupport.Any())
            {
                // Upserts are sent directly and awaited before the full-push controllers are
                // queued, so upsert-capable controllers get their changes first.
                await PushChangedCredentialsToControllersAsync(controllersWithUpsertSupport, changes);
            }

            // Push full sync to controllers that don't support upserts
            if (controllersWithoutUpsertSupport.Any())
            {
                // Only the controllers that cannot take upserts join the pool. Upsert-capable
                // controllers are not queued for a full push here.
                lock (_credentialInfoPushPoolLock)
                {
                    _credentialInfoPushPool.AddRange(controllersWithoutUpsertSupport);
                    _credentialInfoPushPool = _credentialInfoPushPool.Distinct().ToList();
                }

                await StartControllerPushTaskAsync();
            }

            // Returns true whatever the individual pushes achieved. Failures are only logged
            // further down.
            return true;
        }

        /// <summary>
        /// Push only the changed credentials to controllers that support upserts
        /// </summary>
        private async Task PushChangedCredentialsToControllersAsync(List<Guid> controllerGuids, IChangeSet<CredentialInfo, ByteString> changes)
        {
            // Extract the changed credentials from the change set
            var changedCredentials = new List<CredentialInfo>();

            // Each change contributes its Current item. Reasons not listed in the switch, such as
            // Refresh or Moved, add nothing.
            foreach (var change in changes)
            {
                switch (change.Reason)
                {
                    // A change set with a removal goes to a full push instead (see
                    // PushCredentialInfoOptimizedAsync); no delete command exists.
                    case ChangeReason.Add:
                    case ChangeReason.Update:
                    case ChangeReason.Remove:
                        changedCredentials.Add(change.Current);
                        break;
                }
            }

            // The list is empty when every change in the set has an unlisted reason. Then nothing
            // is sent.
            if (!changedCredentials.Any())
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "No credential changes detected for upsert-capable controllers"));
                return;
            }

            this.Log(new LogEntry(LoggingEventType.Debug, $"Pushing {changedCredentials.Count} changed credentials to {controllerGuids.Count} upsert-capable controllers"));

            // Push the changed credentials to each controller that supports upserts
            var tasks = controllerGuids.Select(async controllerGuid =>
            {
                // Each controller has its own try/catch, so an exception for one controller is
                // logged and does not fault Task.WhenAll for the others.
                try
                {
                    // The bool result of the per-controller push is dropped. Only exceptions are
                    // reported.
                    await PushChangedCredentialsToControllerAsync(controllerGuid, changedCredentials.ToArray());
                }
                catch (Exception ex)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"Failed to push changed credentials to controller {controllerGuid}", ex));
                }
            });

            // All controller pushes run concurrently, and this completes when the last one ends.
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Push changed credentials to a specific controller using upsert commands
        /// </summary>
        private async Task<bool> PushChangedCredentialsToControllerAsync(Guid controllerGuid, CredentialInfo[] changedCredentials)
        {
            // The controller is looked up again at send time. A Guid that no longer resolves gets
            // a warning and false, and nothing is sent.
            var controller = GetControllerByControllerGuid(controllerGuid);
            if (controller == null)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"Controller {controllerGuid} not found for upsert push"));
                return false;
            }

            this.Log(new LogEntry(LoggingEventType.Debug, $"Pushing {changedCredentials.Length} changed credentials to controller {controller.Name} using upsert"));

            // The Guid is resolved a second time inside the upsert method, which needs the
            // controller for its name in the logs and for SendCommands.
            return await DoPushCredentialInfoToControllerWithUpsertAsync(controllerGuid, changedCredentials);
        }

        /// <summary>
        /// Send credentials to a controller as upserts (PushCredentialInfoCommand with IsUpsert)
        /// </summary>
        private async Task<bool> DoPushCredentialInfoToControllerWithUpsertAsync(Guid controllerGuid, CredentialInfo[] infos)
        {
            var controller = GetControllerByControllerGuid(controllerGuid);
            // Batch size of 500. Example: 1,201 credentials gives Ceiling(2.402) = 3 batches of
            // 500, 500 and 201.
            var count = 500;
            var pushTotal = (int)Math.Ceiling((double)infos.Count() / count);
            var iteration = 0;
            int maxFailedAttemptsCount = 3;
            int failedAttempts = 0;
            var sendSuccess = false;
            var stopped = false;

            try
            {
                this.Log($"Ready to send {infos.Count()} changed UserCredentials to controller {controller.Name} ({controller.ControllerGuid}) using upsert");

                // Each call takes the next 500 items and rebinds infos to what remains, so the
                // receiver's check for an empty infos means every batch has been handed out.
                Func<ControllerCommand, ControllerCommand> sender = (ControllerCommand cc) =>
                {
                    IEnumerable<CredentialInfo> items = infos.Take(count);
                    infos = infos.Skip(count).ToArray();
                    // PushNum is 1-based (iteration + 1) and PushCount is the precomputed total.
                    // iteration is increased afterwards, so the receiver's log shows the number of
                    // the batch just sent.
                    cc.PushCredentialInfoCommand = new PushCredentialInfoCommand()
                    {
                        PushNum = iteration + 1,
                        PushCount = pushTotal,
                        IsUpsert = true
                    };
                    // Every batch carries IsUpsert = true, so the controller takes the credentials
                    // as additions or replacements.
                    cc.PushCredentialInfoCommand.UserCredentialInfos.AddRange(items);
                    ++iteration;
                    return cc;
                };

                // Runs once per controller response. A missing PushCredentialInfoResponse gives a
                // null response, which also counts as a failure.
                Func<ControllerResponse, bool> receiver = (ControllerResponse cr) =>
                {
                    var response = cr.PushCredentialInfoResponse?.Response;
                    // A failed batch is not resent, because sender has already dropped it from
                    // infos. The next request, if any, carries the following batch.
                    if (response != PushCredentialInfoResponse.Types.Response.Success)
                    {
                        // failedAttempts counts failed batches. Three failures that no clean batch
                        // has cleared, or a FailureStop, stop the push.
                        failedAttempts++;
                        this.Log(new LogEntry(LoggingEventType.Error, $"Controller {controller.Name} returned {response} for upserted credentials (batch {iteration} of {pushTotal})"));
                        if (failedAttempts >= maxFailedAttemptsCount || response == PushCredentialInfoResponse.Types.Response.FailureStop)
                        {
                            stopped = true;
                        }
                    }
                    else
                    {
                        // A success resets the counter. Example: fail, fail, success, fail leaves
                        // failedAttempts at 1, so the push continues.
                        failedAttempts = 0;
                        this.Log($"Sent credential upserts batch {iteration} of {pushTotal} to controller {controller.Name} ({controller.ControllerGuid})");
                    }

                    // Returning false ends the SendCommands exchange; returning true asks the
                    // sender for another batch.
                    if (!infos.Any() || stopped)
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, $"Ending upsert push to controller {controller.Name} ({controller.ControllerGuid}) after {iteration} of {pushTotal} batches", null));
                        return false;
                    }
                    return true;
                };

                // SendCommands alternates sender and receiver until the receiver returns false.
                // Its result says whether that exchange itself completed.
                sendSuccess = await SendCommands(controller, sender, receiver);
            }
            catch (Exception e)
            {
                // The catch uses controller.Name, which relies on the Guid having resolved above.
                this.Log(new LogEntry(LoggingEventType.Error, $"Error sending credentials (upsert) to controller {controller.Name}", e));
                sendSuccess = false;
            }

            // Example: 3 batches where batch 2 fails and batch 3 succeeds gives stopped = false,
            // so the result is true if SendCommands succeeded.
            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Queues every connected controller for an online door info push and waits for the shared
        /// push loop. It always returns true.
        /// </summary>
        public override async Task<bool> PushOnlineDoorInfoAsync()
        {
            var guids = base.GetConnectedControllerGuids();

            Task task;
            lock (_onlineDoorInfoPushPoolLock)
            {
                _onlineDoorInfoPushPool.AddRange(guids);
                _onlineDoorInfoPushPool = _onlineDoorInfoPushPool.Distinct().ToList();
                // The task is started while the lock is held but awaited after it is released,
                // because C# does not allow await inside a lock block.
                task = StartControllerPushTaskAsync();
            }
            await task;
            return true;
        }

        /// <summary>
        /// Same pattern as PushOnlineDoorInfoAsync, applied to the connector configuration pool.
        /// </summary>
        public override async Task<bool> ConfigureConnectorsAsync()
        {
            var guids = base.GetConnectedControllerGuids();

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
        /// Queues one controller for a full credential push and returns without waiting for it.
        /// </summary>
        private void AddControllerGuidToCredentialInfoPushPool(Guid controllerGuid)
        {
            lock (_credentialInfoPushPoolLock)
            {
                _credentialInfoPushPool.Add(controllerGuid);
                _credentialInfoPushPool = _credentialInfoPushPool.Distinct().ToList();
                // The returned task is not awaited. The push runs on the background loop after
                // this method has returned.
                var ret = StartControllerPushTaskAsync();
            }
        }

        /// <summary>
        /// Queues one controller for an online door info push and starts or flags the push loop
        /// without awaiting it.
        /// </summary>
        private void AddControllerGuidToOnlineDoorInfoPushPool(Guid controllerGuid)
        {
            lock (_onlineDoorInfoPushPoolLock)
            {
                _onlineDoorInfoPushPool.Add(controllerGuid);
                _onlineDoorInfoPushPool = _onlineDoorInfoPushPool.Distinct().ToList();
                var ret = StartControllerPushTaskAsync();
            }
        }

        /// <summary>
        /// Queues one controller for connector configuration and starts or flags the push loop
        /// without awaiting it.
        /// </summary>
        private void AddControllerGuidToConfigureConnectorsPool(Guid controllerGuid)
        {
            lock (_configureConnectorsPoolLock)
            {
                _configureConnectorsPool.Add(controllerGuid);
                _configureConnectorsPool = _configureConnectorsPool.Distinct().ToList();
                var ret = StartControllerPushTaskAsync();
            }
        }

        internal virtual async Task<bool> TryPushIOConfigToControllerAsync(Guid controllerGuid)
        {
            // An unknown controller or firmware without I/O configuration support ends here with
            // false, and nothing is sent.
            var controller = GetControllerByControllerGuid(controllerGuid);
            if (controller == null)
            {
                this.Log(new LogEntry(LoggingEventType.Warning,
                    string.Format("*** Controller {0} not found ***", controllerGuid)));
                return false;
            }
            else if (!controller.SupportsControllerIOConfig())
            {
                this.Log(new LogEntry(LoggingEventType.Warning,
                    "***Controller " + controller.Name + " has firmware version " +
                    $"{controller.FirmwareMajorVersion}.{controller.FirmwareMinorVersion}.{controller.FirmwareBuildVersion}. " +
                    "It does not support controller IO configuration. Must be version " +
                    ControllerExtensions.MIN_CONTROLLER_VERSION_TO_CONFIG_IO_STRING + " or greater.***"));
                return false;
            }

            // The inputs and outputs query runs first and its result is only logged. Neither
            // status affects the return value, which is true once both calls return.
            var inputsStatus = await GetControllerInputsAndOutputs(controllerGuid, controller);
            var outputsStatus = await PushControllerIOConfigToController(controllerGuid, controller);
            return true;
        }

        /// <summary>
        /// Sends one GetControllerInputsAndOutputsCommand and logs the input and output totals from
        /// the reply. stopped is never set, so the result is the SendCommands outcome.
        /// </summary>
        internal virtual async Task<bool> GetControllerInputsAndOutputs(Guid controllerGuid, Controller controller)
        {
            this.Log(new LogEntry(LoggingEventType.Verbose, $"Get controller inputs and outputs (ControllerGuid: {controllerGuid})"));

            var sendSuccess = false;
            var stopped = false;
            try
            {
                Func<ControllerCommand, ControllerCommand> sender = (ControllerCommand cc) =>
                {
                    cc.GetControllerInputsAndOutputsCommand = new GetControllerInputsAndOutputsCommand();
                    return cc;
                };

                Func<ControllerResponse, bool> receiver = (ControllerResponse cr) =>
                {
                    if (cr.GetControllerInputsAndOutputsResponse == null)
                    {
                        this.Log(new LogEntry(LoggingEventType.Verbose, "Controller " + controller.Name + " did not return inputs and outputs"));
                    }
                    else
                    {
                        var totalInputs = cr.GetControllerInputsAndOutputsResponse.TotalInputs;
                        var totalOutputs = cr.GetControllerInputsAndOutputsResponse.TotalOutputs;
                        this.Log(new LogEntry(LoggingEventType.Verbose, $"Controller {controller.Name} has {totalInputs} inputs and {totalOutputs} outputs"));
                    }
                    // Any single response ends the exchange, whether or not it carried input and
                    // output counts.
                    return false;
                };

                this.Log(new LogEntry(LoggingEventType.Verbose, $"Getting inputs and outputs (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Verbose, $"Done getting inputs and outputs (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                this.Log("Exception when trying to send ConnectorConfig info - " + e.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Blocks the calling thread until the default I/O configuration has been sent. Unlike
        /// TryPushIOConfigToControllerAsync, it does no null or firmware check and skips the inputs
        /// and outputs query, and it discards the result.
        /// </summary>
        public void ScheduleControllerIOConfigUpdate(Guid controllerGuid)
        {
            var controller = GetControllerByControllerGuid(controllerGuid);
            this.PushControllerIOConfigToController(controllerGuid, controller).Wait();
            this.Log("PushControllerIOConfigToController ");
        }

        /// <summary>
        /// Sends one ConfigureIOCommand built from the default input and output arrays. The
        /// receiver ends the exchange on the first response without reading it, so the result
        /// reflects only SendCommands.
        /// </summary>
        internal virtual async Task<bool> PushControllerIOConfigToController(Guid controllerGuid, Controller controller)
        {
            this.Log(new LogEntry(LoggingEventType.Verbose, $"Push Controller IO Config (ControllerGuid: {controllerGuid})"));
            var sendSuccess = false;
            var stopped = false;
            try
            {
                Func<ControllerCommand, ControllerCommand> sender = (ControllerCommand cc) =>
                {
                    // Fresh byte arrays are built each time the sender is called and copied into
                    // ByteStrings.
                    cc.ConfigureIOCommand = new ConfigureIOCommand() {
                        InputsConfig = ByteString.CopyFrom(GetDefaultInputsConfig()),
                        OutputsConfig = ByteString.CopyFrom(GetDefaultOutputsConfig()),
                    };
                    return cc;
                };

                Func<ControllerResponse, bool> receiver = (ControllerResponse cr) =>
                {
                    return false;
                };

                this.Log(new LogEntry(LoggingEventType.Verbose, $"Sending controller IO configuration (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Verbose, $"Sent controller IO configuration (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                this.Log("Exception when trying to send ConnectorConfig info - " + e.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }
        /// <summary>
        /// Sends a SetOutputCommand built by the caller as one command. controllerGuid is used only
        /// in the logs; controller is what SendCommands targets.
        /// </summary>
        internal virtual async Task<bool> SendSetOutputCommandsToController(Guid controllerGuid, Controller controller, SetOutputCommand setOuputCommand)
        {

            this.Log(new LogEntry(LoggingEventType.Verbose, $"Push Output Command (ControllerGuid: {controllerGuid})"));
            var sendSuccess = false;
            var stopped = false;
            try
            {
                Func<ControllerCommand, ControllerCommand> sender = (ControllerCommand cc) =>
                {
                    // The caller's command object is attached as it is, not copied.
                    cc.SetOutputCommand = setOuputCommand;
                    return cc;
                };

                Func<ControllerResponse, bool> receiver = (ControllerResponse cr) =>
                {
                    // The response is not inspected, so success means only that SendCommands
                    // completed.
                    return false;
                };

                this.Log(new LogEntry(LoggingEventType.Verbose, $"Sending output command (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Verbose, $"Sent output command (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                this.Log("Exception when trying to send output command - " + e.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Builds a 30-byte input configuration that is zero everywhere except three entries
        /// indexed by DoorConnectorRuleInput values. Those enum values must be below 30 or the
        /// assignments throw IndexOutOfRangeException.
        /// </summary>
        private byte[] GetDefaultInputsConfig()
        {
            byte[] ioConfigInputStates = Enumerable.Repeat((byte)0x00, 30).ToArray();
            ioConfigInputStates[(int)DoorConnectorRuleInput.ExitDevice] = (byte)DoorConnectorState.NormallyClosedWithResistor;
            ioConfigInputStates[(int)DoorConnectorRuleInput.DoorStatusMonitor] = (byte)DoorConnectorState.NormallyOpenWithResistor;
            ioConfigInputStates[(int)DoorConnectorRuleInput.ForcedArming] = (byte)DoorConnectorState.NormallyOpenWithoutResistor;
            return ioConfigInputStates;
        }
        /// <summary>
        /// Returns 30 bytes, each set to DoorOutputState.Room.
        /// </summary>
        private byte[] GetDefaultOutputsConfig()
        {
            byte defaultState = (byte)DoorOutputState.Room;
            return Enumerable.Repeat(defaultState, 30).ToArray();
        }

        /// <summary>
        /// Asks the controller for a new BLE scan; what it hears comes later in its scan results
        /// (HandleBleScanResultCommand). False for an unknown controller or one too old to scan.
        /// </summary>
        public override async Task<bool> TryPushScanRequestToControllerAsync(Guid controllerGuid)
        {
            // A controller that fails the SupportsScanning check returns false before any BLE
            // session data is cleared or a command is sent.
            this.Log(new LogEntry(LoggingEventType.Verbose, $"BLE scan start (ControllerGuid: {controllerGuid})"));
            var sendSuccess = false;
            var stopped = false;
            try
            {
                var controller = GetControllerByControllerGuid(controllerGuid);
                if (controller.SupportsScanning() == false)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, "******************************************" +
                    "Controller " + controller.Name + " has firmware version " +
                    $"{controller.FirmwareMajorVersion}.{controller.FirmwareMinorVersion}.{controller.FirmwareBuildVersion}. " +
                    "It does not support scanning. Must be version " +
                    ControllerExtensions.MIN_CONTROLLER_VERSION_TO_SCAN_STRING + " or greater." +
                    "******************************************"));
                    return false;
                }

                // Remove previous BLE session information
                _advertisementDataContextCache.RemoveAllConnectedToController(controller.ControllerId);

                // Asks for a 15-second scan with auto restart allowed and a purge after 60
                // seconds.
                Func<ControllerCommand, ControllerCommand> sender = (ControllerCommand cc) =>
                {
                    cc.BleScanCommand = new Models.AcsController.BLE_ScanCommand
                    {
                        AllowAutoRestart = true,
                        ScanSeconds = 15,
                        PurgeAfterSeconds = 60,
                    };
                    return cc;
                };

                // Any response ends the exchange. A scan that fails to start is only logged, so
                // the method can still return true when SendCommands succeeds.
                Func<ControllerResponse, bool> receiver = (ControllerResponse cr) =>
                {
                    if (cr.BleScanResponse == null)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error, $"{controller.Name} ({controller.ControllerGuid}) BLE Scan Response is null"));
                        return false;
                    }
                    else if (cr.BleScanResponse.Response != Models.AcsController.BLE_ScanResponse.Types.Response.Success)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error, $"{controller.Name} ({controller.ControllerGuid}) BLE Scan Failed to Start - Result {cr.BleScanResponse.Response}"));
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, $"{controller.Name} ({controller.ControllerGuid}) scanning started. Result {cr.BleScanResponse.Response}"));
                    }
                    return false;
                };

                this.Log(new LogEntry(LoggingEventType.Verbose, $"BLE scan sending (ControllerGuid: {controllerGuid})"));
                sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Verbose, $"BLE scan completed (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception e)
            {
                this.Log("Exception when trying to send ConnectorConfig info - " + e.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Restarts the controller: its service, or with osRestart its whole system. True when the
        /// controller acknowledged the restart; false for an unknown controller.
        /// </summary>
        public override async Task<bool> RestartControllerAsync(Guid controllerGuid, bool osRestart)
        {
            // received changes only when a RestartResponse arrives with Received set. Without that
            // response it stays false and the method returns false.
            this.Log(new LogEntry(LoggingEventType.Verbose, $"Restart (ControllerGuid: {controllerGuid}, OS restart: {osRestart})"));
            var received = false;
            try
            {
                var controller = GetControllerByControllerGuid(controllerGuid);
                if (controller == null)
                {
                    return false;
                }

                Func<ControllerCommand, ControllerCommand> sender = (ControllerCommand cc) =>
                {
                    cc.RestartCommand = new RestartCommand
                    {
                        RestartType = osRestart ? RestartCommand.Types.RestartType.HardRestart : RestartCommand.Types.RestartType.SoftRestart
                    };
                    return cc;
                };

                Func<ControllerResponse, bool> receiver = (ControllerResponse cr) =>
                {
                    received = cr.RestartResponse?.Received == true;
                    return false;
                };

                var sendSuccess = await SendCommands(controller, sender, receiver);
                this.Log(new LogEntry(LoggingEventType.Information, $"{controller.Name} ({controllerGuid}) restart sent - Success: {sendSuccess}, received: {received}"));
                // True only when the exchange succeeded and the controller acknowledged the
                // restart.
                return sendSuccess && received;
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Exception when trying to restart the controller - " + e.Message, e));
                return false;
            }
        }

        /// <summary>
        /// Keeps at most one background push loop. While the loop runs, a call sets runAgain and
        /// returns the running task, so awaiting callers wait for that loop.
        /// </summary>
        private Task StartControllerPushTaskAsync()
        {
            if (ControllerPushTask == null || ControllerPushTask.IsCompleted)
            {
                var task = Task.Run(async () =>
                {
                    // runAgain is cleared at the start of each pass. A request that arrives during
                    // a pass sets it again, which forces one more full pass.
                    this.runAgain = true;
                    while (this.runAgain == true)
                    {
                        this.runAgain = false;
                        try
                        {
                            // Each pass runs door info, then connector configuration, then
                            // credentials. An exception anywhere in the pass is logged and skips
                            // the rest of that pass only.
                            await PushOnlineDoorInfosAsync();
                            await PushConfigureConnectorsAsync();
                            // Credential pushes wait for the card cache, checking every 3 seconds
                            // for as long as it is building.
                            while (_cardService.IsCacheBuilding)
                            {
                                this.Log(new LogEntry(LoggingEventType.Debug, $"Credential cache is still building. Wait to PushCredentialInfos...", null));
                                await Task.Delay(3000);
                            }

                            // only push cred after initial build
                            await PushCredentialInfosAsync();
                        }
                        catch (Exception e)
                        {
                            this.Log(new LogEntry(LoggingEventType.Error, "Controller: Controller Push Task failure", e));
                        }
                        // ControllerPushTask is cleared after each pass while the loop decides
                        // whether to go round again.
                        this.ControllerPushTask = null;
                    }
                    // Returning Unit makes Task.Run produce a task with a result, which is stored
                    // as ControllerPushTask.
                    return System.Reactive.Unit.Default;
                });
                // The task is recorded after Task.Run returns, so later calls find it and flag
                // runAgain instead of starting a second loop.
                this.ControllerPushTask = task;
                return task;
            }
            else
            {
                this.runAgain = true;
                return ControllerPushTask;
            }
        }

        /// <summary>
        /// Drains the credential pool in first-in, first-out order, one controller at a time. The
        /// lock is held only while a Guid is taken or the pool is checked, not during the push, so
        /// new Guids can be added meanwhile.
        /// </summary>
        private async Task PushCredentialInfosAsync()
        {
            bool getAnother = true;
            while (getAnother)
            {
                // Guid.Empty marks that nothing was taken, so a Guid.Empty in the pool would be
                // removed without a push.
                var guid = Guid.Empty;
                lock (_credentialInfoPushPoolLock)
                {
                    if (_credentialInfoPushPool.Count > 0)
                    {
                        guid = _credentialInfoPushPool.FirstOrDefault();
                        _credentialInfoPushPool.RemoveAt(0);
                    }
                }
                if (guid != Guid.Empty)
                {
                    await PushCredentialInfoToControllerAsync(guid);
                }
                // The pool is checked again after the push, so Guids added during the push are
                // handled in this same call. Example: pool [A, B] pushes A, finds B, pushes B,
                // then stops.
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

            return;
        }
    }
}
