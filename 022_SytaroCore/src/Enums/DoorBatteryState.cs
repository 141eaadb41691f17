namespace Sytaro.Core.Enums
{
    /// <summary>
    /// UNKNOWN is 0, so a battery level that has not been read defaults to unknown.
    /// </summary>
    public enum DoorBatteryState
    {
        UNKNOWN,
        OK,
        LOW,
        CRITICAL
    }
}
