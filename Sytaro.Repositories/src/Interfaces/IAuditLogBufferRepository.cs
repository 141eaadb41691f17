using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "AuditLogBuffer" data
    /// </summary>
    public interface IAuditLogBufferRepository : IDataRepositoryGuid<AuditLogBuffer>
    {
    }
}
