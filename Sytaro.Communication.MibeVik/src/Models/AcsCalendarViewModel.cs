using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsCalendarViewModel
    {
        public int CalendarId { get; set; }
        public string Name { get; set; }
        public IEnumerable<AcsCalendarEventViewModel> CalendarEvents { get; set; }
    }
}
