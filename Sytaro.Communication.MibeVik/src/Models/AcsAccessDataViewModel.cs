using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// The access rules sent to the external system: privileges with the time schedules and
    /// calendars they refer to.
    /// </summary>
    public class AcsAccessDataViewModel
    {
        public IEnumerable<AcsPrivilegeViewModel> Privileges { get; set; }
        public IEnumerable<AcsTimeScheduleViewModel> TimeSchedules { get; set; }
        public IEnumerable<AcsCalendarViewModel> Calendars { get; set; }
    }
}
