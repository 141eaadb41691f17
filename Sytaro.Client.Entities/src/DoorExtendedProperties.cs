using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorExtendedProperties: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorExtendedProperties : ReactiveEntityBase
    {
        private int _doorId;
        private string _bluetoothAddress;
        private int _lockBundleVersion;
        private DateTime? _lastLockBundleDateTime;
        private Byte _batteryPowerRemaining;
        private DateTime? _batteryStatusLastUpdated;
        private bool _hasUpdates;
        private string _lockFirmwareVersion;
        private string _exteriorFirmwareVersion;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public string BluetoothAddress { get => _bluetoothAddress; set => this.RaiseAndSetIfChanged(ref _bluetoothAddress, value); }

        [DataMember]
        public int LockBundleVersion { get => _lockBundleVersion; set => this.RaiseAndSetIfChanged(ref _lockBundleVersion, value); }

        [DataMember]
        public DateTime? LastLockBundleDateTime { get => _lastLockBundleDateTime; set => this.RaiseAndSetIfChanged(ref _lastLockBundleDateTime, value); }

        [DataMember]
        public Byte BatteryPowerRemaining { get => _batteryPowerRemaining; set => this.RaiseAndSetIfChanged(ref _batteryPowerRemaining, value); }

        [DataMember]
        public DateTime? BatteryStatusLastUpdated { get => _batteryStatusLastUpdated; set => this.RaiseAndSetIfChanged(ref _batteryStatusLastUpdated, value); }

        [DataMember]
        public bool HasUpdates { get => _hasUpdates; set => this.RaiseAndSetIfChanged(ref _hasUpdates, value); }

        [DataMember]
        public string LockFirmwareVersion { get => _lockFirmwareVersion; set => this.RaiseAndSetIfChanged(ref _lockFirmwareVersion, value); }

        [DataMember]
        public string ExteriorFirmwareVersion { get => _exteriorFirmwareVersion; set => this.RaiseAndSetIfChanged(ref _exteriorFirmwareVersion, value); }
    }
}
