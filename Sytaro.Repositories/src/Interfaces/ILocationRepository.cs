/*
 * Adds to the removable Location repository a lookup by external id string.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    public interface ILocationRepository : IRemovableDataRepository<Location>
    {
        Location GetByExternalId(string externalId);
    }
}
