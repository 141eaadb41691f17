/*
 * Contract for a loggable cache that exposes locks as a read-only observable collection, filled by
 * an asynchronous initialization.
 */
using Models.AcsMpd;
using Sytaro.Communication.Logging;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Sytaro.Business.Managers
{
    public interface ILockInfoCacheManager : ILoggable
    {
        ReadOnlyObservableCollection<Models.AcsMpd.Lock> Items { get; }
        Task InitializeAsync();
    }
}
