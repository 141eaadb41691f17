/*
 * Base contract for disposable providers that hold their items in an int-keyed observable cache,
 * with refresh and cache clearing.
 */
using DynamicData;
using System;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IDynamicDataProvider<T> : IDisposable
    {
        IObservableCache<T, int> All { get; }
        /// <summary>
        /// Yields Unit, so the Task signals only that the refresh has finished.
        /// </summary>
        Task<Unit> RefreshAsync();
        void ClearCache();
    }
}
