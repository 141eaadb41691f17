using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "CredentialDoorPrivilege" data
    /// </summary>
    public interface ICredentialDoorPrivilegeRepository : IDataRepository<CredentialDoorPrivilege>
    {
    }
}
