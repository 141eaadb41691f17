using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// Events the external locks reported since the time asked for. ReportedResultsDateTimeHistory
    /// is the Unix time up to which this container reports, to be passed to the next request.
    /// </summary>
    public class ExternalEventsContainer
    {
        public ulong ReportedResultsDateTimeHistory { get; set; }
        public List<ExternalDeviceLog> DeviceLogs { get; set; } = new List<ExternalDeviceLog>();
        public List<ExternalKeyUpdateLog> KeyUpdateEvents { get; set; } = new List<ExternalKeyUpdateLog>();
        public bool HasDeviceLogs => DeviceLogs != null && DeviceLogs.Any();
        public bool HasKeyUpdateLogs => KeyUpdateEvents != null && KeyUpdateEvents.Any();
    }
}
