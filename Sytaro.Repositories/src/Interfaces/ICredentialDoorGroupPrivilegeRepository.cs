using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "CredentialDoorGroupPrivilege" data
    /// </summary>
    public interface ICredentialDoorGroupPrivilegeRepository : IDataRepository<CredentialDoorGroupPrivilege>
    {
    }
}
