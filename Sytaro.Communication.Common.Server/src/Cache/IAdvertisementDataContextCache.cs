using System;
using System.Collections.ObjectModel;
using Sytaro.Communication.Common.Models.Adv;

namespace Sytaro.Communication.Common.Server.Cache
{
    /// <summary>
    /// The shared cache of BLE advertisement contexts, one entry per controller and device address.
    /// </summary>
    public interface IAdvertisementDataContextCache
    {
        ReadOnlyObservableCollection<AdvertisementDataContext> Cache { get; }

        string GetKey(AdvertisementDataContext advertisementDataContext);

        void AddOrUpdate(AdvertisementDataContext advertisementDataContext);

        void Remove(AdvertisementDataContext advertisementDataContext);

        void RemoveAllConnectedToController(int controllerId);

        IDisposable WatchForChanges(Action<AdvertisementDataContext> onChange, AdvertisementDataFlags? advertisementDataFlags = default);
    }
}
