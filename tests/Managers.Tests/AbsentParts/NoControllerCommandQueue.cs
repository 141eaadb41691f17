using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sytaro.Communication.Common.Server;
using Sytaro.Core.Context;

namespace Managers.Tests.AbsentParts
{
    /// <summary>
    /// Stands for 020's controller command queue (controller communication is not in the build
    /// yet): no controller is connected, so nothing is queued.
    /// </summary>
    [Export(typeof(IControllerCommandQueueManager))]
    public class NoControllerCommandQueue : IControllerCommandQueueManager
    {
        public bool HasQueuedUnlockMessageForDoor(int doorId) => false;
        public Task<bool> QueueUnlockDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
        public bool HasQueuedToggleDoorMessageForDoor(int doorId) => false;
        public Task<bool> QueueToggleDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
        public bool HasQueuedLockdownMessageForDoor(int doorId) => false;
        public Task<bool> QueueLockdownDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
        public bool HasQueuedCancelLockdownMessageForDoor(int doorId) => false;
        public Task<bool> QueueCancelLockdownDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
        public bool HasQueuedRemotePullLogsMessageForDoor(int doorId) => false;
        public Task<bool> QueueRemotePullLogsAsync(ISourceContext sourceContext, int doorId, bool includeClearLogs, int priority = 0, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
        public bool HasQueuedRequestLockInfoMessageForDoor(int doorId) => false;
        public Task<bool> QueueRequestLockInfoUpdateAsync(ISourceContext sourceContext, int doorId, int priority = 1, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
        public bool HasQueuedRequestRemoteUpdateMessageForDoor(int doorId) => false;
        public Task<bool> QueueRequestRemoteUpdateDoorAsync(ISourceContext sourceContext, int doorId, int priority = 2, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
        public bool HasQueuedRequestRemoteUpdateFirmwareMessageForDoor(int doorId) => false;
        public Task<bool> QueueRequestRemoteUpdateFirmwareAsync(ISourceContext sourceContext, int doorId, int firmwareId, int priority = 1, DateTime? queueExpiration = null, Guid? messageId = null) => Task.FromResult(false);
    }
}
