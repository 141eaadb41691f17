using System;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsCalendarEventViewModel
    {
        public int CalendarEventId { get; set; }
        public int CalendarId { get; set; }
        public string Name { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool AllDay { get; set; }
    }
}
