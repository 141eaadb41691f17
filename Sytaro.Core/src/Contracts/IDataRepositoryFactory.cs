/*
 * Returns a repository by its type, constrained to the non-generic IDataRepository.
 */
namespace Sytaro.Core.Contracts
{
    public interface IDataRepositoryFactory
    {
        T GetRepository<T>() where T : IDataRepository;
    }
}
