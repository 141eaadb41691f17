/*
 * Runs the device actions configured for a notification, either pulsing a controller's auxiliary
 * output or queuing door commands. RunDeviceActionsForNotification loads the notification's
 * actions and switches on each action's type. Auxiliary-output actions go straight to the
 * controller command manager. Every other handled type goes through HandleDeviceAction with one of
 * the Attempt methods as a delegate. HandleDeviceAction expands the target into door ids, and
 * ProcessDoorAction filters the expanded doors before the delegate queues its command. All
 * repositories and services come from MEF imports, so the class only works after composition has
 * filled those fields.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Context;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported to MEF under its concrete type, so consumers import DeviceActionHandler itself
    /// rather than an interface.
    /// </summary>
    [Export(typeof(DeviceActionHandler))]
    public class DeviceActionHandler : ILoggable
    {
        /// <summary>
        /// Supplies the notification, door group and door repositories; the device action and
        /// controller repositories come from the other factory.
        /// </summary>
        [Import]
        private IRemovableDataRepositoryFactory _removableRepositoryFactory;
        [Import]
        private IDataRepositoryFactory _repositoryFactory;

        /// <summary>
        /// Used for door-group membership and for the set of connectable online door ids that
        /// ProcessDoorAction checks against.
        /// </summary>
        [Import]
        private IDoorService _doorManager;

        [Import]
        private IControllerCommandManagerProvider _controllerCommandManagerProvider;

        /// <summary>
        /// Every door-level command goes through this queue manager, which also answers whether a
        /// matching command is already pending for a door.
        /// </summary>
        [Import]
        private Communication.Common.Server.IControllerCommandQueueManager _controllerCommandQueueManager;

        /// <summary>
        /// Resolved from the provider on each read rather than cached, so each aux-output trigger
        /// uses whatever manager the provider returns at that moment.
        /// </summary>
        private Communication.Common.Server.IControllerCommandManager _controllerCommandManager => _controllerCommandManagerProvider.GetManager();

        /// <summary>
        /// Does nothing; MEF sets the imported fields after construction, and calling any method
        /// before that would dereference null fields.
        /// </summary>
        public DeviceActionHandler()
        {
        }

        /// <summary>
        /// triggerSourceDoorId is the door that raised the notification; it is only used to skip
        /// that door when an action has FilterTriggerSource set.
        /// </summary>
        public void RunDeviceActionsForNotification(int notificationId, int triggerSourceDoorId)
        {
            var notificationRepository = _removableRepositoryFactory.GetRepository<Sytaro.Repositories.Interfaces.INotificationRepository>();
            var deviceActionRepository = _repositoryFactory.GetRepository<Sytaro.Repositories.Interfaces.IDeviceActionRepository>();
            var doorGroupRepository = _removableRepositoryFactory.GetRepository<Sytaro.Repositories.Interfaces.IDoorGroupRepository>();
            var controllerRepository = _repositoryFactory.GetRepository<Sytaro.Repositories.Interfaces.IControllerRepository>();

            // Throws InvalidProgramException when the repository factory import is null.
            if (_repositoryFactory == null)
            {
                throw new InvalidProgramException();
            }

            // A null or empty result logs at Information level and returns before the notification
            // itself is loaded.
            var deviceActions = deviceActionRepository.GetByNotificationId(notificationId);
            if (deviceActions == null || deviceActions.Count() == 0)
            {
                this.Log(new LogEntry(LoggingEventType.Information, string.Format("No Device Actions for notificationId {0}", notificationId)));
                return;
            }

            // A missing notification does not stop processing; the source context is then named
            // "Unknown".
            var notification = notificationRepository.Get(notificationId);
            var notificationName = notification?.Name ?? "Unknown";
            // One source context is shared by all queued commands from this run, so each one is
            // attributed to the same notification.
            var sourceContext = new SourceContext()
            {
                Name = notificationName,
                ContextType = ContextType.Notification
            };

            // Actions are handled independently, and a skipped one does not stop the rest:
            // continue moves to the next action, and break only leaves the switch.
            foreach (var deviceAction in deviceActions)
            {
                switch (deviceAction.ActionType)
                {
                    case DeviceActionType.TriggerAuxOutput:
                        this.Log(new LogEntry(LoggingEventType.Debug, string.Format("TriggerAuxOutput {0}", deviceAction.ActionType)));

                        // For this action type SelectedItemId is a controller id and
                        // SelectedSubItemId is the port, not a door.
                        int controllerId = deviceAction.SelectedItemId;
                        var controller = controllerRepository.Get(controllerId);
                        if (controller == null)
                        {
                            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("TriggerAuxOutput - Controller not found with id {0}", controllerId)));
                            continue;
                        }

                        // Without a port the action is skipped with a Debug log, and nothing is
                        // sent to the controller.
                        if (!deviceAction.SelectedSubItemId.HasValue)
                        {
                            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("TriggerAuxOutput - Controller output trigger is missing a port selection")));
                            continue;
                        }

                        var port = deviceAction.SelectedSubItemId.Value;
                        var outputsOnPort = controller.ControllerIO.ControllerOutputs.Where(x => x.Port == port);

                        // The output command is addressed by the controller's Guid, not by the
                        // repository id that was used to load it.
                        var controllerOutputPairDeviceId = controller.ControllerGuid;

                        // Sent directly through the command manager, without the queue or the
                        // duplicate check used for door actions, with the action's own timing
                        // value.
                        _controllerCommandManager.TriggerControllerAuxOutput(controllerOutputPairDeviceId, port, deviceAction.ActionAuxOutputTiming);
                        break;

                    // Each door-oriented type shares the same target expansion and differs only in
                    // the delegate that queues the command.
                    case DeviceActionType.Unlock:
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptDoorUnlock);
                        break;
                    case DeviceActionType.LockDown:
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptToLockdownDoor);
                        break;
                    case DeviceActionType.CancelLockDown:
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptToCancelLockdownDoor);
                        break;
                    case DeviceActionType.Toggle:
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptDoorToggle);
                        break;
                    case DeviceActionType.PullLogs:
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptPullLogs);
                        break;
                    case DeviceActionType.PullAndClearLogs:
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptPullAndClearLogs);
                        break;
                    case DeviceActionType.RequestRemoteUpdate:
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptRequestLockRemoteUpdate);
                        break;
                    case DeviceActionType.RequestLockInfo:                        
                        HandleDeviceAction(sourceContext, deviceAction, triggerSourceDoorId, AttemptRequestLockInfo);
                        break;
                    // Unrecognised action types are logged at Debug level and do not interrupt the
                    // loop.
                    default:
                        this.Log(new LogEntry(LoggingEventType.Debug, string.Format("Device Action Type not handled {0}", deviceAction.ActionType)));
                        break;
                }
            }
        }

        /// <summary>
        /// Expands the action's target into door ids according to ActionItemType and applies the
        /// delegate to each one.
        /// </summary>
        private void HandleDeviceAction(ISourceContext sourceContext, DeviceAction deviceAction, int triggerSourceDoorId, Action<ISourceContext, int> action)
        {
            var doorRepository = _removableRepositoryFactory.GetRepository<Sytaro.Repositories.Interfaces.IDoorRepository>();

            // Logged at Success level before targets are resolved, so it appears even when the
            // target expands to no doors.
            this.Log(new LogEntry(LoggingEventType.Success, string.Format("{0} triggered", deviceAction.ActionType)));

            switch (deviceAction.ActionItemType)
            {
                // A single-door target calls the delegate directly and skips ProcessDoorAction.
                // That means no online check and no trigger-source filter: with
                // FilterTriggerSource set and SelectedItemId equal to triggerSourceDoorId, that
                // door is still acted on.
                case DeviceActionItemType.Door:
                    action(sourceContext, deviceAction.SelectedItemId);
                    break;

                case DeviceActionItemType.DoorGroup:
                    // The door service returns key/value pairs whose Key is passed on as the door
                    // id.
                    var doorsForDoorGroup = _doorManager.GetDoorsByDoorGroupAsKeyValue(deviceAction.SelectedItemId);
                    foreach (var door in doorsForDoorGroup)
                    {
                        ProcessDoorAction(sourceContext, door.Key, triggerSourceDoorId, action, deviceAction.FilterTriggerSource);
                    }
                    break;

                case DeviceActionItemType.Location:
                    // For location and organization targets SelectedItemId is the location or
                    // organization id, and the doors come from the door repository.
                    var doorsForLocation = doorRepository.GetDoorsByLocation(deviceAction.SelectedItemId);
                    foreach (var door in doorsForLocation)
                    {
                        ProcessDoorAction(sourceContext, door.DoorId, triggerSourceDoorId, action, deviceAction.FilterTriggerSource);
                    }
                    break;

                case DeviceActionItemType.Organization:
                    var doorsForOrganization = doorRepository.GetDoorsByOrganization(deviceAction.SelectedItemId);
                    foreach (var door in doorsForOrganization)
                    {
                        ProcessDoorAction(sourceContext, door.DoorId, triggerSourceDoorId, action, deviceAction.FilterTriggerSource);
                    }
                    break;

                default:
                    this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Debug, String.Format("Device Action Item Type not handled {0}", deviceAction.ActionItemType)));
                    break;
            }
        }

        /// <summary>
        /// Applies two gates before running the delegate on a door from a group, location or
        /// organization: the door must be connectable and online, and it must not be the trigger
        /// source when filtering is on.
        /// </summary>
        private void ProcessDoorAction(ISourceContext sourceContext, int doorId, int triggerSourceDoorId, Action<ISourceContext, int> action, bool enableTriggerSourceFilter)
        {
            var doorRepository = _removableRepositoryFactory.GetRepository<Sytaro.Repositories.Interfaces.IDoorRepository>();

            // The door is reloaded by id so the online check and the log messages use its DoorId
            // and Name.
            var door = doorRepository.Get(doorId);

            // Fetched again for every door, so a group of N doors makes N calls to the door
            // service.
            var allOnlineDoorIds = _doorManager.GetConnectableOnlineDoorIds();
            if (!allOnlineDoorIds.Contains(door.DoorId))
            {
                this.Log(new LogEntry(LoggingEventType.Information, "skipping " + door.Name + " because it's not connectable"));
                return;
            }

            // Example: triggerSourceDoorId 7 and a group holding doors 7, 8 and 9 with the filter
            // on gives commands for 8 and 9 only; with the filter off, all three get one.
            if (enableTriggerSourceFilter && door.DoorId == triggerSourceDoorId)
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "skipping " + door.Name + " because it's the trigger source and trigger source filter is enabled"));
                return;
            }

            action(sourceContext, door.DoorId);
        }

        /// <summary>
        /// The Attempt methods follow one pattern: check for a pending command of the same kind for
        /// the door, queue one only if none exists, and log the outcome.
        /// </summary>
        private void AttemptDoorUnlock(ISourceContext sourceContext, int doorId)
        {
            // Prevents stacking duplicate unlocks when several actions or notifications target the
            // same door before the queue drains.
            if (!_controllerCommandQueueManager.HasQueuedUnlockMessageForDoor(doorId))
            {
                // Queued at High priority with an expiry 30 seconds from now in UTC and a fresh
                // Guid for each command.
                _controllerCommandQueueManager.QueueUnlockDoorAsync(
                          sourceContext,
                          doorId,
                          Common.Enums.MessagePriority.High,
                          DateTime.UtcNow.AddSeconds(30),
                          Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to unlock door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} unlock because it's already queued to unlock", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }

        /// <summary>
        /// Same pattern as unlock, checking only for a pending lockdown for this door.
        /// </summary>
        private void AttemptToLockdownDoor(ISourceContext sourceContext, int doorId)
        {
            if (!_controllerCommandQueueManager.HasQueuedLockdownMessageForDoor(doorId))
            {
                _controllerCommandQueueManager.QueueLockdownDoorAsync(
                          sourceContext,
                          doorId,
                          Common.Enums.MessagePriority.High,
                          DateTime.UtcNow.AddSeconds(30),
                          Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to lockdown door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} lockdown because it's already queued to lockdown", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }

        /// <summary>
        /// Checks only for a pending cancel-lockdown, so a queued lockdown does not block queuing a
        /// cancel for the same door.
        /// </summary>
        private void AttemptToCancelLockdownDoor(ISourceContext sourceContext, int doorId)
        {
            if (!_controllerCommandQueueManager.HasQueuedCancelLockdownMessageForDoor(doorId))
            {
                _controllerCommandQueueManager.QueueCancelLockdownDoorAsync(
                          sourceContext,
                          doorId,
                          Common.Enums.MessagePriority.High,
                          DateTime.UtcNow.AddSeconds(30),
                          Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to cancel lockdown door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} cancel lockdown because it's already queued to cancel lockdown", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }

        private void AttemptDoorToggle(ISourceContext sourceContext, int doorId)
        {
            if (!_controllerCommandQueueManager.HasQueuedToggleDoorMessageForDoor(doorId))
            {
                // Toggle is queued at Normal priority, where unlock, lockdown and cancel-lockdown
                // use High.
                _controllerCommandQueueManager.QueueToggleDoorAsync(
                            sourceContext,
                            doorId,
                            Common.Enums.MessagePriority.Normal,
                            DateTime.UtcNow.AddSeconds(30),
                            Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to toggle door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} toggle because it's already queued to toggle", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }

        /// <summary>
        /// Shares the pending pull-logs check with AttemptPullLogs, so a queued plain pull blocks a
        /// pull-and-clear for the same door, and the reverse also holds.
        /// </summary>
        private void AttemptPullAndClearLogs(ISourceContext sourceContext, int doorId)
        {
            if (!_controllerCommandQueueManager.HasQueuedRemotePullLogsMessageForDoor(doorId))
            {
                // The true argument is the only difference from the call in AttemptPullLogs, which
                // passes false.
                _controllerCommandQueueManager.QueueRemotePullLogsAsync(
                            sourceContext,
                            doorId,
                            true,
                            0,
                            DateTime.UtcNow.AddSeconds(30),
                            Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to pull and clear logs for door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} pull and clear logs because it's already queued to pull logs", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }

        private void AttemptPullLogs(ISourceContext sourceContext, int doorId)
        {
            if (!_controllerCommandQueueManager.HasQueuedRemotePullLogsMessageForDoor(doorId))
            {
                _controllerCommandQueueManager.QueueRemotePullLogsAsync(
                           sourceContext,
                           doorId,
                           false,
                           0,
                           DateTime.UtcNow.AddSeconds(30),
                           Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to pull logs for door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} pull logs  because it's already queued to pull logs", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }

        /// <summary>
        /// Queued at Low priority with a 120-second expiry, the longest of the Attempt methods; the
        /// others use 30 seconds.
        /// </summary>
        private void AttemptRequestLockRemoteUpdate(ISourceContext sourceContext, int doorId)
        {
            if (!_controllerCommandQueueManager.HasQueuedRequestRemoteUpdateMessageForDoor(doorId))
            {
                _controllerCommandQueueManager.QueueRequestRemoteUpdateDoorAsync(
                          sourceContext,
                          doorId,
                          Common.Enums.MessagePriority.Low,
                          DateTime.UtcNow.AddSeconds(120),
                          Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to request remote lock update for door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} request remote lock update because it's already queued", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }

        /// <summary>
        /// Low priority like the remote update, but with the usual 30-second expiry.
        /// </summary>
        private void AttemptRequestLockInfo(ISourceContext sourceContext, int doorId)
        {
            if (!_controllerCommandQueueManager.HasQueuedRequestLockInfoMessageForDoor(doorId))
            {
                _controllerCommandQueueManager.QueueRequestLockInfoUpdateAsync(
                          sourceContext,
                          doorId,
                          Common.Enums.MessagePriority.Low,
                          DateTime.UtcNow.AddSeconds(30),
                          Guid.NewGuid());

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Device Action is attempting to request lock info for door id {0}", doorId)));
            }
            else
            {
                var information = string.Format("Device Action is skipping door id {0} request lock info because it's already queued", doorId);
                this.Log(new LogEntry(LoggingEventType.Debug, information));
            }
        }
    }
}
