/*
 * Adds to the MobileCredentialStatus repository a parameterless read that returns one
 * MobileCredentialStatus.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IMobileCredentialStatusRepository : IDataRepository<MobileCredentialStatus>
    {
        MobileCredentialStatus GetMobileCredentialStatus();
    }
}
