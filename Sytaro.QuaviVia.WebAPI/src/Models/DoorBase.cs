using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    /// <remarks>
    /// A <see cref="DoorBase"/> contain all the properties required to create a door, containing all the settings
    /// for a <see cref="Door"/>
    /// </remarks>
    public class DoorBase
    {
        /// <summary>
        /// Database Identifier
        /// </summary>
        public int DoorId { get; set; }

        /// <summary>
        /// the external identifer, generally a portal, powerIQ, etc
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        public string ExternalId { get; set; }

        /// <summary>
        /// This is used as a holding place for all extra data associated with a door.
        /// </summary>
        /// <remarks>
        /// It is treated as a generic text field; you can store a json structure, csv, plain text; essentially any form of text.
        /// You may choose to use this elsewhere
        /// </remarks>
        [DataMember]
        public string ExternalData { get; set; }

        /// <summary>
        /// the minimum validation date
        /// </summary>
        /// <remarks>
        /// This should come from your source application.  Ideally this should be the most revenr
        /// time a door was significantly change
        /// </remarks>
        [DataMember]
        public DateTime MinimumValidationDate { get; set; }

        /// <summary>
        /// the <see cref="LockType"/> of this door
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public Core.Enums.LockType? LockType { get; set; }

        /// <summary>
        /// the number or identifier of the lock on the door, if any
        /// </summary>
        [DataMember]
        public string LockNumber { get; set; }

        /// <summary>
        /// the name for this door
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// an <see cref="Int32"/> representing the <see cref="Door"/>'s <see cref="Sytaro.Business.Entities.Location"/> record
        /// </summary>
        [DataMember]
        public int? LocationId { get; set; } = 1;

        /// <summary>
        /// notes to be saved with this door's record
        /// </summary>
        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// the time zone set for this door
        /// </summary>
        [DataMember]
        public string TimeZone { get; set; }

        /// <summary>
        /// the <see cref="Sytaro.Core.Enums.LockMode"/> for this door
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public Core.Enums.LockMode? LockMode { get; set; }

        /// <summary>
        /// The date the battery was last changed
        /// </summary>
        [DataMember]
        public DateTime BatteryLastChanged { get; set; }

        /// <summary>
        /// The date the door was installed
        /// </summary>
        [DataMember]
        public DateTime InstallationDate { get; set; }
    }
}
