namespace Sytaro.Business.Managers.Test
{
    /// <summary>
    /// The controller command manager that applies the controller test switches
    /// (ITestControllerConfiguration).
    /// </summary>
    public interface ITestControllerCommandManager
    {
    }
}
