namespace Sytaro.Core.Contracts
{
    public interface IServiceContract
    {
    }
}
