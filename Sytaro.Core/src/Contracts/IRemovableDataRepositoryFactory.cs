/*
 * Returns a removable repository by type, constrained to IRemovableDataRepository.
 */
namespace Sytaro.Core.Contracts
{
    public interface IRemovableDataRepositoryFactory
    {
        T GetRepository<T>() where T : IRemovableDataRepository;
    }
}
