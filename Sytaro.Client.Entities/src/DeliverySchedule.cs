using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DeliverySchedule: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DeliverySchedule : ReactiveEntityBase
    {
        private int _deliveryScheduleId;
        private string _externalId;
        private string _externalData;
        private int _interval;
        private DeliveryScheduleInterval _deliveryScheduleInterval;
        private TimeSpan _deliveryTime;
        private DateTime _startDate;
        private DateTime _nextDelivery;

        [DataMember]
        public int DeliveryScheduleId { get => _deliveryScheduleId; set => this.RaiseAndSetIfChanged(ref _deliveryScheduleId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public int Interval { get => _interval; set => this.RaiseAndSetIfChanged(ref _interval, value); }

        [DataMember]
        public DeliveryScheduleInterval DeliveryScheduleInterval { get => _deliveryScheduleInterval; set => this.RaiseAndSetIfChanged(ref _deliveryScheduleInterval, value); }

        [DataMember]
        public TimeSpan DeliveryTime { get => _deliveryTime; set => this.RaiseAndSetIfChanged(ref _deliveryTime, value); }

        [DataMember]
        public DateTime StartDate { get => _startDate; set => this.RaiseAndSetIfChanged(ref _startDate, value); }

        [DataMember]
        public DateTime NextDelivery { get => _nextDelivery; set => this.RaiseAndSetIfChanged(ref _nextDelivery, value); }


        private string _deliveryScheduleName;

        public DeliverySchedule()
        {
        }

        /// <summary>
        /// Every <paramref name="interval"/> units from <paramref name="startDate"/>, at the time of
        /// day of <paramref name="deliveryTime"/>.
        /// </summary>
        public DeliverySchedule(int interval, DeliveryScheduleInterval deliveryScheduleInterval, DateTime deliveryTime, DateTime startDate)
        {
            Interval = interval;
            DeliveryScheduleInterval = deliveryScheduleInterval;
            DeliveryTime = deliveryTime.TimeOfDay;
            StartDate = startDate;
        }
        /// <summary>
        /// Client only: the schedule as text.
        /// </summary>
        public string DeliveryScheduleName { get => _deliveryScheduleName; set => this.RaiseAndSetIfChanged(ref _deliveryScheduleName, value); }

        /// <summary>
        /// The schedule itself, handed to the update call; the server keeps no change state for it.
        /// </summary>
        public DeliverySchedule Modified() => this;
    }
}
