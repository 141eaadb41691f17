/*
 * Adds to the FirmwareFile repository a lookup by raw version string.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IFirmwareRepository : IDataRepository<FirmwareFile>
    {
        FirmwareFile GetByRawVersion(string rawVersion);
    }
}
