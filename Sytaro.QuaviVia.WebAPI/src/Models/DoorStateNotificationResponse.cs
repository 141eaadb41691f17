using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    /// <summary>
    /// Initiate a contact to QuaviVia Central with a payload of the door's current status including lock(door) status and sensor status.
    /// Center updates the status of the door internally.
    /// 
    /// <para>As QuaviVia Central does not know the actual implementation of the door, it will use this information to yield control operations to the QuaviVia Applications APIs</para>
    /// </summary>
    public class DoorStateNotificationResponse
    {
        /// <summary>
        /// the <see cref="Door"/> being updated
        /// </summary>
        [DataMember]
        public int DoorId { get; set; }
        /// <summary>
        /// the external Id reference
        /// </summary>
        [DataMember]
        public string DoorExternalId { get; set; }
        /// <summary>
        /// The <see cref="LockState"/> of the door
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public LockState LockState { get; set; }
        /// <summary>
        /// the reason for the last change in the door's <see cref="LockState"/>
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public Stimuli LastStimuli { get; set; }
        /// <summary>
        /// The state of the any and all sensors identified during installation
        /// </summary>
        [DataMember]
        public SensorState SensorState { get; set; }

        /// <summary>
        /// The <see cref="DoorPositionState"/> state of the door
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public DoorPositionState DoorPositionState { get; set; }
    }
}
