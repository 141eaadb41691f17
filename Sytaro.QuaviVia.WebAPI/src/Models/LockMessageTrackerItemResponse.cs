using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    /// <summary>
    /// A <see cref="LockMessageTrackerItemResponse"/> is used to provide insight into the status of an existing message sent to a door
    /// </summary>
    public class LockMessageTrackerItemResponse
    {
        /// <summary>
        /// a UUID assigned to a message to simplify tracking
        /// </summary>
        [DataMember]
        public Guid LockMessageUUID { get; set; }

        /// <summary>
        /// The date and time this entry was created
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// The last date and time this entry was updated
        /// </summary>
        [DataMember]
        public DateTime LastUpdatedDateTime { get; set; }

        /// <summary>
        /// After this time the message will expire if not reconciled and the <see cref="LockMessageStatus"/> will remain at <see cref="LockMessageStatus.AwatingResponse"/>
        /// </summary>
        [DataMember]
        public DateTime ExpireDateTime { get; set; }

        /// <summary>
        /// a <see cref="Door.DoorId"/> for the door a <see cref="LockMessageType"/> was sent to
        /// </summary>
        [DataMember]
        public int DoorId { get; set; }

        /// <summary>
        /// the external identifier that was sent to apply the <see cref="LockMessageType"/> to
        /// </summary>
        [DataMember]
        public string DoorExternalId { get; set; }

        /// <summary>
        /// the type of lock message sent
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public LockMessageType LockMessageType { get; set; }

        /// <summary>
        /// The current status of the lock message
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public LockMessageStatus LockMessageStatus { get; set; }

        /// <summary>
        /// When a lock message consists of sub messages, this is the total amount
        /// </summary>
        [DataMember]
        public int TotalMessageUnionCount { get; set; }

        /// <summary>
        /// When a lock message consists of sub messages, this is the current amount of messages in the union
        /// </summary>
        [DataMember]
        public int CurrentMessageUnionNumber { get; set; }

        /// <summary>
        /// When a bundle is being used, how many events are we expecting
        /// </summary>
        [DataMember]
        public int TotalExpectedReponseBundleCount { get; set; }

        /// <summary>
        /// When a bundle is being used, how many items have returned
        /// </summary>
        [DataMember]
        public int CurrentResponseBundleCount { get; set; }
    }
}
