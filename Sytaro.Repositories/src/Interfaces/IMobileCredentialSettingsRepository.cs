/*
 * Implements both the generic and the non-generic IDataRepository and adds a parameterless read of
 * MobileCredentialSettings.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IMobileCredentialSettingsRepository : IDataRepository<MobileCredentialSettings>, IDataRepository
    {
        MobileCredentialSettings GetMobileCredentialSettings();
    }
}
