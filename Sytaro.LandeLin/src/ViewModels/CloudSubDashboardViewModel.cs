/*
 * Creates a cloud-services dashboard. The constructor wires a header that uses the title as its
 * sole breadcrumb and the caller's navigation source as back text, then fills TileGroups from what
 * GetTileGroups returns. GetTileGroups builds two tiles and wraps them in one group. The tile
 * reference provider comes from the argument or else from Splat, and the tiles and the group share
 * it. Disposal through IDisposable releases a CompositeDisposable made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sytaro.LandeLin.Identity;
using ReactiveUI;
using Sytaro.LandeLin.Support;
using System.Reactive;
using System.Reactive.Disposables;
using NodaTime;
using System.Reactive.Linq;
using Sytaro.LandeLin.Providers;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Support.NavigationEnums;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Dashboard for cloud services. It shows one group holding the mobile credential and
    /// notification tiles.
    /// </summary>
    public class CloudSubDashboardViewModel : DisposableReactiveObject, ICloudSubDashboardViewModel, IContainsHeader, IActivatableViewModel, IDisposable
    {
        #region Interface Properties
        /// <summary>
        /// Unlike the other titles, this one is a fixed English string and is not looked up from
        /// the resources.
        /// </summary>
        public string Title
        {
            get
            {
                return "Cloud Services";
            }
        }
        /// <summary>
        /// A new single-entry list is built on every read, so the header receives its own copy.
        /// </summary>
        public IEnumerable<string> Breadcrumbs
        {
            get
            {
                return new List<string>() {
                    Title
                };
            }
        }
        #endregion
        #region Private Backing Fields
        /// <summary>
        /// Bound collection of groups; the constructor fills it once and nothing else in this class
        /// changes it afterwards.
        /// </summary>
        private CustomObservableCollection<DashboardTileGroupViewModel> _tileGroups;
        private DashboardTileGroupViewModel _selectedItem;
        private DashboardTileReferenceProvider _dashboardTileReferenceProvider;
        private HeaderViewModel _header;
        #endregion
        #region Expose Properties
        public CustomObservableCollection<DashboardTileGroupViewModel> TileGroups { get => _tileGroups; set => this.RaiseAndSetIfChanged(ref _tileGroups, value); }
        public DashboardTileGroupViewModel SelectedItem { get => _selectedItem; set => this.RaiseAndSetIfChanged(ref _selectedItem, value); }

        public HeaderViewModel Header
        {
            get => _header;
            set
            {
                this.RaiseAndSetIfChanged(ref _header, value);
            }
        }
        #endregion

        #region Implement ICloseable
        /// <summary>
        /// Released both by OnDispose and by the IDisposable implementation.
        /// </summary>
        private readonly CompositeDisposable _cleanUp;
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        /// <summary>
        /// navigationSource becomes the header's back text and defaults to "Access".
        /// </summary>
        public CloudSubDashboardViewModel(IScreen screen, string navigationSource = "Access", DashboardTileReferenceProvider dashboardTileReferenceProvider = null)
        {
            _cleanUp = new CompositeDisposable();

            HostScreen = screen;

            // An injected provider takes precedence; otherwise the one registered with Splat's
            // locator is used, and both tiles and the group receive this same instance.
            _dashboardTileReferenceProvider = dashboardTileReferenceProvider ?? Locator.Current.GetService<DashboardTileReferenceProvider>();

            Header = new HeaderViewModel(screen);

            Header.Breadcrumbs = Breadcrumbs;

            Header.BackText = navigationSource;

            TileGroups = new CustomObservableCollection<DashboardTileGroupViewModel>();

            // HostScreen must be assigned before this call, because the tiles are built with it.
            var tileGroups = GetTileGroups(HostScreen);

            // The returned groups are copied item by item into the collection created just above.
            TileGroups.Clear();

            foreach (var group in tileGroups)
            {
                TileGroups.Add(group);
            }
        }

        private IEnumerable<DashboardTileGroupViewModel> GetTileGroups(IScreen screen)
        {
            // Both tiles take the host screen, a title looked up from resources with the current
            // culture, and the same value of
            // PrincipalModulePermissionHelper.Instance.CredentialModuleEnabled.
            var mobileCredentialTile = new DashboardTileViewModel(screen,
                NavigateSectionReference.MobileCredentials,
                Core.Properties.Resources.ResourceManager.GetString("DashboardMobileCredentals", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "mobilecredentials",
                Core.Enums.IconPackType.Material,
                "ConnectionBluetooth",
                typeof(IManageMobileCredentialsDynamicViewModel),
                PrincipalModulePermissionHelper.Instance.CredentialModuleEnabled,
                "SytaroMobileCredentialsTileBrush",
                "SytaroMobileCredentialsAccentBrush",
                _dashboardTileReferenceProvider);

            // Differs from the credential tile in every argument except the screen, the permission
            // value and the provider.
            var notificationTile = new DashboardTileViewModel(screen,
                NavigateSectionReference.Notifications,
                Core.Properties.Resources.ResourceManager.GetString("DashboardNotificaitons", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "notifications",
                Core.Enums.IconPackType.Modern,
                "NotificationMultiple",
                typeof(IManageNotificationsDynamicViewModel),
                PrincipalModulePermissionHelper.Instance.CredentialModuleEnabled,
                "SytaroNotificationsTileBrush",
                "SytaroNotificationsAccentBrush",
                _dashboardTileReferenceProvider);

            // The order of this list is the order in which the tiles are added to the group.
            var cloudTiles = new List<DashboardTileViewModel>
            {
                mobileCredentialTile,
                notificationTile
            };

            // The group has an empty title, so its tiles appear without a group heading.
            var group = new DashboardTileGroupViewModel("", "cloudservices", _dashboardTileReferenceProvider, true);
            group.Tiles.AddRange(cloudTiles);


            // A list with exactly one group is returned, so the constructor loop adds a single
            // entry.
            var cloudGroups = new List<DashboardTileGroupViewModel>
            {
                group
            };


            return cloudGroups;
        }

        /// <summary>
        /// Explicit implementation: the activator is reachable only through an
        /// IActivatableViewModel reference, not through this class's public members.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator { get { return _viewModelActivator; } }

        /// <summary>
        /// The new modifier hides an inherited member named Dispose. This method disposes nothing
        /// itself; disposing the object it returns is what runs OnDispose.
        /// </summary>
        private new IDisposable Dispose()
        {
            return Disposable.Create(() => OnDispose());
        }

        /// <summary>
        /// If the interface Dispose has already run, disposing _cleanUp again does nothing, because
        /// CompositeDisposable ignores repeated disposal.
        /// </summary>
        private void OnDispose()
        {
            _cleanUp.Dispose();
        }


        /// <summary>
        /// The explicit interface implementation is what callers reach through an IDisposable
        /// reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            _cleanUp.Dispose();
        }
        #endregion
        #region IRoutableViewModel
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Same text as the tile group's second constructor argument.
        /// </summary>
        public string UrlPathSegment => "cloudservices";
        #endregion
    }
}
