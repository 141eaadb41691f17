namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// A weekly interval: it starts StartTimeMinutes after midnight and lasts Duration minutes on
    /// each day that is set.
    /// </summary>
    public class AcsTimeScheduleIntervalViewModel
    {
        public int TimeIntervalId { get; set; }
        public int TimeScheduleId { get; set; }
        public int StartTimeMinutes { get; set; }
        public int Duration { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
        public bool Holiday { get; set; }
        public bool SpecialDay1 { get; set; }
        public bool SpecialDay2 { get; set; }
    }
}
