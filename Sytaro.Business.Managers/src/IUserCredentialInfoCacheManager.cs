/*
 * Contract for a loggable cache of credential info keyed by ByteString. It is exposed both as a
 * DynamicData observable cache and as a read-only collection, next to a collection of card
 * updates. After asynchronous initialization, callers add, update or remove single credentials by
 * int id, apply single card updates, request an accuracy check, or raise a discrepancy event.
 */
using DynamicData;
using Google.Protobuf;
using Models.AcsController;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Sytaro.Business.Managers
{
    public interface IUserCredentialInfoCacheManager : ILoggable
    {
        ReadOnlyObservableCollection<Models.AcsController.CredentialInfo> Items { get; }
        IObservableCache<CredentialInfo, ByteString> UserCredentialInfoCache { get; }
        Task InitializeAsync();
        void AddOrUpdateCredentialToCache(int credentialId, bool setHasChanges);
        void RemoveCredentialFromCache(int credentialId);
        void RaiseCardUpdateCacheDiscrepancyEvent();

        void UpdateSingleCredentialInCache(CardUpdates cardUpdate);
        void EnsureAccurateCache();
        ReadOnlyObservableCollection<CardUpdates> CardUpdateCache { get; }
    }
}
