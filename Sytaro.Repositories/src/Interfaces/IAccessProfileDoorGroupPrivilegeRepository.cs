using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "AccessProfileDoorGroupPrivilege" data
    /// </summary>
    public interface IAccessProfileDoorGroupPrivilegeRepository : IDataRepository<AccessProfileDoorGroupPrivilege>
    {
    }
}
