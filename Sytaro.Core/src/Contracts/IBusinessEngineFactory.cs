/*
 * Resolves a business engine by type, restricted to IBusinessEngine implementations.
 */
namespace Sytaro.Core.Contracts
{
    public interface IBusinessEngineFactory
    {
        T GetBusinessEngine<T>() where T : IBusinessEngine;
    }
}
