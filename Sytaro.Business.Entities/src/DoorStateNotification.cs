/*
 * Plain carrier for a door's lock state, stimulus, sensor readings, position and battery state,
 * with sensor flags and an alert code grouped in SensorState.
 */
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    public class DoorStateNotification
    {
        public DoorStateNotification()
        {
        }

        public int DoorId { get; set; }
        public LockState LockState { get; set; }
        public LockState Mues { get; set; }
        public Stimuli Stimuli { get; set; }

        public SensorState SensorState { get; set; }
        public DoorPositionState DoorPositionState { get; set; }
        public DoorBatteryState DoorBatteryState { get; set; }        
    }

    public class SensorState
    {
        public bool DPS { get; set; }
        public bool REX { get; set; }
        public bool Enclosure { get; set; }

        public bool Alert { get; set; }
        /// <summary>
        /// Stored apart from the Alert flag, and nothing here ties the two values together.
        /// </summary>
        public int AlertCode { get; set; }
    }
}
