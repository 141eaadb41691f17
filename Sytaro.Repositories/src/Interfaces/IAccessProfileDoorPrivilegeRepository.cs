using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "AccessProfileDoorPrivilege" data
    /// </summary>
    public interface IAccessProfileDoorPrivilegeRepository : IDataRepository<AccessProfileDoorPrivilege>
    {
    }
}
