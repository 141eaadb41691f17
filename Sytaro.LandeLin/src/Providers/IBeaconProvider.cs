using Sytaro.Core.Common;
using System.Collections.Generic;
using DynamicData;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// "Spy" system which records all Sytaro Beacons which respond
    /// within the defined timeframe.
    /// </summary>
    public interface IBeaconProvider
    {
        /// <summary>
        /// Allows response for the specified address.
        /// </summary>
        /// <param name="address"></param>
        void AllowResponseForAddress(string address);
        /// <summary>
        /// Async form of AllowResponseForAddress, taking the same address string.
        /// </summary>
        Task AllowResponseForAddressAsync(string address);

        /// <summary>
        /// Allows the specified address to send an identify request.
        /// </summary>
        /// <param name="address"></param>
        void AllowSendIdentifyForAddress(string address);
        Task AllowSendIdentifyForAddressAsync(string address);

        /// <summary>
        /// Takes BeaconInfo items, while All is keyed by a string.
        /// </summary>
        void Remove(IEnumerable<BeaconInfo> items);

        /// <summary>
        /// Provides the cache of all collected <see cref="BeaconInfo"/> items.
        /// </summary>
        IObservableCache<BeaconInfo, string> All { get; }

        /// <summary>
        /// The task carries no beacons. Collected items are read from All.
        /// </summary>
        Task<Unit> RefreshAsync();
    }
}
