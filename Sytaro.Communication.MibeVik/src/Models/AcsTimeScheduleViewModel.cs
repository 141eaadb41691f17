using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsTimeScheduleViewModel
    {
        public int TimeScheduleId { get; set; }
        public string TimeScheduleName { get; set; }
        public IEnumerable<AcsTimeScheduleIntervalViewModel> TimeIntervals { get; set; }
    }
}
