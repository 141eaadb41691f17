namespace Sytaro.Communication.Common.Shared
{
    /// <summary>
    /// How a controller output is driven, the value of its slot in ConfigureIOCommand.OutputsConfig.
    /// </summary>
    public enum DoorOutputState
    {
        Room = 1
    }
}
