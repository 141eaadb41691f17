/*
 * Reports the state of each reader on one door. ReceivedDateTime is stamped at construction, and
 * each reader entry carries its communication state and encryption flags.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;

namespace Sytaro.Business.Entities
{
    public class DoorReaderStateNotification
    {
        /// <summary>
        /// Set to the UTC time the object is created. If deserialized JSON omits this value, the
        /// object keeps the moment it was built.
        /// </summary>
        public DateTimeOffset ReceivedDateTime { get; set; } = DateTimeOffset.UtcNow;

        public DoorReaderStateNotification()
        {

        }
        public int DoorId { get; set; }
        public List<ReaderState> ReaderStates { get; set; }
    }

    public class ReaderState
    {
        public int ReaderId { get; set; }

        /// <summary>
        /// Written to and read from JSON as the enum member's name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public LockReaderCommState CommState { get; set; }

        public bool SupportsEncryption { get; set; }
        public bool EncryptionEnabled { get; set; }
    }
}
