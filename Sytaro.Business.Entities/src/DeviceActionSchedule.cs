/*
 * Links a device action, by DeviceActionId, to a SystemSchedule through ScheduleId and the
 * Schedule navigation. Schedule is virtual, so a subclass or proxy can override it.
 */
using Sytaro.Core.Common;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    public class DeviceActionSchedule : EntityBase
    {
        [DataMember]
        public int DeviceActionScheduleId { get; set; }

        [DataMember]
        public int ScheduleId { get; set; }

        [DataMember]
        public virtual SystemSchedule Schedule { get; set; }

        [DataMember]
        public int DeviceActionId { get; set; }

        public DeviceActionSchedule()
        {

        }
    }
}
