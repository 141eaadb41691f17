using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Client.Entities.Util;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorStateNotification: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorStateNotification : ReactiveObject
    {
        private int _doorId;
        private LockState _lockState;
        private LockState _mues;
        private Stimuli _stimuli;
        private SensorState _sensorState;
        private DoorPositionState _doorPositionState;
        private DoorBatteryState _doorBatteryState;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public LockState LockState { get => _lockState; set => this.RaiseAndSetIfChanged(ref _lockState, value); }

        [DataMember]
        public LockState Mues { get => _mues; set => this.RaiseAndSetIfChanged(ref _mues, value); }

        [DataMember]
        public Stimuli Stimuli { get => _stimuli; set => this.RaiseAndSetIfChanged(ref _stimuli, value); }

        [DataMember]
        public SensorState SensorState { get => _sensorState; set => this.RaiseAndSetIfChanged(ref _sensorState, value); }

        [DataMember]
        public DoorPositionState DoorPositionState { get => _doorPositionState; set => this.RaiseAndSetIfChanged(ref _doorPositionState, value); }

        [DataMember]
        public DoorBatteryState DoorBatteryState { get => _doorBatteryState; set => this.RaiseAndSetIfChanged(ref _doorBatteryState, value); }


        /// <summary>
        /// Compares the data members, so a fresh list from the server changes only the doors that
        /// differ.
        /// </summary>
        public static IEqualityComparer<DoorStateNotification> DoorStateNotificationComparer { get; } = new DataMemberComparer<DoorStateNotification>();
    }
}
