namespace Sytaro.Communication.Common.Shared
{
    /// <summary>
    /// The slot of each door input in a controller's input configuration (ConfigureIOCommand.InputsConfig).
    /// </summary>
    public enum DoorConnectorRuleInput
    {
        ExitDevice = 0,
        DoorStatusMonitor = 1,
        ForcedArming = 2
    }
}
