using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "AuditPullScheduleFilter" data
    /// </summary>
    public interface IAuditPullScheduleFilterRepository : IDataRepository<AuditPullScheduleFilter>
    {
    }
}
