/*
 * Keeps a keyed, observable in-memory set of advertisement contexts, shared as a single MEF
 * export. Each context is keyed by its controller id and address, so a later add with the same
 * pair replaces the earlier one. Writes go to a DynamicData source cache. A bound read-only
 * collection mirrors it for readers, and WatchForChanges lets callers react to adds and to chosen
 * flag changes on updates. RemoveAllConnectedToController uses the key prefix to drop every entry
 * from one controller.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DynamicData;
using System.ComponentModel.Composition;
using Sytaro.Communication.Common.Models.Adv;

namespace Sytaro.Communication.Common.Server.Cache
{
    [Export(typeof(IAdvertisementDataContextCache))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AdvertisementDataContextCache : IAdvertisementDataContextCache
    {
        /// <summary>
        /// Holds the contexts, keyed by GetKey.
        /// </summary>
        private SourceCache<AdvertisementDataContext, string> _sourceCache;
        private ReadOnlyObservableCollection<AdvertisementDataContext> _readOnlyCache;
        private IObservable<IChangeSet<AdvertisementDataContext, string>> _sourceObservable;


        public AdvertisementDataContextCache()
        {
            Console.WriteLine("AdvertisementDataContextCache Created");
            _sourceCache = new SourceCache<AdvertisementDataContext, string>(x => GetKey(x));

            _sourceObservable = _sourceCache.Connect();
            // Bind keeps _readOnlyCache in step with the source cache. It only starts updating
            // once the pipeline is subscribed, which is why Subscribe is called here.
            _sourceObservable.Bind(out _readOnlyCache).Subscribe();            
        }

        public ReadOnlyObservableCollection<AdvertisementDataContext> Cache => _readOnlyCache;

        private string GetControllerKeyPrefix(int controllerId)
        {
            return $"{controllerId}_";
        }

        /// <summary>
        /// For example, controller 3 and address "AB" give the key "3_AB". AddOrUpdate and Remove
        /// both rely on this key.
        /// </summary>
        public string GetKey(AdvertisementDataContext advertisementDataContext)
        {
            //At most, one device sends advertising data to one advertising provider instance
            //So, the combination of FromControllerID and Address should always be unique
            return GetControllerKeyPrefix(advertisementDataContext.FromControllerId) + advertisementDataContext.Address;
        }

        public void AddOrUpdate(AdvertisementDataContext advertisementDataContext)
        {
            _sourceCache.AddOrUpdate(advertisementDataContext);
        }

        public void Remove(AdvertisementDataContext advertisementDataContext)
        {
            _sourceCache.Remove(GetKey(advertisementDataContext));
        }

        /// <summary>
        /// The trailing underscore in the prefix keeps controllers apart: for id 1 the prefix is
        /// "1_", so "12_AB" does not match but "1_AB" does.
        /// </summary>
        public void RemoveAllConnectedToController(int controllerId)
        {
            var controllerKeyPrefix = GetControllerKeyPrefix(controllerId);
            var keysToRemove = _sourceCache.Keys.Where(x => x.StartsWith(controllerKeyPrefix));
            foreach (var key in keysToRemove)
            {
                _sourceCache.Remove(key);
            }
        }

        /// <summary>
        /// Watch for changes, only firing actions on changes to the AdvertisementDataFlags flags.
        /// </summary>
        /// <param name="onChange">Action invoked for each changed context.</param>
        /// <param name="advertisementDataFlags">Flags to watch; when not set, every update fires.</param>
        /// <returns>The subscription.</returns>
        public IDisposable WatchForChanges(Action<AdvertisementDataContext> onChange, AdvertisementDataFlags? advertisementDataFlags = default)
        {
            // Each call makes its own subscription to the connected change stream. The filter runs
            // once per change set.
            var subscription = _sourceObservable.Subscribe(changeSet =>
            {
                var advertisementDataContexts = changeSet
                .Where(change =>
                {
                    // Entries without data are never reported, whatever the change reason.
                    if (change.Current.Data == null) return false; //Ignore nulls
                    else if (change.Reason == ChangeReason.Add)
                    {
                        // Adds always fire, even when a flag filter is given.
                        return true;
                    }
                    else if (change.Reason == ChangeReason.Update)
                    {
                        // An update fires only if a previous value exists. With no filter, any
                        // such update fires; with a filter, the checks below decide.
                        if (!change.Previous.HasValue) return false;
                        else if (!advertisementDataFlags.HasValue) return true;
                        var currentData = change.Current.Data.Value;
                        var previousData = change.Previous.Value.Data.Value;
                        // Each flag set in the filter compares only its own field. For example,
                        // with only DoorOpen set, a DoorOpen change from false to true fires, but
                        // an update that changes only LowBattery does not.
                        if (advertisementDataFlags.Value.Configured && currentData.Configured != previousData.Configured) return true;

                        if (advertisementDataFlags.Value.MomentaryUnlock && currentData.MomentaryUnlock != previousData.MomentaryUnlock) return true;
                        if (advertisementDataFlags.Value.DoorOpen && currentData.DoorOpen != previousData.DoorOpen) return true;
                        if (advertisementDataFlags.Value.DoorUnlocked && currentData.DoorUnlocked != previousData.DoorUnlocked) return true;
                        if (advertisementDataFlags.Value.Lockdown && currentData.Lockdown != previousData.Lockdown) return true;
                        if (advertisementDataFlags.Value.LowBattery && currentData.LowBattery != previousData.LowBattery) return true;
                        if (advertisementDataFlags.Value.CriticalBattery && currentData.CriticalBattery != previousData.CriticalBattery) return true;
                        if (advertisementDataFlags.Value.HasAnyAudit && currentData.HasAnyAudit != previousData.HasAnyAudit) return true;
                        if (advertisementDataFlags.Value.HasAccessDeniedAudit && currentData.HasAccessDeniedAudit != previousData.HasAccessDeniedAudit) return true;
                        if (advertisementDataFlags.Value.HasKeyOverrideAudit && currentData.HasKeyOverrideAudit != previousData.HasKeyOverrideAudit) return true;
                        if (advertisementDataFlags.Value.HasLockdownAudit && currentData.HasLockdownAudit != previousData.HasLockdownAudit) return true;
                        if (advertisementDataFlags.Value.HasBlocklistedCrendentialAudit && currentData.HasBlocklistedCredentialAudit != previousData.HasBlocklistedCredentialAudit) return true;
                        if (advertisementDataFlags.Value.HasDoorAlertAudit && currentData.HasDoorAlertAudit != previousData.HasDoorAlertAudit) return true;
                        if (advertisementDataFlags.Value.HasSystemEventAudit && currentData.HasSystemEventAudit != previousData.HasSystemEventAudit) return true;
                        if (advertisementDataFlags.Value.ActiveRex && currentData.ActiveREX != previousData.ActiveREX) return true;

                    }
                    else if (change.Reason == ChangeReason.Remove)
                    {
                        // Removals never fire.
                        return false;
                    }
                    return false;
                })
                .Select(x => x.Current)
                .GroupBy(c => GetKey(c))
                .Select(g => g.First());

                foreach (var advertisementDataContext in advertisementDataContexts)
                {
                    onChange(advertisementDataContext);
                }
            });
            // Disposing the returned subscription stops further callbacks.
            return subscription;
        }
    }
}
