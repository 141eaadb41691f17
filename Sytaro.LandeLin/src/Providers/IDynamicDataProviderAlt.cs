/*
 * Same contract as the int-keyed provider base, except that the implementer chooses the cache key
 * type U; DoorTemplate uses string.
 */
using DynamicData;
using System;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IDynamicDataProviderAlt<T, U> : IDisposable
    {
        IObservableCache<T, U> All { get; }
        Task<Unit> RefreshAsync();
        void ClearCache();
    }
}
