/*
 * Declares a beacon list split into two read-only observable collections, BeaconInfos and
 * ReBeaconInfos, each with its own visibility flag. Commands allow a beacon, copy an address or
 * MAC address passed in as a string, and refresh.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using Sytaro.Core.Common;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManageBeaconsViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageBeacons.xaml)
    /// </summary>
    public interface IManageBeaconsViewModel : IRoutableViewModel
    {
        BeaconType BeaconType { get; }

        ReadOnlyObservableCollection<BeaconInfo> BeaconInfos { get; }

        ReadOnlyObservableCollection<BeaconInfo> ReBeaconInfos { get; }

        #region IDE Suggested Properties and Methods

        bool BeaconVisible { get; }

        bool ReBeaconVisible { get; }

        /// <summary>
        /// Takes the BeaconInfo row itself as the parameter.
        /// </summary>
        ReactiveCommand<BeaconInfo, Unit> AllowBeaconCommand { get; }

        ReactiveCommand<string, Unit> CopyAddressCommand { get; }

        ReactiveCommand<string, Unit> CopyMacAddressCommand { get; }

        /// <summary>
        /// The only command here with a setter, so the instance a view binds to can be replaced
        /// after construction.
        /// </summary>
        ReactiveCommand<Unit, Unit> RefreshCommand { get; set; }

        #endregion IDE Suggested Properties and Methods
    }
}
