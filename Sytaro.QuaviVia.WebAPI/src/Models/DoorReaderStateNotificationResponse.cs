using Sytaro.Business.Entities;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    /// <summary>
    /// Reader state notification for a single door, carrying the door's external id alongside the
    /// reader states received.
    /// </summary>
    public class DoorReaderStateNotificationResponse
    {
        /// <summary>
        /// Database identifier of the door the reader states belong to.
        /// </summary>
        [DataMember]
        public int DoorId { get; set; }
        /// <summary>
        /// the external Id reference
        /// </summary>
        [DataMember]
        public string DoorExternalId { get; set; }

        /// <summary>
        /// the list of <see cref="ReaderState"/> records being sent
        /// </summary>
        [DataMember]
        public List<ReaderState> ReaderStates { get; set; }

        /// <summary>
        /// the <see cref="System.DateTimeOffset"/> when this  entry was recorded
        /// </summary>
        [DataMember]
        public System.DateTimeOffset ReceivedDateTime { get; set; }
    }
}
