/*
 * Contract for queuing per-door commands to controllers, pairing each Queue method with a
 * HasQueued check for the same door and command kind. Every Queue method takes a source context
 * and door id, then optional priority, expiration time and message id. Default priorities differ
 * by kind: 2 for unlock, toggle, lockdown, cancel lockdown and remote update, 1 for lock-info and
 * firmware updates, and 0 for log pulls.
 */
using NetMQ.Sockets;
using Sytaro.Communication.Logging;
using System;
using Sytaro.Core.Context;
using System.Threading.Tasks;

namespace Sytaro.Communication.Common.Server
{
	public interface IControllerCommandQueueManager
    {
        /// <summary>
        /// Lets a caller check for an already queued message of this kind before queuing another
        /// for the same door.
        /// </summary>
        bool HasQueuedUnlockMessageForDoor(int doorId);
        Task<bool> QueueUnlockDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null);

        bool HasQueuedToggleDoorMessageForDoor(int doorId);
        Task<bool> QueueToggleDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null);

        bool HasQueuedLockdownMessageForDoor(int doorId);
        Task<bool> QueueLockdownDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null);

        bool HasQueuedCancelLockdownMessageForDoor(int doorId);
        Task<bool> QueueCancelLockdownDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null);

        bool HasQueuedRemotePullLogsMessageForDoor(int doorId);
        /// <summary>
        /// includeClearLogs comes before the optional arguments, so every caller must supply it.
        /// </summary>
        Task<bool> QueueRemotePullLogsAsync(ISourceContext sourceContext, int doorId, bool includeClearLogs, int priority = 0, DateTime? queueExpiration = null, Guid? messageId = null);

        bool HasQueuedRequestLockInfoMessageForDoor(int doorId);
        Task<bool> QueueRequestLockInfoUpdateAsync(ISourceContext sourceContext, int doorId, int priority = 1, DateTime? queueExpiration = null, Guid? messageId = null);

        bool HasQueuedRequestRemoteUpdateMessageForDoor(int doorId);
        Task<bool> QueueRequestRemoteUpdateDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null);

        bool HasQueuedRequestRemoteUpdateFirmwareMessageForDoor(int doorId);
        /// <summary>
        /// firmwareId is required and precedes the optional priority, expiration and message id.
        /// </summary>
        Task<bool> QueueRequestRemoteUpdateFirmwareAsync(ISourceContext sourceContext, int doorId, int firmwareId, int priority = 1, DateTime? queueExpiration = null, Guid? messageId = null);

    }
}
