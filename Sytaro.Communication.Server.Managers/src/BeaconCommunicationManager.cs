using DynamicData;
using Sytaro.Communication.Common.Server.Beacon;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Sytaro.Communication.Server.Managers
{
	[Export(typeof(IBeaconCommunicationManager))]
	public class BeaconCommunicationManager : ILoggable, IBeaconCommunicationManager
	{
		object _beaconLock;
		readonly object _responseLock = new object();
		private readonly IObservableCache<BeaconInfo, string> _all;
		private readonly ISourceCache<BeaconInfo, string> _source;
		private readonly IDisposable _cleanup;
		protected ReadOnlyObservableCollection<BeaconInfo> _statusBeaconCheckins;
		protected ReadOnlyObservableCollection<BeaconInfo> _newAndReBeaconCheckins;

		public BeaconCommunicationManager()
		{
			_beaconLock = new object();		
			// Keyed by Address, so a later check-in from the same device replaces the earlier
			// entry rather than adding one.
			_source = new SourceCache<BeaconInfo, string>(p => p.Address);
			_all = _source.AsObservableCache();
			_cleanup = new CompositeDisposable(_all, _source);
			var changeSet = _all.Connect();
			// Status check-ins stay visible for five minutes after their last add or update, then
			// drop out of the bound list.
			IDisposable cleanup = changeSet
				.ExpireAfter(item => TimeSpan.FromMinutes(5), scheduler: null)
				.Filter(x => x.BeaconStatus != BeaconStatus.Reboot_Done && x.BeaconStatus != BeaconStatus.Scan_Done && x.BeaconStatus != BeaconStatus.Discover_Done)
				.Synchronize(_beaconLock)
				.Bind(out _statusBeaconCheckins, 100)
				.DisposeMany()
				.Subscribe();

			changeSet = _all.Connect();
			// Reboot, scan and discover completions expire after six seconds, so responses to them
			// must be allowed quickly.
			IDisposable newAndReCleanup = changeSet
				.ExpireAfter(item => TimeSpan.FromSeconds(6), scheduler: null)
				.Filter(x => x.BeaconStatus == BeaconStatus.Reboot_Done || x.BeaconStatus == BeaconStatus.Scan_Done || x.BeaconStatus == BeaconStatus.Discover_Done)
				.Synchronize(_beaconLock)
				.Bind(out _newAndReBeaconCheckins, 100)
				.DisposeMany()
				.Subscribe();			
		}

		/// <summary>
		/// Returns a list of all beacons currently within the check in list. This includes new and re-checkins.
		/// </summary>
		public IEnumerable<BeaconInfo> GetPendingBeaconInfos()
		{
			// The two filters are disjoint on BeaconStatus, so an address appears at most once in
			// the combined list.
			lock (_beaconLock) return _statusBeaconCheckins.Concat(_newAndReBeaconCheckins).ToList();
		}

		public void AllowResponseForAddress(string address)
		{
			this.Log($"Beacon - AllowResponseForAddress called for {address}");

			// Flags are set on the cached instance, then AddOrUpdate republishes it so the expiry
			// timer restarts and watchers see the change.
			var response = GetPendingBeaconInfos().Where(b => b.Address == address).FirstOrDefault();
			if (response is object && response.Address == address)
			{
				response.AllowResponse = true;
				_source.AddOrUpdate(response);
			}
		}

		public void AllowSendIdentifyForAddress(string address)
		{
			this.Log($"Beacon - AllowSendIdentifyForAddress called for {address}");

			var response = GetPendingBeaconInfos().Where(b => b.Address == address).FirstOrDefault();
			if (response is object && response.Address == address)
			{
				response.SendIdentify = true;
				_source.AddOrUpdate(response);
			}
		}

		public bool CanSendResponseTo(BeaconInfo beaconInfo)
		{
			// Returns a value that indicates whether a beacon response should be sent.

			lock (_responseLock)
			{
				// Is there already a currently enqueued response for the same address?
				int count = GetPendingBeaconInfos().Where(b => b.Address == beaconInfo.Address && b.AllowResponse == true).Count();
				// A response is allowed only when one was granted earlier; removing the entry means
				// each grant answers a single check-in.
				if (count > 0)
				{
					// Yes; remove this beacon info from the cache.
					_source.Remove(beaconInfo);
					return true;
				}
				else
				{
					// No; add or update this beacon info in the cache.
					_source.AddOrUpdate(beaconInfo);
					return false;
				}
			}
		}

		/// <summary>
		/// Pass clear as false to only check; the default consumes the identify flag so it is sent
		/// once.
		/// </summary>
		public bool CanSendIdentifyTo(BeaconInfo beaconInfo, bool clear = true)
		{
			// Returns a value that indicates whether a beacon identify message should be sent.

			var identify = GetPendingBeaconInfos()
				.Where(b => b.Address == beaconInfo.Address && b.SendIdentify == true).FirstOrDefault();
			if (identify is object)
			{
				if (clear)
				{
					identify.SendIdentify = false;
					_source.AddOrUpdate(identify);
				}

				return true;
			}
			return false;
		}
		public IDisposable Watch(Action<BeaconInfo> onChange)
		{
			return _all.Connect().Subscribe(cs =>
			{
				foreach (var change in cs)
				{
					// Removals carry the removed item as Current, so onChange also fires for
					// expired or removed beacons.
					if (change.Current is object)
					{
						onChange(change.Current);
					}
				}
			});
		}
	} // End of class BeaconCommunicationManager
} // End of namespace Sytaro.Communication.Server.Managers
