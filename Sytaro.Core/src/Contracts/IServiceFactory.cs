/*
 * Creates service clients, plain or duplex, for any IServiceContract type.
 */
namespace Sytaro.Core.Contracts
{
    public interface IServiceFactory
    {
        T CreateClient<T>() where T : IServiceContract;
        T CreateDuplexClient<T>() where T : IServiceContract;
    }
}
