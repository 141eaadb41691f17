/*
 * Sends door commands (unlock, toggle, lockdown, cancel lockdown, audit log pull, lock info,
 * remote update, firmware update) to the controller command manager, either at once or through a
 * per-controller queue. Each Queue...Async method wraps the door id and a message id in a typed
 * payload and passes it to QueueMessage. QueueMessage looks up the door: for an offline door it
 * adds the message to the SemaphoreQueue and returns a completed true, and for any other door it
 * runs the command immediately. The queue later runs stored messages through
 * ControllerTaskBuilder, which sends each command and waits on lock message tracking for a final
 * status, resending on FAILURE_TRYAGAIN. The Has...ForDoor methods scan that same queue.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Context;
using Sytaro.Core.Enums;
using Sytaro.Core.Queue;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Business.Entities;

namespace Sytaro.Communication.Server.Managers
{
    /// <summary>
    /// One WCF instance and one shared MEF part; the constructor also publishes itself through the
    /// static Instance, which holds the most recently constructed object.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    [Export(typeof(IControllerCommandQueueManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ControllerCommandQueueManager : IControllerCommandQueueManager, ILoggable
    {
        [Import]
        public IControllerCommandManagerProvider _controllerCommandManagerProvider;

        [Import]
        public ILockMessageTrackingService _lockMessageTrackingManager;

        [Import] private IRemovableDataRepositoryFactory _removableRepositoryFactory;
        /// <summary>
        /// Evaluated on every read, so the provider is asked each time; ControllerTaskBuilder reads
        /// it once per message so all steps of one command use the same manager.
        /// </summary>
        public IControllerCommandManager _controllerCommandManager => _controllerCommandManagerProvider.GetManager();

        public static ControllerCommandQueueManager Instance { get; private set; }

        /// <summary>
        /// Holds only messages for offline doors, since QueueMessage is the only place that adds to
        /// it.
        /// </summary>
        private SemaphoreQueue<ControllerQueueMessage, bool> _queue;
    
        public ControllerCommandQueueManager()
        {
            Console.WriteLine("ControllerCommandQueueManager Created");
            Instance = this;

            // Messages are keyed by the controller id string, so doors on the same controller
            // share one semaphore key. The task builder is called with isOnlineCommand left at
            // false, so queued messages take the tracked send-and-wait path.
            _queue = new SemaphoreQueue<ControllerQueueMessage, bool>(semaphoreKeySelector: cqm => cqm.ControllerId,
                taskBuilder: (ControllerQueueMessage cqm) => ControllerTaskBuilder(cqm));
        }

        #region QueueUnlockDoor


        /// <summary>
        /// Messages already started count too, because GetQueuedMessagesForDoor includes them by
        /// default. Since only offline-door messages enter the queue, this is false for a door that
        /// was online when its commands were issued.
        /// </summary>
        public bool HasQueuedUnlockMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x=>x.IsMessageUnionOfType<UnlockQM>());
            return queuedMessagesForDoor.Any();
        }

        /// <summary>
        /// The message id, given or generated, becomes the UUID that RequestRemoteActionAsync later
        /// matches against tracking updates. The same pattern is repeated by every Queue...Async
        /// method below.
        /// </summary>
        public Task<bool> QueueUnlockDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            UnlockQM qmu = new UnlockQM { DoorId = doorId, MessageId = messageId ?? Guid.NewGuid() };
            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }

        #endregion

        #region QueueToggleDoor

        public bool HasQueuedToggleDoorMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x => x.IsMessageUnionOfType<ToggleQM>());
            return queuedMessagesForDoor.Any();
        }
        public Task<bool> QueueToggleDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            ToggleQM qmu = new ToggleQM { DoorId = doorId, MessageId = messageId ?? Guid.NewGuid() };
            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }

        #endregion

        #region QueueLockdownDoor
        public bool HasQueuedLockdownMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x => x.IsMessageUnionOfType<LockdownQM>());
            return queuedMessagesForDoor.Any();
        }
        public Task<bool> QueueLockdownDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            LockdownQM qmu = new LockdownQM { DoorId = doorId, MessageId = messageId ?? Guid.NewGuid() };
            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }

        #endregion

        #region QueueCancelLockdownDoor

        public bool HasQueuedCancelLockdownMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x => x.IsMessageUnionOfType<CancelLockdownQM>());

            return queuedMessagesForDoor.Any();

        }

        public Task<bool> QueueCancelLockdownDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            CancelLockdownQM qmu = new CancelLockdownQM { DoorId = doorId, MessageId = messageId ?? Guid.NewGuid() };

            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }

        #endregion

        #region QueueRemotePullLogs
        public bool HasQueuedRemotePullLogsMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x => x.IsMessageUnionOfType<GetAuditLogsQM>());

            return queuedMessagesForDoor.Any();
        }

        /// <summary>
        /// Defaults to priority 0, while lock info and firmware default to 1 and the door actions
        /// to 2.
        /// </summary>
        public Task<bool> QueueRemotePullLogsAsync(ISourceContext sourceContext, int doorId, bool includeClearLogs, int priority = 0, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            GetAuditLogsQM qmu = new GetAuditLogsQM { DoorId = doorId, IncludeClearLogs = includeClearLogs, MessageId = messageId ?? Guid.NewGuid() };
            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }
        #endregion

        #region QueueRequestLockInfo

        public bool HasQueuedRequestLockInfoMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x => x.IsMessageUnionOfType<RequestLockInfoQM>());

            return queuedMessagesForDoor.Any();
        }

        public Task<bool> QueueRequestLockInfoUpdateAsync(ISourceContext sourceContext, int doorId, int priority = 1, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            RequestLockInfoQM qmu = new RequestLockInfoQM { DoorId = doorId, MessageId = messageId ?? Guid.NewGuid() };

            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }
        #endregion

        #region QueueRequestRemoteUpdate
        public bool HasQueuedRequestRemoteUpdateMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x => x.IsMessageUnionOfType<RequestRemoteUpdateQM>());

            return queuedMessagesForDoor.Any();
        }

        public Task<bool> QueueRequestRemoteUpdateDoorAsync(ISourceContext sourceContext, int doorId, int priority=2, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            RequestRemoteUpdateQM qmu = new RequestRemoteUpdateQM { DoorId = doorId, MessageId = messageId ?? Guid.NewGuid() };

            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }
        #endregion

        #region QueueRequestRemoteUpdateFirmware
        public bool HasQueuedRequestRemoteUpdateFirmwareMessageForDoor(int doorId)
        {
            var queuedMessagesForDoor = GetQueuedMessagesForDoor(doorId).Where(x => x.IsMessageUnionOfType<RequestRemoteUpdateFirmwareQM>());

            return queuedMessagesForDoor.Any();
        }

        /// <summary>
        /// The firmware id travels in the payload and is passed unchanged to
        /// RequestRemoteUpdateFirmwareAsync.
        /// </summary>
        public Task<bool> QueueRequestRemoteUpdateFirmwareAsync(ISourceContext sourceContext, int doorId, int firmwareId, int priority = 1, DateTime? queueExpiration = null, Guid? messageId = null)
        {
            RequestRemoteUpdateFirmwareQM qmu = new RequestRemoteUpdateFirmwareQM { DoorId = doorId, FirmwareId = firmwareId, MessageId = messageId ?? Guid.NewGuid() };

            return QueueMessage(sourceContext: sourceContext, doorId: doorId, qmu, priority: priority, queueExpiration: queueExpiration);
        }
        #endregion

        #region -private helper methods-

        /// <summary>
        /// Wraps one controller command. An online command is sent once and its own bool is the
        /// result; otherwise the command goes through RequestRemoteActionAsync, and the result
        /// comes from lock message tracking.
        /// </summary>
        private async Task<bool> DoRemoteActionAsync(string remoteActionName, Func<Guid, Task<bool>> action,
            Guid? messageId = null, bool isOnlineCommand = false)
        {
            this.Log($"--------------------Starting {remoteActionName}");
            bool result = false;
            if (isOnlineCommand)
            {
                result = await action(messageId ?? Guid.NewGuid());
            }
            else
            {
                // The inner lambda discards the bool returned by the action, so on this path
                // success depends only on the tracked status.
                var successful = await this.RequestRemoteActionAsync(
                    messageId ?? Guid.NewGuid(),
                    async uuid =>
                    {
                        //Perform the action
                        await action(uuid);

                    });

                result = successful;
                this.Log($"--------------------Completing {remoteActionName}. result = {result}");
            }
            return result;


        }
        /// <summary>
        /// Dispatches a message to the controller command matching its payload type.
        /// isOnlineCommand is true only when QueueMessage calls this directly for an online door;
        /// the queue calls it with the default false.
        /// </summary>
        private async Task<bool> ControllerTaskBuilder(ControllerQueueMessage message, bool isOnlineCommand = false)
        {
            this.Log($"START ControllerTaskBuilder {message.ControllerId}");

            var sourceContext = message.SourceContext;
            var ccm = _controllerCommandManager;

            // The eight handlers follow the same case order as the Match calls in
            // ControllerQueueMessage. The pull-logs and remote-update calls take no source
            // context.
            var resp = await message.ControllerQueueMessageUnion.Match(
                async qm =>
                {
                    return await DoRemoteActionAsync(
                        "UnlockDoor",
                        uuid => ccm.UnlockDoorAsync(sourceContext: sourceContext, doorId: qm.DoorId, messageUuid: uuid),
                        qm.MessageId,
                        isOnlineCommand);
                },
                async qm =>
                {
                    return await DoRemoteActionAsync(
                        "ToggleDoor",
                        uuid => ccm.ToggleDoorAsync(sourceContext: sourceContext, doorId: qm.DoorId, messageUuid: uuid),
                        qm.MessageId,
                        isOnlineCommand);
                },
                async qm =>
                {
                    return await DoRemoteActionAsync(
                        "LockdownDoor",
                        uuid => ccm.LockdownDoorAsync(sourceContext: sourceContext, doorId: qm.DoorId, messageUuid: uuid),
                        qm.MessageId, isOnlineCommand);
                },
                async qm =>
               {
                   return await DoRemoteActionAsync(
                       "CancelLockdownDoor",
                       uuid => ccm.CancelLockdownDoorAsync(sourceContext: sourceContext, doorId: qm.DoorId, messageUuid: uuid),
                       qm.MessageId, isOnlineCommand);
               },
                async qm =>
                {
                    return await DoRemoteActionAsync(
                        "RequestRemotePullLogs",
                        uuid => ccm.RequestRemotePullLogsAsync(doorId: qm.DoorId, messageUuid: uuid, includeClearLogs:qm.IncludeClearLogs),
                        qm.MessageId, isOnlineCommand);
                },
                async qm =>
                {
                    return await DoRemoteActionAsync(
                        "RequestLockInfoUpdate",
                        uuid => ccm.RequestLockInfoUpdateAsync(sourceContext: sourceContext, doorId: qm.DoorId, messageUuid: uuid),
                        qm.MessageId, isOnlineCommand);
                },
                async qm =>
               {
                   return await DoRemoteActionAsync(
                       "RequestRemoteUpdate",
                       uuid => ccm.RequestRemoteUpdateDoorAsync(doorId: qm.DoorId, messageUuid: uuid),
                       qm.MessageId, isOnlineCommand);
               },
               async qm =>
              {
                  return await DoRemoteActionAsync(
                      "RequestRemoteUpdateFirmware",
                      uuid => ccm.RequestRemoteUpdateFirmwareAsync(doorId: qm.DoorId, firmwareId: qm.FirmwareId, messageUuid: uuid),
                      qm.MessageId, isOnlineCommand);
              }
            );

            this.Log($"COMPLETE ControllerTaskBuilder {message.ControllerId}");
            return resp;

        }
        /// <summary>
        /// Filters the whole queue by door and returns the messages as a materialized list; with
        /// includeIsStarted false, entries already started are left out.
        /// </summary>
        private IList<ControllerQueueMessage> GetQueuedMessagesForDoor(int doorId, bool includeIsStarted = true)
        {

            return _queue.GetQueue().Where(j => j.Message.IsMessageForDoor(doorId) && (includeIsStarted || !j.IsStarted)).Select(x=>x.Message).ToList();

        }

        /// <summary>
        /// Builds the queue entry and chooses between deferring and sending now. The returned task
        /// means different things: for an offline door it is true once the message is queued, and
        /// for an online door it is the command's own result.
        /// </summary>
        private Task<bool> QueueMessage(ISourceContext sourceContext, int doorId, ControllerQueueMessageUnion qmu, int priority, DateTime? queueExpiration)
        {
            // The controller id is stored as a string, so a door on controller 17 gets the key
            // "17", and a door with no controller or no record gets "0".
            ControllerQueueMessage message = new ControllerQueueMessage
            {
                SourceContext = sourceContext,
                ControllerId = GetControllerIdForDoor(doorId).ToString(),
                Priority = priority,
                Expiration = queueExpiration,
                ControllerQueueMessageUnion=qmu
            };
 
            // A door missing from the repository counts as online and is sent immediately.
            var isDoorOffline = IsDoorOffline(doorId);
            if (isDoorOffline)
            {
                _queue.AddMessage(message);
                return  Task.FromResult(true);
            }
            else
            {

                return ControllerTaskBuilder(message, true);
            }



        }


        /// <summary>
        /// Sends the request and waits for a tracked status. DONE returns true. The other
        /// terminal statuses return false, and so does 30 seconds with no update. Any non-terminal
        /// update restarts the 30 seconds.
        /// </summary>
        private async Task<bool> RequestRemoteActionAsync(Guid messageId,
            Func<Guid, Task> sendRequest)
        {
            // Completed by the tracking callback; it is swapped for a fresh one on each retry, so
            // the loop always waits on the current attempt.
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            // Each non-final update resets this 30-second window, so a slow lock that keeps
            // reporting progress is not cut off.
            var refreshableTimeout = new RefreshableTimeout(TimeSpan.FromSeconds(30));
            
            int attempts = 0;
            // attempts runs from 0 to 3, so FAILURE_TRYAGAIN can trigger up to 3 resends: 4 sends in
            // total. A fourth FAILURE_TRYAGAIN ends the call with false.
            int maxAttempts = 3; 
            
            bool runAgain = false;
            
            // The subscription is filtered by messageId, and the callback checks the UUID again.
            // It stays active across all retries and is disposed only after the loop ends.
            var disposable = _lockMessageTrackingManager.WatchForChanges(item =>
            {
                var status = item.LockMessageStatus;
                if (item.LockMessageUUID == messageId)
                {
                    this.Log($"--------------------Received update for lock message {messageId}. Status = {status}");
                    if (status == LockMessageStatus.DONE ||
                        status == LockMessageStatus.FAILURE_STOP ||
                        status == LockMessageStatus.FAILURE_INVALID_KEYS ||
                        status == LockMessageStatus.FAILURE_NOT_IN_RANGE ||
                        status == LockMessageStatus.BLE_CANCELED ||
                        status == LockMessageStatus.FAILURE_TRYAGAIN ||
                        status == LockMessageStatus.CANCELLED ||
                        status == LockMessageStatus.ERROR
                        )
                    {
                        // The order matters here. runAgain and the new completion source are set
                        // before the old one is completed with false, so when WhenAny wakes up the
                        // loop sees runAgain true and the next pass waits on the fresh source.
                        // Example: the first FAILURE_TRYAGAIN sets attempts to 1 and triggers the
                        // second send.
                        if (status == LockMessageStatus.FAILURE_TRYAGAIN && attempts<maxAttempts)
                        {
                            attempts++;
                            runAgain = true;
                            refreshableTimeout.Refresh();
                            var previousTaskCompletionSource = taskCompletionSource;
                            taskCompletionSource = new TaskCompletionSource<bool>();
                            previousTaskCompletionSource.SetResult(false);
                        }
                        else
                        {
                            // A final status stops the timer. The IsCompleted guard matters
                            // because SetResult throws on a completion source that is already
                            // completed.
                            refreshableTimeout.Dispose();
                            if (!taskCompletionSource.Task.IsCompleted)
                            {
                                // Only DONE yields true. Every other final status, including
                                // FAILURE_TRYAGAIN after the retries are used up, yields false.
                                var result = status == LockMessageStatus.DONE;
                                taskCompletionSource.SetResult(result);
                            }
                        }
                    }
                    else
                    {
                        // Any status not listed above counts as progress and only extends the
                        // timeout.
                        refreshableTimeout.Refresh();
                    }
                }
            }, messageId);
            
            do
            {
                if (runAgain)
                {
                    runAgain = false;
                    this.Log($"Retrying {messageId}. Attempt {attempts}");
                }
                //We are now going to wait for the message to complete, timeout, or to get some response in the middle
                //These are all events that are adjacent to the request, and as such they are async.
                var timeoutTask = refreshableTimeout.Start();
                this.Log($"--------------------Send Request");
                // Every attempt resends with the same messageId, so tracking updates for retries
                // still match the subscription.
                await sendRequest(messageId);
                this.Log($"--------------------Send Request Complete");
                // Returns on whichever happens first: a tracked result for this attempt or the
                // timeout. A timeout leaves runAgain false, which ends the loop.
                await Task.WhenAny(taskCompletionSource.Task, timeoutTask);
                //Since we cant handle the results here, we need to sync this method.
                //This is done by creating a taskcompletionsource
                //And waiting for it to either succeed on complete, or timeout.
            }
            while (runAgain);
             
            disposable.Dispose();

            // Not completed here means the last wait ended by timeout, including a timeout after a
            // retry, because the fresh source was never completed.
            if (taskCompletionSource.Task.IsCompleted)
            {
                this.Log($"--------------------Returning {messageId}. Result = {taskCompletionSource.Task.Result}");
                return taskCompletionSource.Task.Result;
            }

            this.Log($"--------------------Returning {messageId}. FAILED because of timeout");
            return false;

        }
        /// <summary>
        /// Returns 0 both for an unknown door and for a door with no controller, so these doors'
        /// messages share the controller key "0".
        /// </summary>
        private int GetControllerIdForDoor(int doorId)
        {
            var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            var door = doorRepository.Get(doorId);
            if (door == null)
            {
                return 0;
            }
            if (!door.ControllerId.HasValue)
            {
                return 0;
            }
            return door.ControllerId.Value;
        }

        /// <summary>
        /// Only a door whose DoorType is Offline counts as offline; a door not found in the
        /// repository returns false.
        /// </summary>
        private bool IsDoorOffline(int doorId)
        {
            var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            var door = doorRepository.Get(doorId);
            if (door == null)
            {
                return false;
            }
            if (door.DoorType == DoorType.Offline)
            {
                return true;
            }
            return false;
        }


        #endregion
    }
}
