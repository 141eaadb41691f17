using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "License" data
    /// </summary>
    public interface ILicenseRepository : IDataRepository<License>
    {
    }
}
