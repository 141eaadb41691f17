/*
 * Repository contract for organization credential users. It adds, to the soft-delete repository
 * operations, a lookup by user id within a single organization.
 */
namespace Sytaro.Repositories.Interfaces
{
    using Sytaro.Business.Entities;
    using Sytaro.Core.Contracts;

    public interface IOrganizationCredentialUserRepository : IRemovableDataRepository<OrganizationCredentialUser>, IRemovableDataRepository
    {
        OrganizationCredentialUser GetByUserId(int userId, int organizationId);
    }
}
