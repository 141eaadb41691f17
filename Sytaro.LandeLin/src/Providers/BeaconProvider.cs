/*
 * Keeps a cache of pending beacon infos fetched from the beacon service, keyed by address and
 * port, and forwards permission calls for an address to that service. The constructor starts a
 * refresh in the background without waiting for it, so All may be empty at first and fills when
 * the fetch completes. Service calls run through WithClient, so most failures are logged rather
 * than thrown.
 */
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public class BeaconProvider : BaseProvider, IBeaconProvider
    {
        #region Members

        private IServiceFactory _serviceFactory;
        private readonly object _locker = new object();
        private readonly IObservableCache<BeaconInfo, string> _all;
        private readonly ISourceCache<BeaconInfo, string> _source;
        private readonly IDisposable _cleanup;

        #endregion Members

        #region Constructor

        public BeaconProvider(IServiceFactory serviceFactory = null) : base()
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            _source = new SourceCache<BeaconInfo, string>(GetBeaconKey);
            // The refresh is not awaited, so the constructor returns at once and the cache fills
            // later.
            Task.Run(async () => await RefreshAsync());
            _all = _source.AsObservableCache();

            _cleanup = new CompositeDisposable(_all, _source);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Two infos with the same address and port share a key, so the later one replaces the
        /// earlier; for example, Address "hostA" and Port 9000 give "hostA:9000".
        /// </summary>
        private static string GetBeaconKey(BeaconInfo b) => $"{b.Address}:{b.Port}";

        public void GetPendingBeaconInfos()
        {
            WithClient(_serviceFactory.CreateClient<IBeaconService>(), (client) =>
            {
                var infos = client.GetPendingBeaconInfos();

                // Clear and reload happen in one Edit batch, so subscribers get a single change
                // set. If the service call throws first, Edit never runs and the previous contents
                // stay.
                _source.Edit(x =>
                {
                    x.Clear();
                    x.AddOrUpdate(infos);
                });
            });
        }

        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                GetPendingBeaconInfos();
                return Unit.Default;
            });
        }

        public void AllowResponseForAddress(string address)
        {
            WithClient(_serviceFactory.CreateClient<IBeaconService>(), (client) =>
            {
                client.AllowResponseForAddress(address);
            });
        }

        /// <summary>
        /// Runs the blocking call on the thread pool; the returned task completes normally for most
        /// service errors, because WithClient handles them.
        /// </summary>
        public Task AllowResponseForAddressAsync(string address)
        {
            return Task.Run(() => AllowResponseForAddress(address));
        }

        public void AllowSendIdentifyForAddress(string address)
        {
            WithClient(_serviceFactory.CreateClient<IBeaconService>(), (client) =>
            {
                client.AllowSendIdentifyForAddress(address);
            });
        }

        public Task AllowSendIdentifyForAddressAsync(string address)
        {
            return Task.Run(() => AllowSendIdentifyForAddress(address));
        }

        #endregion Methods

        #region ICacheProvider<BeaconInfo> Members

        public IObservableCache<BeaconInfo, string> All => _all;

        /// <summary>
        /// Removes the given items by key; any exception is swallowed, and items removed before it
        /// stay removed.
        /// </summary>
        public void Remove(IEnumerable<BeaconInfo> items)
        {
            try
            {
                lock (_locker)
                {
                    foreach (var item in items)
                        _source.Remove(item);
                }
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            _cleanup.Dispose();
        }

        #endregion ICacheProvider<BeaconInfo> Members
    }
}
