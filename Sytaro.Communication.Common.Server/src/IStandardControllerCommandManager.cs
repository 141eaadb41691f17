namespace Sytaro.Communication.Common.Server
{
    /// <summary>
    /// The standard controller command manager, a ControllerCommandManagerBase; the provider hands
    /// it out as the manager in use.
    /// </summary>
    public interface IStandardControllerCommandManager
    {
    }
}
