/*
 * Contract that keys lock-reset trackers by message Guid: callers add or update them from parts or
 * whole, then check or fetch them by that Guid.
 */
using Models.AcsMpd;
using System;

namespace Sytaro.Business.Managers
{
    public interface ILockResetTrackingManager
    {
        void AddOrUpdate(Guid messageGuid, string bleAddress, Models.AcsMpd.Lock lockInfo, LockUpdateInfo lockUpdateInfo);
        void AddOrUpdate(LockResetTracker trackedResetItem);
        bool MessageAlreadyTracked(Guid MessageGuid);
        LockResetTracker GetTrackedLockReset(Guid MessageGuid);
    }
}
