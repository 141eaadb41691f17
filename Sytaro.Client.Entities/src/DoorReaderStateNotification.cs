using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Client.Entities.Util;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorReaderStateNotification: the same data members under
    /// the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorReaderStateNotification : ReactiveObject
    {
        private DateTimeOffset _receivedDateTime = DateTimeOffset.UtcNow;
        private int _doorId;
        private List<ReaderState> _readerStates;

        [DataMember]
        public DateTimeOffset ReceivedDateTime { get => _receivedDateTime; set => this.RaiseAndSetIfChanged(ref _receivedDateTime, value); }

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public List<ReaderState> ReaderStates { get => _readerStates; set => this.RaiseAndSetIfChanged(ref _readerStates, value); }


        /// <summary>
        /// Compares the data members, so a fresh list from the server changes only the doors that
        /// differ.
        /// </summary>
        public static IEqualityComparer<DoorReaderStateNotification> DoorReaderStateNotificationComparer { get; } = new DataMemberComparer<DoorReaderStateNotification>();
    }
}
