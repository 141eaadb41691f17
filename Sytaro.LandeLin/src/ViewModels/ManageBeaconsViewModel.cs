using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The beacons of one type that the server has heard and not answered yet: the status
    /// check-ins, and the re-beacons after a reboot, scan or discovery. Allowing one lets the server
    /// answer it.
    /// </summary>
    public class ManageBeaconsViewModel : ReactiveObject, IManageBeaconsViewModel
    {
        private readonly IBeaconProvider _beaconProvider;
        private readonly ReadOnlyObservableCollection<BeaconInfo> _beaconInfos;
        private readonly ReadOnlyObservableCollection<BeaconInfo> _reBeaconInfos;
        private readonly ObservableAsPropertyHelper<bool> _beaconVisible;
        private readonly ObservableAsPropertyHelper<bool> _reBeaconVisible;

        public ManageBeaconsViewModel(IScreen screen, BeaconType beaconType = BeaconType.Controller, IBeaconProvider beaconProvider = null)
        {
            HostScreen = screen;
            BeaconType = beaconType;
            _beaconProvider = beaconProvider ?? Locator.Current.GetService<IBeaconProvider>();

            var beacons = _beaconProvider.All.Connect()
                .Filter(x => x.BeaconType == BeaconType)
                .Sort(SortExpressionComparer<BeaconInfo>.Ascending(x => x.Address ?? ""));

            beacons.Filter(x => !IsReBeacon(x))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _beaconInfos)
                .Subscribe();

            beacons.Filter(IsReBeacon)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _reBeaconInfos)
                .Subscribe();

            _beaconVisible = this.WhenAnyValue(x => x.BeaconInfos.Count, count => count > 0)
                .ToProperty(this, x => x.BeaconVisible);
            _reBeaconVisible = this.WhenAnyValue(x => x.ReBeaconInfos.Count, count => count > 0)
                .ToProperty(this, x => x.ReBeaconVisible);

            AllowBeaconCommand = ReactiveCommand.CreateFromTask(async (BeaconInfo beaconInfo) =>
            {
                await _beaconProvider.AllowResponseForAddressAsync(beaconInfo.Address);
                await _beaconProvider.RefreshAsync();
            });
            AllowBeaconCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error allowing the beacon", ex));

            CopyAddressCommand = ReactiveCommand.Create((string address) => Clipboard.SetText(address ?? ""));
            CopyMacAddressCommand = ReactiveCommand.Create((string macAddress) => Clipboard.SetText(macAddress ?? ""));

            RefreshCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await _beaconProvider.RefreshAsync();
            });
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the beacons", ex));
        }

        /// <summary>
        /// A beacon sent after a reboot, scan or discovery, as the server sorts its check-ins.
        /// </summary>
        private static bool IsReBeacon(BeaconInfo beaconInfo)
        {
            return beaconInfo.BeaconStatus == BeaconStatus.Reboot_Done
                   || beaconInfo.BeaconStatus == BeaconStatus.Scan_Done
                   || beaconInfo.BeaconStatus == BeaconStatus.Discover_Done;
        }

        public BeaconType BeaconType { get; }

        public ReadOnlyObservableCollection<BeaconInfo> BeaconInfos => _beaconInfos;

        public ReadOnlyObservableCollection<BeaconInfo> ReBeaconInfos => _reBeaconInfos;

        public bool BeaconVisible => _beaconVisible.Value;

        public bool ReBeaconVisible => _reBeaconVisible.Value;

        public ReactiveCommand<BeaconInfo, Unit> AllowBeaconCommand { get; }

        public ReactiveCommand<string, Unit> CopyAddressCommand { get; }

        public ReactiveCommand<string, Unit> CopyMacAddressCommand { get; }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; set; }

        public IScreen HostScreen { get; }

        public string UrlPathSegment => "managebeacons";
    }
}
