/*
 * Defines what a firmware push status view binds to: a settable lock message UUID and last tracker
 * item, two parameterless commands that each yield a LockMessageTrackerItem, and read-only
 * progress and upload flags.
 */
using System;
using System.Reactive;
using Sytaro.Client.Entities;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IFirmwarePushDoorStatusViewModel
    {
        Guid CurrentLockMessageUuid { get; set; }

        LockMessageTrackerItem LastLockMessageTrackerItem { get; set; }

        ReactiveCommand<Unit, LockMessageTrackerItem> GetLatestLockMessageTrackerItemForUuidCommand { get; }

        ReactiveCommand<Unit, LockMessageTrackerItem> GetLatestLockMessageTrackerItemForDoorCommand { get; }

        /// <summary>
        /// Progress is exposed as a string, not a number, so its formatting is left to the
        /// implementation.
        /// </summary>
        string PercentComplete { get; }

        /// <summary>
        /// Property to flag if the lock is uploading firmware.
        /// </summary>
        bool IsFirmwareUploading { get; }
    }
}
