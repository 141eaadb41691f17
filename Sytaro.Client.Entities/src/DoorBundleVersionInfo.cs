using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorBundleVersionInfo: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorBundleVersionInfo : ReactiveObject
    {
        private int _doorId;
        private int _activeLockBundleVersion;
        private int _latestLockUpdateInfoVersion;
        private bool _hasUpdates;
        private DateTime? _cacheCachedDateTime;
        private DateTime? _lastLockBundleDateTime;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public int ActiveLockBundleVersion { get => _activeLockBundleVersion; set => this.RaiseAndSetIfChanged(ref _activeLockBundleVersion, value); }

        [DataMember]
        public int LatestLockUpdateInfoVersion { get => _latestLockUpdateInfoVersion; set => this.RaiseAndSetIfChanged(ref _latestLockUpdateInfoVersion, value); }

        [DataMember]
        public bool HasUpdates { get => _hasUpdates; set => this.RaiseAndSetIfChanged(ref _hasUpdates, value); }

        [DataMember]
        public DateTime? CacheCachedDateTime { get => _cacheCachedDateTime; set => this.RaiseAndSetIfChanged(ref _cacheCachedDateTime, value); }

        [DataMember]
        public DateTime? LastLockBundleDateTime { get => _lastLockBundleDateTime; set => this.RaiseAndSetIfChanged(ref _lastLockBundleDateTime, value); }
    }
}
