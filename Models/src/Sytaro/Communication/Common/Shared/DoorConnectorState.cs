namespace Sytaro.Communication.Common.Shared
{
    /// <summary>
    /// How a controller input is wired, the value of its slot in ConfigureIOCommand.InputsConfig.
    /// </summary>
    public enum DoorConnectorState
    {
        NormallyOpenWithoutResistor = 0,
        NormallyClosedWithResistor = 1,
        NormallyOpenWithResistor = 2
    }
}
