/*
 * Defines the queue entry for controller commands. ControllerQueueMessage carries routing data
 * (controller id, priority, expiration, source context) plus a union of eight command payloads,
 * and answers door and type checks by matching over that union. Every payload class derives from
 * TaskQM for its message id and carries a door id; the audit log and firmware payloads each add
 * one more field.
 */
using Sytaro.Core.Context;
using Sytaro.Core.Queue;
using System;

namespace Sytaro.Communication.Server.Managers
{

    public class ControllerQueueMessage : ISemaphoreQueueMessage
    {
        /// <summary>
        /// Null means the message has no expiration set.
        /// </summary>
        public  DateTime? Expiration { get; set; }
        public string ControllerId { get; set; }
        /// <summary>
        /// Defaults to 0, but the queueing methods always set it from their own priority parameter.
        /// </summary>
        public int Priority { get; set; } = 0;

        public ISourceContext SourceContext { get; set; }

        public ControllerQueueMessageUnion ControllerQueueMessageUnion { get; set; }

        /// <summary>
        /// Each of the eight payload cases is compared by its DoorId, so a message matches only the
        /// one door it was created for.
        /// </summary>
        public bool IsMessageForDoor(int doorId)
        {
            return ControllerQueueMessageUnion.Match<bool>(
                unlockQM => unlockQM.DoorId == doorId,
                toggleQM => toggleQM.DoorId == doorId,
                lockdownQM => lockdownQM.DoorId == doorId,
                cancelLockdownQM => cancelLockdownQM.DoorId == doorId,
                getAuditLogsQM => getAuditLogsQM.DoorId == doorId,

                requestLockInfoQM => requestLockInfoQM.DoorId == doorId,
                requestRemoteUpdateQM => requestRemoteUpdateQM.DoorId == doorId,
                requestRemoteUpdateFirmwareQM => requestRemoteUpdateFirmwareQM.DoorId == doorId
            );
        }

        /// <summary>
        /// Compares the exact runtime type with T, so a type derived from a payload class would not
        /// match; a T outside the eight payloads always returns false.
        /// </summary>
        public bool IsMessageUnionOfType<T> ()
        {
            return ControllerQueueMessageUnion.Match<bool>(
                unlockQM => {return unlockQM.GetType()==typeof(T); },
                toggleQM => { return toggleQM.GetType() == typeof(T); },
                lockdownQM => { return lockdownQM.GetType() == typeof(T); },
                cancelLockdownQM => { return cancelLockdownQM.GetType() == typeof(T); },
                getAuditLogsQM => { return getAuditLogsQM.GetType() == typeof(T); },
                requestLockInfoQM => { return requestLockInfoQM.GetType() == typeof(T); },
                requestRemoteUpdateQM => { return requestRemoteUpdateQM.GetType() == typeof(T); },
                requestRemoteUpdateFirmwareQM => { return requestRemoteUpdateFirmwareQM.GetType() == typeof(T); }
            );
        }
    }

    public abstract class TaskQM
    {
     

        /// <summary>
        /// Starts as a fresh Guid, which the queueing methods overwrite with the caller's id or a
        /// new one.
        /// </summary>
        public Guid MessageId { get; set; }=Guid.NewGuid();
    }

    public class UnlockQM : TaskQM
    {
        public int DoorId { get; set; }

    }
    public class ToggleQM : TaskQM
    {
        public int DoorId { get; set; }

    }

    public  class LockdownQM : TaskQM
    {
        public int DoorId { get; set; }

    }

    public class CancelLockdownQM : TaskQM
    {
        public int DoorId { get; set; }

    }

    public class GetAuditLogsQM : TaskQM
    {
        public int DoorId { get; set; }

        /// <summary>
        /// Passed as includeClearLogs when the audit log pull is sent.
        /// </summary>
        public bool IncludeClearLogs { get; set; }
    }

    public class RequestLockInfoQM : TaskQM
    {
        public int DoorId { get; set; }

    }

    public class RequestRemoteUpdateQM : TaskQM
    {
        public int DoorId { get; set; }

    }
    public class RequestRemoteUpdateFirmwareQM : TaskQM
    {
        public int DoorId { get; set; }
        public int FirmwareId { get; set; }

    }
}
