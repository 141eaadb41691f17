namespace Sytaro.Core.Enums
{
    /// <summary>
    /// How a notification's delivery schedule runs: once at the scheduled time, or repeated at its
    /// interval. SCHEDULED is 0 and the default.
    /// </summary>
    public enum DeliveryScheduleType
    {
        SCHEDULED = 0,
        REPEAT = 1
    }
}
