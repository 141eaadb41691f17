namespace Sytaro.Core.Enums
{
    /// <summary>
    /// Unknown is 0, so a battery level that has not been read defaults to unknown.
    /// </summary>
    public enum DoorBatteryState
    {
        Unknown,
        Normal,
        Low,
        Critical
    }
}
