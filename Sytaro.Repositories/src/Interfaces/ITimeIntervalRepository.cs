using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "TimeInterval" data
    /// </summary>
    public interface ITimeIntervalRepository : IDataRepository<TimeInterval>
    {
    }
}
